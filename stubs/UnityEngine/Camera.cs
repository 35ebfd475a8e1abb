// Stand-in for the Unity engine: Camera. Nothing reaches a real screen; pixels are drawn on demand by
// Render (into targetTexture) and by Texture2D.ReadPixels of the screen. Camera rotation is ignored.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public partial class Camera : Behaviour
    {
        // Sorting layers back to front; a name not listed sorts just after Default.
        static readonly string[] s_SortingLayers = { "Default", "TransparentFX", "MakeBack", "Make", "MakeFront", "Tool", "UI" };

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);
        public RenderTexture targetTexture { get; set; }

        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        public float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }

        // The enabled camera tagged MainCamera in the newest loaded scene that has one.
        public static Camera main
        {
            get
            {
                for (int i = SceneManager.sceneCount - 1; i >= 0; i--)
                {
                    foreach (GameObject root in SceneManager.GetSceneAt(i).GetRootGameObjects())
                        foreach (Camera c in root.GetComponentsInChildren<Camera>())
                            if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                }
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        // Screen pixels per world unit at distance d in front of the camera, for an h-pixel-high target.
        float PixelsPerUnit(float d, int h)
        {
            float halfHeight = orthographic ? orthographicSize : Math.Abs(d) * (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            return halfHeight > 0f ? h / (2f * halfHeight) : 0f;
        }

        Vector3 WorldToScreen(Vector3 p, int w, int h)
        {
            Vector3 c = transform.position;
            float d = p.z - c.z;
            float ppu = PixelsPerUnit(d, h);
            return new Vector3((p.x - c.x) * ppu + w / 2f, (p.y - c.y) * ppu + h / 2f, d);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return WorldToScreen(position, pixelWidth, pixelHeight); }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float ppu = PixelsPerUnit(position.z, pixelHeight);
            if (ppu == 0f) return c;
            return new Vector3(c.x + (position.x - pixelWidth / 2f) / ppu, c.y + (position.y - pixelHeight / 2f) / ppu, c.z + position.z);
        }




        // Draws into targetTexture. Without one the camera would draw to the screen, which is only
        // produced when it is read (Texture2D.ReadPixels with no active RenderTexture).
        public void Render()
        {
            RenderTexture rt = targetTexture;
            if (rt == null) return;
            Draw(rt.m_Pixels, rt.width, rt.height);
        }

        // Every enabled camera without a target texture, by depth, into a fresh screen-sized buffer.
        internal static Color32[] RenderScreen(int w, int h)
        {
            Color32[] buf = new Color32[w * h];
            for (int i = 0; i < buf.Length; i++) buf[i] = new Color32(0, 0, 0, 255);
            List<Camera> cams = new List<Camera>();
            foreach (Camera c in Object.FindObjectsOfType<Camera>())
                if (c.enabled && c.targetTexture == null) cams.Add(c);
            // Stable by depth, creation order otherwise.
            Camera[] sorted = cams.ToArray();
            int[] keys = new int[sorted.Length];
            for (int i = 0; i < keys.Length; i++) keys[i] = i;
            Array.Sort(keys, (a, b) => sorted[a].depth != sorted[b].depth ? sorted[a].depth.CompareTo(sorted[b].depth) : a.CompareTo(b));
            foreach (int k in keys) sorted[k].Draw(buf, w, h);
            return buf;
        }

        internal static int SortingRank(string layer)
        {
            int i = Array.IndexOf(s_SortingLayers, layer);
            return i < 0 ? 1 : i * 2;
        }

        void Draw(Color32[] buf, int w, int h)
        {
            // Skybox clears to backgroundColor here because no skybox is drawn; Unity draws the
            // skybox material when one is set.
            if (clearFlags == CameraClearFlags.Skybox || clearFlags == CameraClearFlags.SolidColor)
            {
                Color32 bg = backgroundColor;
                for (int i = 0; i < buf.Length; i++) buf[i] = bg;
            }
            Vector3 camPos = transform.position;
            List<SpriteRenderer> list = new List<SpriteRenderer>();
            List<float> zs = new List<float>();
            // Only SpriteRenderers are drawn here, whereas Unity cameras also draw meshes,
            // particles and other renderers.
            foreach (SpriteRenderer sr in Object.FindObjectsOfType<SpriteRenderer>())
            {
                if (!sr.enabled || sr.sprite == null || sr.sprite.texture == null || sr.sprite.texture.m_Pixels == null) continue;
                if ((cullingMask & (1 << sr.gameObject.layer)) == 0) continue;
                float d = sr.transform.position.z - camPos.z;
                if (d < nearClipPlane || d > farClipPlane) continue;
                list.Add(sr);
                zs.Add(d);
            }
            SpriteRenderer[] items = list.ToArray();
            int[] order = new int[items.Length];
            int[] ranks = new int[items.Length];
            int[] sortingOrders = new int[items.Length];
            for (int i = 0; i < order.Length; i++)
            {
                order[i] = i;
                ranks[i] = SortingRank(items[i].sortingLayerName);
                sortingOrders[i] = items[i].sortingOrder;
            }
            // Back to front: sorting layer, then order in layer, then farther first, then creation order.
            Array.Sort(order, (a, b) =>
            {
                if (ranks[a] != ranks[b]) return ranks[a].CompareTo(ranks[b]);
                if (sortingOrders[a] != sortingOrders[b]) return sortingOrders[a].CompareTo(sortingOrders[b]);
                if (zs[a] != zs[b]) return zs[b].CompareTo(zs[a]);
                return a.CompareTo(b);
            });
            foreach (int i in order) DrawSprite(items[i], buf, w, h);
        }

        // The sprite's texture rect stretched over the screen rectangle of its world bounds, alpha blended.
        void DrawSprite(SpriteRenderer sr, Color32[] buf, int w, int h)
        {
            Bounds b = sr.bounds;
            Vector3 p0 = WorldToScreen(b.min, w, h), p1 = WorldToScreen(b.max, w, h);
            float sx0 = Math.Min(p0.x, p1.x), sx1 = Math.Max(p0.x, p1.x);
            float sy0 = Math.Min(p0.y, p1.y), sy1 = Math.Max(p0.y, p1.y);
            if (sx1 - sx0 <= 0f || sy1 - sy0 <= 0f) return;
            int ix0 = Math.Max(0, (int)Math.Ceiling(sx0 - 0.5f)), ix1 = Math.Min(w - 1, (int)Math.Ceiling(sx1 - 0.5f) - 1);
            int iy0 = Math.Max(0, (int)Math.Ceiling(sy0 - 0.5f)), iy1 = Math.Min(h - 1, (int)Math.Ceiling(sy1 - 0.5f) - 1);
            if (ix0 > ix1 || iy0 > iy1) return;

            Sprite sp = sr.sprite;
            Texture2D tex = sp.texture;
            Rect tr = sp.textureRect;
            Vector3 scale = sr.transform.lossyScale;
            bool mirrorX = sr.flipX ^ (scale.x < 0f), mirrorY = sr.flipY ^ (scale.y < 0f);
            int tx0 = (int)tr.x, ty0 = (int)tr.y;
            int tw = Math.Max(1, (int)tr.width), th = Math.Max(1, (int)tr.height);
            Color tint = sr.color;

            int[] cols = new int[ix1 - ix0 + 1];
            for (int ix = ix0; ix <= ix1; ix++)
            {
                float u = (ix + 0.5f - sx0) / (sx1 - sx0);
                if (mirrorX) u = 1f - u;
                cols[ix - ix0] = tx0 + Math.Min(tw - 1, Math.Max(0, (int)(u * tw)));
            }
            for (int iy = iy0; iy <= iy1; iy++)
            {
                float v = (iy + 0.5f - sy0) / (sy1 - sy0);
                if (mirrorY) v = 1f - v;
                int ty = ty0 + Math.Min(th - 1, Math.Max(0, (int)(v * th)));
                int row = iy * w;
                for (int ix = ix0; ix <= ix1; ix++)
                {
                    // Texels are picked nearest-neighbour whatever the texture's filter mode,
                    // where Unity samples by that mode, bilinear by default.
                    Color32 t = tex.Texel(cols[ix - ix0], ty);
                    float sa = t.a / 255f * tint.a;
                    if (sa <= 0f) continue;
                    Color32 d = buf[row + ix];
                    float ia = 1f - sa;
                    buf[row + ix] = new Color32(
                        Blend(t.r * tint.r, sa, d.r, ia),
                        Blend(t.g * tint.g, sa, d.g, ia),
                        Blend(t.b * tint.b, sa, d.b, ia),
                        (byte)Math.Min(255, (int)Math.Round(sa * 255f + d.a * ia)));
                }
            }
        }

        static byte Blend(float src, float sa, byte dst, float ia)
        {
            return (byte)Math.Min(255, (int)Math.Round(src * sa + dst * ia));
        }
    }
}
