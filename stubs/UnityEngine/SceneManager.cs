// Stand-in for the Unity engine: scenes. A load asks the host's Engine.sceneBuilder for the scene's
// objects and completes at the end of the frame it was asked in; Single unloads every other scene.
using System.Collections.Generic;

namespace UnityEngine
{
    internal class SceneRecord
    {
        public string name;
        public bool loaded = true;
        public bool made;          // created on demand for objects made outside any scene load

        public SceneRecord(string name)
        {
            this.name = name;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1,
    }

    public partial struct Scene
    {
        internal SceneRecord m_Record;

        internal Scene(SceneRecord record)
        {
            m_Record = record;
        }

        public string name { get { return m_Record != null ? m_Record.name : null; } }

        public bool isLoaded { get { return m_Record != null && m_Record.loaded; } }

        public GameObject[] GetRootGameObjects()
        {
            return m_Record == null ? new GameObject[0] : Engine.RootsOf(m_Record).ToArray();
        }

        public static bool operator ==(Scene a, Scene b) { return a.m_Record == b.m_Record; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Record != b.m_Record; }
        public override bool Equals(object other) { return other is Scene && ((Scene)other).m_Record == m_Record; }
        public override int GetHashCode() { return m_Record != null ? m_Record.GetHashCode() : 0; }
    }

    public partial class SceneManager
    {
        public static int sceneCount { get { return Engine.s_scenes.Count; } }

        public static Scene GetSceneAt(int index)
        {
            return new Scene(Engine.s_scenes[index]);
        }

        public static Scene GetActiveScene()
        {
            return new Scene(Engine.s_activeScene);
        }

        // isDone turns true at the end of the frame the load was asked in.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Request(sceneName, mode, false);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return Request(sceneName, LoadSceneMode.Single, true);
        }

        // A load or unload the engine carries out at the end of this frame.
        static AsyncOperation Request(string sceneName, LoadSceneMode mode, bool unload)
        {
            Engine.SceneRequest r = new Engine.SceneRequest();
            r.name = sceneName;
            r.mode = mode;
            r.unload = unload;
            r.op = new AsyncOperation();
            Engine.s_sceneRequests.Add(r);
            return r.op;
        }

        // Loads at once (the host starts its first scene this way).
        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Engine.LoadNow(sceneName, mode);
        }
    }
}
