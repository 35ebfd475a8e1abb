// Stand-in for the Unity engine: 2D colliders (box, circle, polygon-as-box) with world bounds and point tests.
// A collider added to an object with a SpriteRenderer fits the sprite, as the editor does when it is added.
namespace UnityEngine
{
    public partial class Collider2D : Behaviour
    {
        Vector2 m_Offset;
        bool m_Fitted;

        public bool isTrigger { get; set; }

        public Vector2 offset
        {
            get { Fit(); return m_Offset; }
            set { Fit(); m_Offset = value; }
        }

        // The body this collider moves with: a Rigidbody2D on this object or a parent.
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        // The shape is taken from the sprite on first use, which is the sprite it had when added.
        internal void Fit()
        {
            if (m_Fitted) return;
            m_Fitted = true;
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            if (sr != null && sr.sprite != null)
            {
                Bounds b = sr.sprite.bounds;
                m_Offset = b.center;
                FitTo(b.size);
            }
        }

        internal virtual void FitTo(Vector2 spriteSize) { }

        // Local point -> world, through position, rotation and lossy scale.
        internal Vector2 ToWorld(Vector2 local)
        {
            Transform t = transform;
            return t.position + t.rotation * Vector3.Scale(new Vector3(local.x, local.y, 0f), t.lossyScale);
        }

        // The shape's world outline (four corners for a box) or, for a circle, null.
        internal virtual Vector2[] WorldCorners() { return null; }

        public virtual Bounds bounds
        {
            get
            {
                Vector2[] c = WorldCorners();
                Vector2 lo = c[0], hi = c[0];
                foreach (Vector2 p in c)
                {
                    lo = Vector2.Min(lo, p);
                    hi = Vector2.Max(hi, p);
                }
                return FlatBounds(lo, hi);
            }
        }

        // 2D bounds whose z range takes in both the object's z and 0, so Contains((Vector3)v2) works.
        internal Bounds FlatBounds(Vector2 lo, Vector2 hi)
        {
            float z = transform.position.z;
            Bounds b = new Bounds();
            b.SetMinMax(new Vector3(lo.x, lo.y, Mathf.Min(z, 0f)), new Vector3(hi.x, hi.y, Mathf.Max(z, 0f)));
            return b;
        }

        public virtual bool OverlapPoint(Vector2 point)
        {
            Vector2[] c = WorldCorners();
            // Inside a convex outline: the point is on the same side of every edge.
            bool neg = false, pos = false;
            for (int i = 0; i < c.Length; i++)
            {
                Vector2 a = c[i], b = c[(i + 1) % c.Length];
                float cross = (b.x - a.x) * (point.y - a.y) - (b.y - a.y) * (point.x - a.x);
                if (cross < 0f) neg = true;
                if (cross > 0f) pos = true;
            }
            // An outline with no area (an object scaled to nothing) contains no point.
            return (neg || pos) && !(neg && pos);
        }

        internal Vector2[] BoxCorners(Vector2 size)
        {
            Vector2 o = offset, h = size * 0.5f;
            return new Vector2[]
            {
                ToWorld(o + new Vector2(-h.x, -h.y)),
                ToWorld(o + new Vector2(h.x, -h.y)),
                ToWorld(o + new Vector2(h.x, h.y)),
                ToWorld(o + new Vector2(-h.x, h.y)),
            };
        }
    }

    public partial class BoxCollider2D : Collider2D
    {
        Vector2 m_Size = Vector2.one;

        public Vector2 size
        {
            get { Fit(); return m_Size; }
            set { Fit(); m_Size = value; }
        }

        internal override void FitTo(Vector2 spriteSize) { m_Size = spriteSize; }

        internal override Vector2[] WorldCorners() { return BoxCorners(size); }
    }

    public partial class CircleCollider2D : Collider2D
    {
        float m_Radius = 0.5f;

        public float radius
        {
            get { Fit(); return m_Radius; }
            set { Fit(); m_Radius = value; }
        }

        internal override void FitTo(Vector2 spriteSize) { m_Radius = Mathf.Max(spriteSize.x, spriteSize.y) * 0.5f; }

        Vector2 WorldCenter() { return ToWorld(offset); }

        float WorldRadius()
        {
            Vector3 s = transform.lossyScale;
            return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
        }

        public override Bounds bounds
        {
            get
            {
                Vector2 c = WorldCenter();
                float r = WorldRadius();
                return FlatBounds(c - new Vector2(r, r), c + new Vector2(r, r));
            }
        }

        public override bool OverlapPoint(Vector2 point)
        {
            float r = WorldRadius();
            return r > 0f && (point - WorldCenter()).magnitude <= r;
        }
    }

    // The outline is the sprite's rect (or a unit square without a sprite).
    public partial class PolygonCollider2D : Collider2D
    {
        Vector2 m_Size = Vector2.one;

        internal override void FitTo(Vector2 spriteSize) { m_Size = spriteSize; }

        internal override Vector2[] WorldCorners() { Fit(); return BoxCorners(m_Size); }
    }
}
