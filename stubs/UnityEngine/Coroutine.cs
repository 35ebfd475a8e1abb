// Stand-in for the Unity engine: what a coroutine can yield (WaitForSeconds, WaitForEndOfFrame,
// AsyncOperation, ResourceRequest, CustomYieldInstruction) and the Coroutine handle itself.
using System.Collections;

namespace UnityEngine
{
    public partial class YieldInstruction
    {
    }

    public partial class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_Name;     // set when started by name
        internal bool m_Done;
        internal object m_Wait;     // what it last yielded
        internal int m_Frame;       // the frame it yielded in
        internal double m_Until;    // scaled time a WaitForSeconds ends

        internal Coroutine() { }
    }

    // Waits that many seconds of scaled time (frozen while Time.timeScale is 0).
    public partial class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    // Resumes at the end of the frame, after every Update and coroutine step.
    public partial class WaitForEndOfFrame : YieldInstruction
    {
    }

    // Resumes once keepWaiting turns false (checked once a frame).
    public abstract partial class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext() { return keepWaiting; }

        public void Reset() { }
    }

    public partial class AsyncOperation : YieldInstruction
    {
        internal bool m_Done;

        public bool isDone { get { return m_Done; } }

        public float progress { get { return m_Done ? 1f : 0f; } }
    }

    public partial class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;

        public Object asset { get { return m_Asset; } }
    }
}
