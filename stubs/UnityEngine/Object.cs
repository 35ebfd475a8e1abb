// Stand-in for the Unity engine: Object, the base of everything the engine owns. A destroyed object
// compares equal to null and tests false; Destroy waits for the end of the frame; Instantiate deep-clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public partial class Object
    {
        internal string m_ObjectName;
        internal bool m_Gone;

        public virtual string name
        {
            get { return m_ObjectName; }
            set { m_ObjectName = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        static bool Alive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.m_Gone;
        }

        public static implicit operator bool(Object o)
        {
            return Alive(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (ReferenceEquals(a, null)) return !Alive(b);
            if (ReferenceEquals(b, null)) return !Alive(a);
            return false;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static void Destroy(Object obj)
        {
            if (Alive(obj)) Engine.DestroyLater(obj);
        }

        public static void DestroyObject(Object obj)
        {
            Destroy(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (Alive(obj)) Engine.DestroyNow(obj);
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            // allowDestroyingAssets is ignored, so this always destroys the same way as the
            // one-argument form. Unity refuses to destroy an asset unless this argument is true.
            DestroyImmediate(obj);
        }

        // The object's root moves to the scene that single loads never unload.
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component) go = ((Component)target).gameObject;
            if (!Alive(go) || go.m_Template) return;
            // Unity only keeps root objects and just warns when given a child or a child's
            // component. This stub instead keeps the child's entire root tree.
            go.transform.root.gameObject.m_Scene = Engine.KeepScene();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        // Components (or GameObjects) on active objects, in creation order.
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            if (typeof(GameObject).IsAssignableFrom(typeof(T)) || typeof(T) == typeof(Object))
            {
                foreach (GameObject go in Engine.s_objects)
                    if (!go.m_Gone && go.activeInHierarchy && go is T) found.Add(go as T);
                if (typeof(T) != typeof(Object)) return found.ToArray();
            }
            foreach (Component c in Engine.s_components)
            {
                T t = c as T;
                if (t != null && !c.m_Gone && c.m_GameObject.activeInHierarchy) found.Add(t);
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        // A GameObject (or a component's GameObject) is cloned with its whole tree; the clone is a root
        // with no parent, named after the original plus "(Clone)". Its Awake/OnEnable run before this returns.
        public static Object Instantiate(Object original)
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject;
            Component srcComp = original as Component;
            if (srcComp != null) srcGo = srcComp.gameObject;
            if (srcGo == null)
            {
                // Objects that are neither GameObjects nor components get a shallow memberwise
                // copy, so arrays, lists and other references are shared with the original. Unity
                // copies their serialized data instead.
                Object copy = (Object)original.MemberwiseClone();
                copy.m_Gone = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component[]> pairs = new List<Component[]>();
            GameObject clone = CloneObject(srcGo, null, map, pairs);
            clone.name = srcGo.name + "(Clone)";
            foreach (Component[] p in pairs) CopyFields(p[0], p[1], map);
            Engine.Refresh(clone);
            return srcComp != null ? map[srcComp] : clone;
        }

        static GameObject CloneObject(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component[]> pairs)
        {
            GameObject go = new GameObject(src.name);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.m_Layer = src.m_Layer;
            go.m_Tag = src.m_Tag;
            if (src.transform is RectTransform) go.UseRectTransform();
            Transform t = go.transform;
            Transform st = src.transform;
            t.m_LocalPosition = st.m_LocalPosition;
            t.m_LocalRotation = st.m_LocalRotation;
            t.m_LocalScale = st.m_LocalScale;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            map[src] = go;
            map[st] = t;
            pairs.Add(new Component[] { st, t });
            for (int i = 1; i < src.m_Components.Count; i++)
            {
                Component sc = src.m_Components[i];
                Component c = go.Attach(sc.GetType());
                map[sc] = c;
                pairs.Add(new Component[] { sc, c });
            }
            foreach (Transform child in st.m_Children.ToArray())
                CloneObject(child.gameObject, t, map, pairs);
            return go;
        }

        // ---- field copy for Instantiate ----

        static readonly Dictionary<Type, FieldInfo[]> s_fieldCache = new Dictionary<Type, FieldInfo[]>();

        // The instance fields declared below the engine's own bookkeeping classes, any access.
        static FieldInfo[] CopiedFields(Type type)
        {
            FieldInfo[] fields;
            if (s_fieldCache.TryGetValue(type, out fields)) return fields;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour)
                && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false)) list.Add(f);
            }
            fields = list.ToArray();
            s_fieldCache[type] = fields;
            return fields;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            Behaviour sb = src as Behaviour;
            if (sb != null) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
            foreach (FieldInfo f in CopiedFields(src.GetType()))
            {
                object value;
                if (CopyValue(f.GetValue(src), map, 0, out value)) f.SetValue(dst, value);
            }
        }

        static void CopyPlainFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    object value;
                    if (CopyValue(f.GetValue(src), map, depth, out value)) f.SetValue(dst, value);
                }
        }

        // What the clone's field gets. References into the cloned tree point to the clones, outside ones stay;
        // arrays, lists, events and [Serializable] data are copied. False = keep the clone's own initial value.
        static bool CopyValue(object v, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = v;
            if (v == null || v is string || v.GetType().IsValueType) return true;
            Object uo = v as Object;
            if (!ReferenceEquals(uo, null))
            {
                Object mapped;
                if (map.TryGetValue(uo, out mapped)) result = mapped;
                return true;
            }
            if (depth > 7 || v is Delegate) return false;
            Events.UnityEventBase ev = v as Events.UnityEventBase;
            if (ev != null)
            {
                result = ev.CloneFor(map);
                return true;
            }
            Array arr = v as Array;
            if (arr != null)
            {
                Array copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    object e;
                    if (CopyValue(arr.GetValue(i), map, depth + 1, out e)) copy.SetValue(e, i);
                }
                result = copy;
                return true;
            }
            Type type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                Type elem = type.GetGenericArguments()[0];
                foreach (object item in (IList)v)
                {
                    object e;
                    list.Add(CopyValue(item, map, depth + 1, out e) ? e : (elem.IsValueType ? Activator.CreateInstance(elem) : null));
                }
                result = list;
                return true;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !(type.Namespace ?? "").StartsWith("System"))
            {
                object copy = RuntimeHelpers.GetUninitializedObject(type);
                CopyPlainFields(v, copy, map, depth + 1);
                result = copy;
                return true;
            }
            return false;
        }
    }
}
