// Stand-in for the Unity engine: UnityEvent and UnityAction, plain multicast lists of listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract partial class UnityEventBase
    {
        internal readonly List<Delegate> m_Calls = new List<Delegate>();

        // Instantiate's copy: listeners on objects inside the cloned tree move to their clones.
        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (Delegate d in m_Calls)
            {
                Object target = d.Target as Object;
                Object mapped;
                if (!ReferenceEquals(target, null) && map.TryGetValue(target, out mapped))
                    copy.m_Calls.Add(Delegate.CreateDelegate(d.GetType(), mapped, d.Method));
                else
                    copy.m_Calls.Add(d);
            }
            return copy;
        }
    }

    public partial class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { m_Calls.Add(call); }

        /// <summary>
        /// Removes only the first match, whereas Unity removes every listener with this target and
        /// method.
        /// </summary>
        public void RemoveListener(UnityAction call) { m_Calls.Remove(call); }

        public void Invoke()
        {
            // Listeners on destroyed objects still run here, whereas Unity skips them.
            foreach (Delegate d in m_Calls.ToArray()) ((UnityAction)d)();
        }
    }

    public partial class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }

        public void RemoveListener(UnityAction<T0> call) { m_Calls.Remove(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in m_Calls.ToArray()) ((UnityAction<T0>)d)(arg0);
        }
    }
}
