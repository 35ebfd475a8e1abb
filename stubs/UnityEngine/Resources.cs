// Stand-in for the Unity engine: Resources. Prefabs come from the host's Engine.prefabBuilder and are
// kept as templates (in no scene, never updated, never awoken); textures, sprites, audio clips and
// materials asked for by path are blank placeholders (a 100x100 opaque white texture).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Resources
    {
        static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

        internal static void Clear()
        {
            s_Prefabs.Clear();
            s_Assets.Clear();
        }

        // A prefab: GameObject, or a component type of the prefab's root; otherwise a placeholder asset
        // ("Material/..." paths are materials, anything else a texture).
        public static Object Load(string path)
        {
            GameObject prefab = Prefab(path);
            if (prefab != null) return prefab;
            return Placeholder(path, path.StartsWith("Material/") ? typeof(Material) : typeof(Texture2D));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance == typeof(Object)) return Load(path);
            if (systemTypeInstance == typeof(GameObject) || typeof(Component).IsAssignableFrom(systemTypeInstance))
            {
                GameObject prefab = Prefab(path);
                if (prefab == null) return null;
                return systemTypeInstance == typeof(GameObject) ? prefab : prefab.GetComponent(systemTypeInstance);
            }
            // For a type it can make, this returns a blank asset for any non-empty path, unlike
            // Unity, which returns null when nothing is stored at the path.
            return Placeholder(path, systemTypeInstance);
        }

        public static ResourceRequest LoadAsync(string path)
        {
            return LoadAsync(path, typeof(Object));
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return LoadAsync(path, typeof(T));
        }

        static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest r = new ResourceRequest();
            // The load runs at once and the request is already done when returned, unlike Unity,
            // where a ResourceRequest finishes on a later frame.
            r.m_Asset = Load(path, type);
            r.m_Done = true;
            return r;
        }

        // A sprite sheet holds one placeholder sprite, named after the sheet with "_0".
        public static T[] LoadAll<T>(string path) where T : Object
        {
            Object one;
            if (typeof(T) == typeof(Sprite))
            {
                one = Placeholder(path, typeof(Sprite));
                if (one != null) one.name = LastPart(path) + "_0";
            }
            else
            {
                one = Load(path, typeof(T));
            }
            return one == null ? new T[0] : new T[] { (T)one };
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded here, and the operation is done at once, unlike Unity, which
            // frees unused assets before the operation completes.
            AsyncOperation op = new AsyncOperation();
            op.m_Done = true;
            return op;
        }

        static GameObject Prefab(string path)
        {
            GameObject prefab;
            if (s_Prefabs.TryGetValue(path, out prefab) && prefab) return prefab;
            if (Engine.prefabBuilder == null) return null;
            Engine.s_buildingPrefab++;
            try { prefab = Engine.prefabBuilder(path); }
            catch (Exception e) { Engine.Report(e); prefab = null; }
            finally { Engine.s_buildingPrefab--; }
            if (prefab != null) s_Prefabs[path] = prefab;
            return prefab;
        }

        static string LastPart(string path)
        {
            int i = path.LastIndexOf('/');
            return i >= 0 ? path.Substring(i + 1) : path;
        }

        // One blank asset per path and type; a destroyed one is made again.
        static Object Placeholder(string path, Type type)
        {
            if (string.IsNullOrEmpty(path)) return null;
            if (type == typeof(Texture)) type = typeof(Texture2D);
            string key = type.Name + ":" + path;
            Object asset;
            if (s_Assets.TryGetValue(key, out asset) && asset) return asset;
            if (type == typeof(Texture2D))
            {
                asset = new Texture2D(100, 100);
            }
            else if (type == typeof(Sprite))
            {
                Texture2D tex = (Texture2D)Placeholder(path, typeof(Texture2D));
                asset = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f), 100f);
            }
            else if (type == typeof(AudioClip))
            {
                asset = AudioClip.Create(LastPart(path), 44100, 1, 44100, false);
            }
            else if (type == typeof(Material))
            {
                asset = new Material(Shader.Find("Sprites/Default"));
            }
            else
            {
                return null;
            }
            asset.name = LastPart(path);
            s_Assets[key] = asset;
            return asset;
        }
    }
}
