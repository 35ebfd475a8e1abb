// Stand-in for the Unity engine: Renderer and SpriteRenderer (what Camera.Render draws).
using System;

namespace UnityEngine
{
    public partial class Renderer : Component
    {
        bool m_Enabled = true;
        string m_SortingLayerName = "Default";
        Material m_Material;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value ?? "Default"; } }
        public int sortingOrder { get; set; }

        public Material sharedMaterial
        {
            get
            {
                if (m_Material == null) m_Material = new Material(Shader.Find("Sprites/Default"));
                return m_Material;
            }
            set { m_Material = value; }
        }

        /// <summary>
        /// Unity's material getter gives this renderer its own copy of the shared material, but
        /// this stub returns the shared one, so a change made through material reaches every
        /// renderer that shares it.
        /// </summary>
        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public partial class SpriteRenderer : Renderer
    {
        Vector2 m_Size = Vector2.one;

        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public SpriteDrawMode drawMode { get; set; }

        // Simple mode: the sprite's own size; sliced/tiled: the size set here.
        public Vector2 size
        {
            get
            {
                if (drawMode == SpriteDrawMode.Simple) return sprite != null ? (Vector2)sprite.bounds.size : Vector2.zero;
                return m_Size;
            }
            set { m_Size = value; }
        }

        // The local rect of the drawn sprite (flips applied), in world units before the transform.
        internal bool LocalRect(out Vector2 min, out Vector2 max)
        {
            min = max = Vector2.zero;
            if (sprite == null) return false;
            Vector2 sz = size;
            Vector2 pivotN = new Vector2(sprite.rect.width > 0f ? sprite.pivot.x / sprite.rect.width : 0.5f,
                                         sprite.rect.height > 0f ? sprite.pivot.y / sprite.rect.height : 0.5f);
            min = new Vector2(-pivotN.x * sz.x, -pivotN.y * sz.y);
            max = min + sz;
            if (flipX) { float t = min.x; min.x = -max.x; max.x = -t; }
            if (flipY) { float t = min.y; min.y = -max.y; max.y = -t; }
            return true;
        }

        // World axis-aligned box around the sprite's rect under the transform's position, rotation and lossyScale.
        public override Bounds bounds
        {
            get
            {
                Vector2 lo, hi;
                Vector3 pos = transform.position;
                if (!LocalRect(out lo, out hi)) return new Bounds(pos, Vector3.zero);
                Vector3 s = transform.lossyScale;
                Quaternion r = transform.rotation;
                Bounds b = new Bounds(pos + r * Vector3.Scale(new Vector3(lo.x, lo.y, 0f), s), Vector3.zero);
                b.Encapsulate(pos + r * Vector3.Scale(new Vector3(hi.x, lo.y, 0f), s));
                b.Encapsulate(pos + r * Vector3.Scale(new Vector3(lo.x, hi.y, 0f), s));
                b.Encapsulate(pos + r * Vector3.Scale(new Vector3(hi.x, hi.y, 0f), s));
                return b;
            }
        }
    }
}
