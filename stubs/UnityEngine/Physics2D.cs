// Stand-in for the Unity engine: Physics2D point queries and a plain fall-and-rest step for Rigidbody2D.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2,
    }

    public partial class Rigidbody2D : Component
    {
        RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;

        public RigidbodyType2D bodyType
        {
            get { return m_BodyType; }
            set
            {
                m_BodyType = value;
                if (value == RigidbodyType2D.Static) velocity = Vector2.zero;
            }
        }

        public bool isKinematic
        {
            get { return m_BodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        public float gravityScale { get; set; } = 1f;
        public Vector2 velocity { get; set; }
        public bool simulated { get; set; } = true;
    }

    public partial struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public float distance { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public partial class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        // Enabled colliders on active objects whose layer is in the mask, topmost first: sorting layer,
        // then order in layer of the object's SpriteRenderer, then nearest the camera (smaller z).
        static List<Collider2D> Colliders(int layerMask)
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                list.Add(c);
            }
            return list;
        }

        /// <summary>
        /// Unity sorts point and area query results by increasing z only. This stub ranks by
        /// sorting layer first, then order in layer, then smaller z. Full ties go to the
        /// later-created collider first.
        /// </summary>
        internal static void SortTopmostFirst(List<Collider2D> list)
        {
            List<Collider2D> byCreation = new List<Collider2D>(list);
            list.Sort((a, b) =>
            {
                SpriteRenderer ra = a.GetComponent<SpriteRenderer>(), rb = b.GetComponent<SpriteRenderer>();
                int la = ra != null ? Camera.SortingRank(ra.sortingLayerName) : 0;
                int lb = rb != null ? Camera.SortingRank(rb.sortingLayerName) : 0;
                if (la != lb) return lb.CompareTo(la);
                int oa = ra != null ? ra.sortingOrder : 0, ob = rb != null ? rb.sortingOrder : 0;
                if (oa != ob) return ob.CompareTo(oa);
                float za = a.transform.position.z, zb = b.transform.position.z;
                if (za != zb) return za.CompareTo(zb);
                return byCreation.IndexOf(b).CompareTo(byCreation.IndexOf(a));
            });
        }

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            List<Collider2D> hits = new List<Collider2D>();
            foreach (Collider2D c in Colliders(layerMask))
                if (c.OverlapPoint(point)) hits.Add(c);
            SortTopmostFirst(hits);
            return hits.ToArray();
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            Collider2D[] hits = OverlapPointAll(point, layerMask);
            return hits.Length > 0 ? hits[0] : null;
        }

        // Colliders whose bounds overlap the box between the two corners, topmost first.
        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers)
        {
            Vector2 lo = Vector2.Min(pointA, pointB), hi = Vector2.Max(pointA, pointB);
            List<Collider2D> hits = new List<Collider2D>();
            foreach (Collider2D c in Colliders(layerMask))
            {
                Bounds b = c.bounds;
                // Only each collider's axis-aligned bounds are tested, so a point in the empty
                // corner of a circle's or rotated box's bounds still counts. Unity tests the
                // collider's actual shape.
                if (b.min.x <= hi.x && b.max.x >= lo.x && b.min.y <= hi.y && b.max.y >= lo.y) hits.Add(c);
            }
            SortTopmostFirst(hits);
            return hits.ToArray();
        }

        // The game casts with a zero direction, which is a query of the colliders at the origin.
        // A real direction tests the segment against each collider's bounds.
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            if (direction == Vector2.zero || distance == 0f)
            {
                foreach (Collider2D c in OverlapPointAll(origin, layerMask))
                    hits.Add(new RaycastHit2D { collider = c, point = origin, distance = 0f });
                return hits.ToArray();
            }
            Vector2 dir = direction.normalized;
            List<Collider2D> cols = Colliders(layerMask);
            SortTopmostFirst(cols);
            foreach (Collider2D c in cols)
            {
                float t;
                // The segment is tested against the bounds box rather than the collider's shape as
                // in Unity, so the reported point and distance are where the ray enters that box.
                if (SegmentEntersBox(origin, dir, distance, c.bounds, out t))
                    hits.Add(new RaycastHit2D { collider = c, point = origin + dir * t, distance = t });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        static bool SegmentEntersBox(Vector2 o, Vector2 d, float len, Bounds b, out float t)
        {
            float tMin = 0f, tMax = len;
            t = 0f;
            for (int i = 0; i < 2; i++)
            {
                float oi = i == 0 ? o.x : o.y, di = i == 0 ? d.x : d.y;
                float lo = i == 0 ? b.min.x : b.min.y, hi = i == 0 ? b.max.x : b.max.y;
                if (di == 0f)
                {
                    if (oi < lo || oi > hi) return false;
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                tMin = Mathf.Max(tMin, t1);
                tMax = Mathf.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            t = tMin;
            return true;
        }

        // Engine.Step: dynamic bodies fall under gravity and come to rest on top of the solid
        // colliders below them (static ones, or bodies already resting), so they pile up.
        public static bool Simulate(float step)
        {
            // This is much less than Unity's physics step. Kinematic bodies never move by their
            // velocity. Only downward moves are stopped, and only by the tops of other solids, so
            // sideways and upward moves pass through colliders.
            if (step <= 0f) return false;
            List<Rigidbody2D> bodies = new List<Rigidbody2D>();
            foreach (Rigidbody2D rb in Object.FindObjectsOfType<Rigidbody2D>())
                if (rb.simulated && rb.bodyType == RigidbodyType2D.Dynamic) bodies.Add(rb);
            // Lowest first, so a body lands on one that has already stopped this step.
            bodies.Sort((a, b) => a.transform.position.y.CompareTo(b.transform.position.y));
            List<Collider2D> solids = new List<Collider2D>();
            foreach (Collider2D c in Colliders(~0))
                if (!c.isTrigger) solids.Add(c);

            foreach (Rigidbody2D rb in bodies)
            {
                rb.velocity += gravity * rb.gravityScale * step;
                Vector2 move = rb.velocity * step;
                List<Collider2D> own = new List<Collider2D>();
                foreach (Collider2D c in solids)
                    if (c.attachedRigidbody == rb) own.Add(c);
                if (move.y < 0f && own.Count > 0)
                {
                    Bounds me = own[0].bounds;
                    foreach (Collider2D c in own) me.Encapsulate(c.bounds);
                    float bottom = me.min.y;
                    float restOn = float.NegativeInfinity;
                    foreach (Collider2D c in solids)
                    {
                        if (own.Contains(c)) continue;
                        Bounds other = c.bounds;
                        if (other.max.x <= me.min.x || other.min.x >= me.max.x) continue;
                        float top = other.max.y;
                        if (top <= bottom + 1e-4f && top > bottom + move.y && top > restOn) restOn = top;
                    }
                    if (restOn > float.NegativeInfinity)
                    {
                        move = new Vector2(0f, restOn - bottom);
                        rb.velocity = Vector2.zero;
                    }
                }
                Transform t = rb.transform;
                t.position = t.position + new Vector3(move.x, move.y, 0f);
            }
            return true;
        }
    }
}
