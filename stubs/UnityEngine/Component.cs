// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (enabled, coroutines, Invoke,
// SendMessage, print). The messages themselves (Awake, Start, Update, ...) are called by Engine.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1,
    }

    public partial class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }

        public Transform transform { get { return m_GameObject.transform; } }

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public Component GetComponent(string type) { return m_GameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

        public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
    }

    public partial class Behaviour : Component
    {
        internal bool m_Enabled = true;

        // Turning a MonoBehaviour off stops its Update and calls OnDisable; turning it on calls OnEnable.
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb == null || m_Gone) return;
                if (value) Engine.Wake(mb);
                else Engine.Sleep(mb);
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && !m_Gone && m_GameObject.activeInHierarchy; } }
    }

    public partial class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Live;       // OnEnable has run and OnDisable not yet
        internal bool m_Started;
        internal bool m_UpdateFound;
        internal Action m_Update;   // the Update message, bound once

        public static void print(object message)
        {
            Debug.Log(message);
        }

        // Runs the routine up to its first yield now; the rest is resumed by the frame loop.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Begin(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo found = null;
            for (Type t = GetType(); t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == methodName && m.GetParameters().Length == (value == null ? 0 : 1) && typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
                    {
                        found = m;
                        break;
                    }
            if (found == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine;
            try { routine = (IEnumerator)found.Invoke(this, value == null ? null : new object[] { value }); }
            catch (Exception e) { Engine.Report(e); return null; }
            return Begin(routine, methodName);
        }

        Coroutine Begin(IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (m_Gone || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + m_GameObject.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.m_Owner = this;
            co.m_Routine = routine;
            co.m_Name = name;
            Engine.s_coroutines.Add(co);
            Engine.Advance(co);
            return co;
        }

        // Every coroutine of this behaviour started by that name.
        public void StopCoroutine(string methodName)
        {
            Engine.StopCoroutines(this, methodName, null);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            if (routine != null) Engine.StopCoroutines(this, null, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.m_Done = true;
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this, null, null);
        }

        // Calls the method by name after that many seconds of scaled time.
        public void Invoke(string methodName, float time)
        {
            // Nothing here or in Engine's later call checks that the named method exists, so an
            // Invoke on a method that isn't there does nothing and logs nothing, unlike Unity,
            // which logs an error that the method couldn't be called.
            Engine.InvokeCall call = new Engine.InvokeCall();
            call.target = this;
            call.method = methodName;
            call.due = Time.s_Time + time;
            Engine.s_invokes.Add(call);
        }
    }
}
