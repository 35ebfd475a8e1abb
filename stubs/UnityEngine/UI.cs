// Stand-in for the Unity engine: the UI graphics (Image, RawImage, Text), their raycast against the pointer,
// Mask, ScrollRect, GridLayoutGroup and AspectRatioFitter. Nothing is drawn; rects, order and filters are real.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract partial class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual bool raycastTarget { get; set; } = true;

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }

        public virtual void SetNativeSize() { }

        // Whether the screen point falls inside the rect as the camera (or else the main camera) shows it.
        // A rect with no area (scaled to zero, as a UIEffect hides one) contains no point.
        internal static bool ContainsScreenPoint(RectTransform rt, Vector2 sp, Camera cam)
        {
            // A null camera falls back to Camera.main here. Unity differs: its rect test with no
            // camera, as for a Screen Space Overlay canvas, compares the screen point with the
            // rect directly.
            if (cam == null) cam = Camera.main;
            if (rt == null || cam == null) return false;
            Vector3[] corners = new Vector3[4];
            rt.GetWorldCorners(corners);
            bool neg = false, pos = false;
            for (int i = 0; i < 4; i++)
            {
                Vector2 a = cam.WorldToScreenPoint(corners[i]), b = cam.WorldToScreenPoint(corners[(i + 1) % 4]);
                float cross = (b.x - a.x) * (sp.y - a.y) - (b.y - a.y) * (sp.x - a.x);
                if (cross < 0f) neg = true;
                if (cross > 0f) pos = true;
            }
            return (neg || pos) && !(neg && pos);
        }

        // Every ICanvasRaycastFilter on the graphic and its parents must accept the point, and every
        // enabled CanvasGroup must block raycasts; a canvas that overrides sorting ends the walk.
        bool PassesFilters(Vector2 sp, Camera cam)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (Component c in t.GetComponents<Component>())
                {
                    Canvas cv = c as Canvas;
                    if (cv != null && cv.overrideSorting) stop = true;
                    // CanvasGroup.ignoreParentGroups is never read here, so every enabled outer
                    // group that does not block raycasts still rejects the point. In Unity, a
                    // group that ignores parent groups stops the outer groups from counting.
                    CanvasGroup g = c as CanvasGroup;
                    if (g != null)
                    {
                        if (g.enabled && !g.blocksRaycasts) return false;
                        continue;
                    }
                    ICanvasRaycastFilter f = c as ICanvasRaycastFilter;
                    if (f != null && !f.IsRaycastLocationValid(sp, cam)) return false;
                }
                if (stop) break;
            }
            return true;
        }

        class Hit
        {
            public Graphic graphic;
            public Camera camera;
            public int overlay;
            public int sortingOrder;
            public int drawIndex;
        }

        // The graphics under the screen point, topmost first: overlay canvases above camera ones, then
        // by canvas sorting order, then later in the hierarchy (drawn later) on top.
        internal static void RaycastAll(Vector2 sp, List<RaycastResult> results)
        {
            List<Hit> hits = new List<Hit>();
            int drawIndex = 0;
            // Every enabled root canvas is searched, whether or not it carries a GraphicRaycaster.
            // In Unity, only canvases with a raycaster take the pointer.
            foreach (Canvas root in Object.FindObjectsOfType<Canvas>())
            {
                if (!root.enabled || !root.isRootCanvas) continue;
                Collect(root.transform, root, root, sp, hits, ref drawIndex);
            }
            hits.Sort((a, b) =>
            {
                // Sorting layers play no part in this order. Unity's event system compares the
                // sorting layer before the sorting order.
                if (a.overlay != b.overlay) return b.overlay.CompareTo(a.overlay);
                if (a.sortingOrder != b.sortingOrder) return b.sortingOrder.CompareTo(a.sortingOrder);
                return b.drawIndex.CompareTo(a.drawIndex);
            });
            foreach (Hit h in hits)
            {
                Camera cam = h.camera != null ? h.camera : Camera.main;
                Vector3 world = cam != null ? cam.ScreenToWorldPoint(new Vector3(sp.x, sp.y, -cam.transform.position.z)) : Vector3.zero;
                results.Add(new RaycastResult { gameObject = h.graphic.gameObject, screenPosition = sp, worldPosition = world, eventCamera = h.camera });
            }
        }

        static void Collect(Transform t, Canvas root, Canvas sorting, Vector2 sp, List<Hit> hits, ref int drawIndex)
        {
            if (!t.gameObject.activeSelf) return;
            Canvas own = t.GetComponent<Canvas>();
            if (own != null && own != root)
            {
                if (!own.enabled) return;
                if (own.overrideSorting) sorting = own;
            }
            foreach (Graphic g in t.GetComponents<Graphic>())
            {
                if (!g.enabled) continue;
                int index = drawIndex++;
                if (!g.raycastTarget) continue;
                Camera cam = root.eventCamera;
                if (!ContainsScreenPoint(g.rectTransform, sp, cam) || !g.PassesFilters(sp, cam)) continue;
                hits.Add(new Hit
                {
                    graphic = g,
                    camera = cam,
                    overlay = root.renderMode == RenderMode.ScreenSpaceOverlay ? 1 : 0,
                    sortingOrder = sorting.sortingOrder,
                    drawIndex = index,
                });
            }
            for (int i = 0; i < t.childCount; i++)
                Collect(t.GetChild(i), root, sorting, sp, hits, ref drawIndex);
        }
    }

    public abstract partial class MaskableGraphic : Graphic
    {
    }

    public partial class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }

        // The sprite's pixel size at the canvas's 100 reference pixels per unit.
        public override void SetNativeSize()
        {
            if (sprite == null) return;
            RectTransform rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            // The reference of 100 is fixed here, whereas Unity divides by the canvas's
            // referencePixelsPerUnit.
            rt.sizeDelta = sprite.rect.size * (100f / sprite.pixelsPerUnit);
        }
    }

    public partial class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public partial class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }

    // Children outside the mask's rect do not take the pointer.
    [RequireComponent(typeof(RectTransform))]
    public partial class Mask : UIBehaviour, ICanvasRaycastFilter
    {
        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            if (!IsActive()) return true;
            return Graphic.ContainsScreenPoint(transform as RectTransform, sp, eventCamera);
        }
    }

    // Dragging moves the content with the pointer along the enabled axes, kept inside the view.
    [RequireComponent(typeof(RectTransform))]
    public partial class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;

        // Drag state, not copied by Instantiate.
        [System.NonSerialized] bool m_Dragging;
        [System.NonSerialized] Vector2 m_PointerStart;
        [System.NonSerialized] Vector3 m_ContentStart;

        Vector2 PointerWorld(PointerEventData eventData)
        {
            Canvas c = GetComponentInParent<Canvas>();
            Camera cam = c != null ? c.screenCamera : Camera.main;
            return cam != null ? (Vector2)cam.ScreenToWorldPoint(eventData.position) : eventData.position;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || content == null) return;
            m_PointerStart = PointerWorld(eventData);
            m_ContentStart = content.position;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || content == null) return;
            Vector2 delta = PointerWorld(eventData) - m_PointerStart;
            Vector3 pos = content.position;
            if (horizontal) pos.x = m_ContentStart.x + delta.x;
            if (vertical) pos.y = m_ContentStart.y + delta.y;
            content.position = pos;
            // The content is clamped at once, like Unity's Clamped movement type. There is no
            // elastic overshoot and no inertia after release, both of which Unity's default
            // Elastic type gives.
            KeepInView();
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Dragging = false;
        }

        // Content larger than the view may not leave a gap at either edge; smaller content stays put.
        void KeepInView()
        {
            RectTransform view = viewport != null ? viewport : transform as RectTransform;
            Vector3[] v = new Vector3[4], c = new Vector3[4];
            view.GetWorldCorners(v);
            content.GetWorldCorners(c);
            Vector3 pos = content.position;
            if (horizontal) pos.x += Shift(v[0].x, v[2].x, c[0].x, c[2].x, m_ContentStart.x - pos.x);
            if (vertical) pos.y += Shift(v[0].y, v[2].y, c[0].y, c[2].y, m_ContentStart.y - pos.y);
            content.position = pos;
        }

        static float Shift(float viewMin, float viewMax, float contentMin, float contentMax, float backToStart)
        {
            if (contentMax - contentMin <= viewMax - viewMin) return backToStart;
            if (contentMin > viewMin) return viewMin - contentMin;
            if (contentMax < viewMax) return viewMax - contentMax;
            return 0f;
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract partial class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    // Lays out the active children in cells from the upper left, row by row, whenever the children or
    // the grid's settings change (not every frame, so the game may move laid-out children).
    public partial class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; } = Vector2.zero;
        public Constraint constraint { get; set; } = Constraint.Flexible;
        public int constraintCount { get; set; } = 2;

        // What the last layout was made for, not copied by Instantiate (a clone lays itself out).
        [System.NonSerialized] List<Transform> m_LaidOut = new List<Transform>();
        [System.NonSerialized] string m_LaidOutSettings;

        internal static void LayOutAll()
        {
            foreach (GridLayoutGroup g in Object.FindObjectsOfType<GridLayoutGroup>())
                if (g.IsActive()) g.LayOut();
        }

        void LayOut()
        {
            RectTransform rt = transform as RectTransform;
            List<Transform> children = new List<Transform>();
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform c = transform.GetChild(i);
                if (c.gameObject.activeSelf && c is RectTransform) children.Add(c);
            }
            string settings = cellSize + "|" + spacing + "|" + padding.left + "," + padding.top + "|" + constraint + constraintCount + "|" + rt.rect.width;
            bool same = settings == m_LaidOutSettings && children.Count == m_LaidOut.Count;
            for (int i = 0; same && i < children.Count; i++) same = children[i] == m_LaidOut[i];
            if (same) return;
            m_LaidOut.Clear();
            m_LaidOut.AddRange(children);
            m_LaidOutSettings = settings;

            int n = children.Count;
            if (n == 0) return;
            int columns;
            if (constraint == Constraint.FixedColumnCount) columns = constraintCount;
            else if (constraint == Constraint.FixedRowCount) columns = (n + constraintCount - 1) / constraintCount;
            else columns = Mathf.Max(1, (int)((rt.rect.width - padding.horizontal + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
            columns = Mathf.Max(1, columns);
            for (int i = 0; i < n; i++)
            {
                RectTransform child = (RectTransform)children[i];
                // Cells always run from the upper left, row by row, with no alignment offset,
                // whatever startCorner, startAxis or childAlignment Unity would apply.
                int x = i % columns, y = i / columns;
                child.anchorMin = new Vector2(0f, 1f);
                child.anchorMax = new Vector2(0f, 1f);
                child.sizeDelta = cellSize;
                child.anchoredPosition = new Vector2(
                    padding.left + (cellSize.x + spacing.x) * x + cellSize.x * child.pivot.x,
                    -(padding.top + (cellSize.y + spacing.y) * y) - cellSize.y * (1f - child.pivot.y));
            }
        }
    }

    // Resizes its rect to the aspect ratio (width / height) when the ratio is set.
    [RequireComponent(typeof(RectTransform))]
    public partial class AspectRatioFitter : UIBehaviour
    {
        public enum AspectMode { None = 0, WidthControlsHeight = 1, HeightControlsWidth = 2, FitInParent = 3 }

        float m_AspectRatio = 1f;

        /// <summary>
        /// Setting aspectMode resizes nothing, since only the aspectRatio setter calls Apply.
        /// Unity's fitter refits when either value changes and when the rect or its parent resizes.
        /// </summary>
        public AspectMode aspectMode { get; set; } = AspectMode.None;

        public float aspectRatio
        {
            get { return m_AspectRatio; }
            set
            {
                m_AspectRatio = value;
                Apply();
            }
        }

        void Apply()
        {
            RectTransform rt = transform as RectTransform;
            Rect r = rt.rect;
            if (aspectMode == AspectMode.WidthControlsHeight)
            {
                rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, r.width / m_AspectRatio);
            }
            else if (aspectMode == AspectMode.HeightControlsWidth)
            {
                rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, r.height * m_AspectRatio);
            }
            else if (aspectMode == AspectMode.FitInParent)
            {
                RectTransform parent = rt.parent as RectTransform;
                if (parent == null) return;
                Vector2 p = parent.rect.size;
                Vector2 size = p.x / p.y > m_AspectRatio ? new Vector2(p.y * m_AspectRatio, p.y) : new Vector2(p.x, p.x / m_AspectRatio);
                rt.anchorMin = new Vector2(0.5f, 0.5f);
                rt.anchorMax = new Vector2(0.5f, 0.5f);
                rt.anchoredPosition = Vector2.zero;
                rt.sizeDelta = size;
            }
        }
    }
}
