// Stand-in for the Unity engine: GameObject, a named node holding components; activation, lookups by
// name, tag and component type, AddComponent with Awake/OnEnable run before it returns, SendMessage.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public partial class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_Template;
        internal SceneRecord m_Scene;
        internal int m_Layer;
        internal string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            m_ObjectName = name;
            Engine.Register(this);
            Transform t = new Transform();
            t.m_GameObject = this;
            m_Components.Add(t);
            Engine.Register(t);
        }

        public GameObject gameObject { get { return this; } }

        public Transform transform { get { return (Transform)m_Components[0]; } }

        /// <summary>
        /// Any int is stored. Unity accepts only layers 0 to 31 and reports an error for others.
        /// </summary>
        public int layer { get { return m_Layer; } set { m_Layer = value; } }

        /// <summary>
        /// Any string becomes the tag, unlike Unity, which throws for a tag not defined in the
        /// project.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value; } }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                GameObject g = this;
                while (true)
                {
                    if (!g.m_ActiveSelf) return false;
                    Transform p = g.transform.m_Parent;
                    if (p == null) return true;
                    g = p.m_GameObject;
                }
            }
        }

        public Scene scene { get { return new Scene(transform.root.gameObject.m_Scene); } }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            Engine.Refresh(this);
        }

        // ---- finding objects ----

        // "/Name" is a root; "a/b" a path; active objects only, in every loaded scene.
        public static GameObject Find(string name)
        {
            bool rootOnly = name.StartsWith("/");
            if (rootOnly) name = name.Substring(1);
            string[] parts = name.Split(new char[] { '/' }, 2);
            foreach (GameObject go in Engine.s_objects)
            {
                if (go.m_Gone || go.name != parts[0] || !go.activeInHierarchy) continue;
                if (rootOnly && go.transform.m_Parent != null) continue;
                if (parts.Length == 1) return go;
                Transform t = go.transform.Find(parts[1]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that no object has gives null, with no check that the tag is defined. Unity
            // throws for an undefined tag.
            foreach (GameObject go in Engine.s_objects)
                if (!go.m_Gone && go.m_Tag == tag && go.activeInHierarchy) return go;
            return null;
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform)) return UseRectTransform();
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type need in new Type[] { req.m_Type0, req.m_Type1 })
                {
                    if (need == null) continue;
                    if (need == typeof(RectTransform)) UseRectTransform();
                    else if (GetComponent(need) == null) AddComponent(need);
                }
            }
            Component c = Attach(componentType);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) Engine.Wake(mb);
            return c;
        }

        // Creates and attaches a component (non-public constructors too) without running any message.
        internal Component Attach(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            EmptySerializedFields(c);
            c.m_GameObject = this;
            m_Components.Add(c);
            Engine.Register(c);
            return c;
        }

        // As Unity's serializer does, a new component's serialized arrays, lists and events are empty, not null.
        static void EmptySerializedFields(Component c)
        {
            for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component) && t != null; t = t.BaseType)
                foreach (System.Reflection.FieldInfo f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                    | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    if (f.GetValue(c) != null || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    Type ft = f.FieldType;
                    if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if ((ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) || typeof(Events.UnityEventBase).IsAssignableFrom(ft))
                        f.SetValue(c, Activator.CreateInstance(ft));
                }
        }

        // Replaces the Transform with a RectTransform at the same place in the hierarchy.
        internal RectTransform UseRectTransform()
        {
            RectTransform rt = m_Components[0] as RectTransform;
            if (rt != null) return rt;
            Transform old = (Transform)m_Components[0];
            rt = new RectTransform();
            rt.m_GameObject = this;
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            rt.m_Children.AddRange(old.m_Children);
            foreach (Transform child in rt.m_Children) child.m_Parent = rt;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            m_Components[0] = rt;
            rt.localPosition = old.m_LocalPosition;
            old.m_Gone = true;
            Engine.Register(rt);
            return rt;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
                if (c is T) return (T)(object)c;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components)
                for (Type t = c.GetType(); t != null; t = t.BaseType)
                    if (t.Name == type) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_Components)
                if (c is T) list.Add((T)(object)c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        // Depth first, this object first; objects inactive in the hierarchy are skipped unless asked for.
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<GameObject> tree = new List<GameObject>();
            transform.CollectTree(tree);
            List<T> list = new List<T>();
            foreach (GameObject g in tree)
            {
                if (!includeInactive && !g.activeInHierarchy) continue;
                foreach (Component c in g.m_Components)
                    if (c is T) list.Add((T)(object)c);
            }
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.m_Parent)
            {
                if (!t.m_GameObject.activeInHierarchy) continue;
                T found = t.m_GameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        // ---- messages ----

        public void SendMessage(string methodName)
        {
            Send(methodName, null, false, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            Send(methodName, value, true, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            Send(methodName, null, false, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Send(methodName, value, true, options);
        }

        // Every MonoBehaviour on this object whose class has a method of that name, whatever its access.
        void Send(string methodName, object value, bool hasValue, SendMessageOptions options)
        {
            if (m_Gone || !activeInHierarchy) return;
            bool received = false;
            foreach (Component c in m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_Gone && Engine.SendMessageTo(mb, methodName, value, hasValue)) received = true;
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}
