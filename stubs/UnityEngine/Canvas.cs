// Stand-in for the Unity engine: Canvas (a root canvas is fitted to the screen through its camera), CanvasGroup
// and ICanvasRaycastFilter.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2,
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    [RequireComponent(typeof(RectTransform))]
    public partial class Canvas : Behaviour
    {
        RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        Camera m_WorldCamera;

        // The fit follows at once when the mode or camera changes, and again every frame.
        public RenderMode renderMode
        {
            get { return m_RenderMode; }
            set { m_RenderMode = value; FitToScreen(); }
        }

        public Camera worldCamera
        {
            get { return m_WorldCamera; }
            set { m_WorldCamera = value; FitToScreen(); }
        }

        public float planeDistance { get; set; } = 100f;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool overrideSorting { get; set; }

        public bool isRootCanvas { get { return ParentCanvas() == null; } }

        public Canvas rootCanvas
        {
            get
            {
                Canvas c = this;
                for (Canvas p = ParentCanvas(); p != null; p = p.ParentCanvas()) c = p;
                return c;
            }
        }

        Canvas ParentCanvas()
        {
            for (Transform p = transform.parent; p != null; p = p.parent)
            {
                Canvas c = p.GetComponent<Canvas>();
                if (c != null) return c;
            }
            return null;
        }

        // The camera pointer events report for this canvas: the root's world camera (none for overlay).
        internal Camera eventCamera
        {
            get
            {
                Canvas root = rootCanvas;
                return root.renderMode == RenderMode.ScreenSpaceOverlay ? null : root.worldCamera;
            }
        }

        // The camera that maps the canvas to the screen; without an event camera, the main camera.
        internal Camera screenCamera
        {
            get
            {
                Camera cam = eventCamera;
                return cam != null ? cam : Camera.main;
            }
        }

        // Screen-space root canvases cover the screen in world space: one unit of the canvas is one
        // screen pixel, centred on the camera at z = 0.
        internal void FitToScreen()
        {
            if (!isRootCanvas || renderMode == RenderMode.WorldSpace) return;
            Camera cam = screenCamera;
            RectTransform rt = transform as RectTransform;
            if (cam == null || rt == null) return;
            float scale = 2f * cam.orthographicSize / Screen.height;
            Vector3 c = cam.transform.position;
            rt.sizeDelta = new Vector2(Screen.width, Screen.height);
            rt.localScale = new Vector3(scale, scale, scale);
            rt.position = new Vector3(c.x, c.y, 0f);
        }

        internal static void FitRootCanvases()
        {
            foreach (Canvas c in Object.FindObjectsOfType<Canvas>())
                if (c.enabled) c.FitToScreen();
        }
    }

    public partial class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}
