// Stand-in for the Unity engine: the frame loop and the world it runs (objects, lifecycle messages,
// coroutines, Invoke timers, deferred Destroy, scene loads). The host drives it through this class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Engine
    {
        // Host: builds the named scene's objects (new roots go into the scene being loaded); false = unknown scene.
        public static Func<string, bool> sceneBuilder;
        // Host: builds a prefab root for a Resources path, or null. Kept as a template (in no scene, never updated).
        public static Func<string, GameObject> prefabBuilder;
        // Every line the engine or the host prints.
        public static Action<string> output = Console.WriteLine;
        // Other parts clear their static state here.
        public static event Action onReset;

        public const float FrameTime = 1f / 60f;

        // Live (non-template) objects and components, in creation order. Dead entries are dropped at frame end.
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<Component> s_components = new List<Component>();
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        internal static readonly List<InvokeCall> s_invokes = new List<InvokeCall>();
        internal static readonly List<Object> s_toDestroy = new List<Object>();

        // Scenes: loaded ones in load order, the active one, the one a builder is filling, the keep-alive one.
        internal static readonly List<SceneRecord> s_scenes = new List<SceneRecord>();
        internal static SceneRecord s_activeScene;
        internal static SceneRecord s_loadingScene;
        internal static SceneRecord s_keepScene;
        internal static readonly List<SceneRequest> s_sceneRequests = new List<SceneRequest>();

        // While > 0, new GameObjects are prefab templates; while s_holdLifecycle > 0, Awake/OnEnable wait (scene build).
        internal static int s_buildingPrefab;
        internal static int s_holdLifecycle;

        internal static NetworkReachability s_reachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        internal class InvokeCall
        {
            public MonoBehaviour target;
            public string method;
            public double due;
        }

        internal class SceneRequest
        {
            public string name;
            public LoadSceneMode mode;
            public bool unload;
            public AsyncOperation op;
        }

        // Host/tests: what Application.internetReachability reports (reset to ReachableViaLocalAreaNetwork).
        public static void SetInternetReachability(NetworkReachability reachability)
        {
            s_reachability = reachability;
        }

        // Drops the whole world without running any script callbacks, and raises onReset.
        public static void Reset()
        {
            foreach (GameObject go in s_objects) go.m_Gone = true;
            foreach (Component c in s_components) c.m_Gone = true;
            foreach (Object o in s_toDestroy) o.m_Gone = true;
            s_objects.Clear();
            s_components.Clear();
            s_behaviours.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_toDestroy.Clear();
            s_scenes.Clear();
            s_activeScene = null;
            s_loadingScene = null;
            s_keepScene = null;
            s_sceneRequests.Clear();
            s_buildingPrefab = 0;
            s_holdLifecycle = 0;
            s_reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Resources.Clear();
            Time.Clear();
            PlayerPrefs.Reload();
            if (onReset != null) onReset();
        }

        // One frame of 1/60 s.
        public static void Step()
        {
            // Every frame advances time by exactly FrameTime, unlike Unity, where the length of a
            // frame varies with how long the previous one took.
            Time.Advance(FrameTime);
            Guard(Input.BeginFrame);
            Guard(() => Physics2D.Simulate(Time.deltaTime));
            Guard(EventSystems.EventSystem.Process);
            RunStartAndUpdate();
            ResumeCoroutines(false);
            RunInvokes();
            ResumeCoroutines(true);
            RunSceneRequests();
            RunDestroys();
            Compact();
        }

        // Steps until that much unscaled time has passed.
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 0.0001);
            for (int i = 0; i < frames; i++) Step();
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Report(e); }
        }

        // A script exception is logged and the frame goes on, as on a device.
        internal static void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            string where = "";
            if (e.StackTrace != null)
            {
                string[] lines = e.StackTrace.Split('\n');
                if (lines.Length > 0) where = " (" + lines[0].Trim() + ")";
            }
            // Only the exception's type, message and first stack-trace line reach output, unlike
            // Unity, which logs the whole exception with its full stack trace.
            output("[exception] " + e.GetType().Name + ": " + e.Message + where);
        }

        // ---- objects ----

        internal static void Register(GameObject go)
        {
            if (s_buildingPrefab > 0)
            {
                go.m_Template = true;
                return;
            }
            s_objects.Add(go);
            go.m_Scene = TargetScene();
        }

        internal static void Register(Component c)
        {
            if (c.m_GameObject.m_Template) return;
            s_components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) s_behaviours.Add(mb);
        }

        // The scene new root objects go into: the one being built, else the active one.
        internal static SceneRecord TargetScene()
        {
            if (s_loadingScene != null) return s_loadingScene;
            if (s_activeScene == null)
            {
                s_activeScene = new SceneRecord("Untitled");
                s_activeScene.made = true;
                s_scenes.Add(s_activeScene);
            }
            return s_activeScene;
        }

        internal static SceneRecord KeepScene()
        {
            if (s_keepScene == null) s_keepScene = new SceneRecord("DontDestroyOnLoad");
            return s_keepScene;
        }

        internal static List<GameObject> RootsOf(SceneRecord scene)
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in s_objects)
                if (!go.m_Gone && go.transform.m_Parent == null && go.m_Scene == scene) roots.Add(go);
            return roots;
        }

        // ---- lifecycle ----

        // Brings every MonoBehaviour under go in line with its active/enabled state: Awake once and
        // OnEnable when it becomes live, OnDisable (and its coroutines stop) when its object goes inactive.
        internal static void Refresh(GameObject go)
        {
            if (s_holdLifecycle > 0 || go.m_Template) return;
            List<GameObject> tree = new List<GameObject>();
            go.transform.CollectTree(tree);
            foreach (GameObject g in tree)
            {
                if (g.m_Gone) continue;
                Component[] comps = g.m_Components.ToArray();
                foreach (Component c in comps)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.m_Gone) continue;
                    if (g.activeInHierarchy) Wake(mb);
                    else
                    {
                        Sleep(mb);
                        StopCoroutines(mb, null, null);
                    }
                }
            }
        }

        internal static void Wake(MonoBehaviour mb)
        {
            GameObject g = mb.m_GameObject;
            if (s_holdLifecycle > 0 || g.m_Template || mb.m_Gone || !g.activeInHierarchy) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                CallMessage(mb, "Awake");
            }
            if (mb.m_Enabled && !mb.m_Live && !mb.m_Gone && g.activeInHierarchy)
            {
                mb.m_Live = true;
                CallMessage(mb, "OnEnable");
            }
        }

        internal static void Sleep(MonoBehaviour mb)
        {
            if (!mb.m_Live) return;
            mb.m_Live = false;
            CallMessage(mb, "OnDisable");
        }

        static void RunStartAndUpdate()
        {
            MonoBehaviour[] all = s_behaviours.ToArray();
            foreach (MonoBehaviour mb in all)
            {
                if (mb.m_Started || !mb.m_Live || mb.m_Gone) continue;
                mb.m_Started = true;
                object r = CallMessage(mb, "Start");
                IEnumerator routine = r as IEnumerator;
                if (routine != null && !mb.m_Gone && mb.m_GameObject.activeInHierarchy) mb.StartCoroutine(routine);
            }
            foreach (MonoBehaviour mb in all)
            {
                if (!mb.m_Started || !mb.m_Live || mb.m_Gone) continue;
                if (!mb.m_UpdateFound)
                {
                    mb.m_UpdateFound = true;
                    MethodInfo m = FindMessage(mb.GetType(), "Update");
                    if (m != null) mb.m_Update = (Action)Delegate.CreateDelegate(typeof(Action), mb, m);
                }
                if (mb.m_Update == null) continue;
                try { mb.m_Update(); }
                catch (Exception e) { Report(e); }
            }
        }

        // ---- messages ----

        static readonly Dictionary<string, MethodInfo> s_messageCache = new Dictionary<string, MethodInfo>();

        // The most-derived parameterless method of that name, whatever its access.
        internal static MethodInfo FindMessage(Type type, string name)
        {
            string key = type.FullName + "::" + name;
            MethodInfo found;
            if (s_messageCache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, Type.EmptyTypes, null);
                if (found != null) break;
            }
            s_messageCache[key] = found;
            return found;
        }

        internal static object CallMessage(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMessage(mb.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(mb, null); }
            catch (Exception e) { Report(e); return null; }
        }

        // SendMessage: a method taking the argument (or none), any access, most-derived first.
        internal static bool SendMessageTo(MonoBehaviour mb, string name, object arg, bool hasArg)
        {
            for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    object[] args = null;
                    if (ps.Length == 1 && hasArg && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)))
                        args = new object[] { arg };
                    else if (ps.Length != 0)
                        continue;
                    try { m.Invoke(mb, args); }
                    catch (Exception e) { Report(e); }
                    return true;
                }
            }
            return false;
        }

        // ---- coroutines and Invoke ----

        internal static void Advance(Coroutine co)
        {
            bool more;
            try { more = co.m_Routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more || co.m_Done)
            {
                co.m_Done = true;
                return;
            }
            object y = co.m_Routine.Current;
            IEnumerator nested = y as IEnumerator;
            if (nested != null && !(y is CustomYieldInstruction)) y = co.m_Owner.StartCoroutine(nested);
            co.m_Wait = y;
            co.m_Frame = Time.frameCount;
            WaitForSeconds ws = y as WaitForSeconds;
            if (ws != null) co.m_Until = Time.s_Time + ws.m_Seconds;
        }

        static bool Ready(Coroutine co)
        {
            object w = co.m_Wait;
            if (w is WaitForEndOfFrame) return false;
            if (co.m_Frame >= Time.frameCount) return false;
            if (w is WaitForSeconds) return Time.s_Time + 0.00001 >= co.m_Until;
            AsyncOperation ao = w as AsyncOperation;
            if (ao != null) return ao.isDone;
            CustomYieldInstruction cy = w as CustomYieldInstruction;
            if (cy != null) return !cy.keepWaiting;
            Coroutine other = w as Coroutine;
            if (other != null) return other.m_Done;
            return true;
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            Coroutine[] all = s_coroutines.ToArray();
            foreach (Coroutine co in all)
            {
                if (co.m_Done) continue;
                if (co.m_Owner.m_Gone || !co.m_Owner.m_GameObject.activeInHierarchy)
                {
                    co.m_Done = true;
                    continue;
                }
                bool go = endOfFrame ? co.m_Wait is WaitForEndOfFrame : Ready(co);
                if (go) Advance(co);
            }
            s_coroutines.RemoveAll(c => c.m_Done);
        }

        // Stops the owner's coroutines: all of them, those of a name, or one routine.
        internal static void StopCoroutines(MonoBehaviour owner, string name, IEnumerator routine)
        {
            foreach (Coroutine co in s_coroutines)
            {
                if (co.m_Owner != owner) continue;
                if (name != null && co.m_Name != name) continue;
                if (routine != null && co.m_Routine != routine) continue;
                co.m_Done = true;
            }
        }

        static void RunInvokes()
        {
            InvokeCall[] all = s_invokes.ToArray();
            foreach (InvokeCall call in all)
            {
                if (call.target.m_Gone)
                {
                    s_invokes.Remove(call);
                    continue;
                }
                if (Time.s_Time + 0.00001 < call.due) continue;
                s_invokes.Remove(call);
                CallMessage(call.target, call.method);
            }
        }

        // ---- scenes ----

        static void RunSceneRequests()
        {
            SceneRequest[] all = s_sceneRequests.ToArray();
            s_sceneRequests.Clear();
            foreach (SceneRequest r in all)
            {
                if (r.unload) UnloadNow(r.name);
                else LoadNow(r.name, r.mode);
                // The operation turns done in one step, in the same frame its load or unload runs,
                // unlike Unity, where an asynchronous load reports progress over more than one
                // frame.
                if (r.op != null) r.op.m_Done = true;
            }
        }

        internal static void LoadNow(string name, LoadSceneMode mode)
        {
            SceneRecord[] olds = mode == LoadSceneMode.Single ? s_scenes.ToArray() : new SceneRecord[0];
            SceneRecord scene = new SceneRecord(name);
            s_scenes.Add(scene);
            SceneRecord prevActive = s_activeScene;
            if (mode == LoadSceneMode.Single || s_activeScene == null) s_activeScene = scene;
            SceneRecord prevLoading = s_loadingScene;
            s_loadingScene = scene;
            s_holdLifecycle++;
            bool ok = false;
            try { ok = sceneBuilder != null && sceneBuilder(name); }
            catch (Exception e) { Report(e); }
            finally
            {
                s_holdLifecycle--;
                s_loadingScene = prevLoading;
            }
            if (!ok)
            {
                foreach (GameObject root in RootsOf(scene)) DestroyNow(root);
                s_scenes.Remove(scene);
                if (s_activeScene == scene) s_activeScene = s_scenes.Contains(prevActive) ? prevActive : (s_scenes.Count > 0 ? s_scenes[0] : null);
                output("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            // An unknown scene leaves the loaded ones in place; a Single load removes them only now.
            foreach (SceneRecord old in olds) UnloadRecord(old);
            scene.loaded = true;
            output("[scene] loaded " + name);
            foreach (GameObject root in RootsOf(scene)) Refresh(root);
        }

        internal static void UnloadNow(string name)
        {
            foreach (SceneRecord scene in s_scenes)
            {
                if (scene.name == name)
                {
                    UnloadRecord(scene);
                    return;
                }
            }
            output("Scene to unload is invalid: " + name);
        }

        static void UnloadRecord(SceneRecord scene)
        {
            foreach (GameObject root in RootsOf(scene)) DestroyNow(root);
            scene.loaded = false;
            s_scenes.Remove(scene);
            if (s_activeScene == scene) s_activeScene = s_scenes.Count > 0 ? s_scenes[0] : null;
            if (!scene.made) output("[scene] unloaded " + scene.name);
        }

        // ---- destruction ----

        internal static void DestroyLater(Object obj)
        {
            if (obj.m_Gone || s_toDestroy.Contains(obj)) return;
            s_toDestroy.Add(obj);
        }

        static void RunDestroys()
        {
            while (s_toDestroy.Count > 0)
            {
                Object[] all = s_toDestroy.ToArray();
                s_toDestroy.Clear();
                foreach (Object o in all) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Gone) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                List<GameObject> tree = new List<GameObject>();
                go.transform.CollectTree(tree);
                foreach (GameObject g in tree)
                    foreach (Component c in g.m_Components.ToArray())
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb != null && !mb.m_Gone) EndBehaviour(mb);
                    }
                Transform parent = go.transform.m_Parent;
                if (parent != null) parent.m_Children.Remove(go.transform);
                go.transform.m_Parent = null;
                foreach (GameObject g in tree)
                {
                    g.m_Gone = true;
                    foreach (Component c in g.m_Components) c.m_Gone = true;
                }
                return;
            }
            Component comp = obj as Component;
            if (comp != null)
            {
                // Destroying a Transform is ignored without any message here, unlike Unity, which
                // refuses it and logs an error telling the caller to destroy the GameObject
                // instead.
                if (comp is Transform) return;
                MonoBehaviour mb = comp as MonoBehaviour;
                if (mb != null) EndBehaviour(mb);
                comp.m_GameObject.m_Components.Remove(comp);
                comp.m_Gone = true;
                return;
            }
            obj.m_Gone = true;
        }

        static void EndBehaviour(MonoBehaviour mb)
        {
            Sleep(mb);
            StopCoroutines(mb, null, null);
            if (mb.m_Awoken && !mb.m_Gone)
            {
                mb.m_Awoken = false;
                CallMessage(mb, "OnDestroy");
            }
        }

        static void Compact()
        {
            s_objects.RemoveAll(o => o.m_Gone);
            s_components.RemoveAll(c => c.m_Gone);
            s_behaviours.RemoveAll(b => b.m_Gone);
            s_invokes.RemoveAll(i => i.target.m_Gone);
        }
    }
}
