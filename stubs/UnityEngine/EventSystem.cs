// Stand-in for the Unity engine: the EventSystem with a mouse input module. Each frame it sends the mouse
// messages (OnMouseDown, ...) to collider objects, raycasts the topmost target under the pointer (UI graphics,
// then 2D colliders when the main camera has a Physics2DRaycaster) and sends the pointer interfaces.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    // On a camera, lets the pointer events reach objects with 2D colliders.
    public partial class Physics2DRaycaster : MonoBehaviour
    {
        public LayerMask eventMask { get; set; } = -1;
    }

    public partial class EventSystem : UIBehaviour
    {
        static EventSystem s_Current;

        public int pixelDragThreshold { get; set; } = 10;

        PointerEventData m_Pointer;
        readonly List<RaycastResult> m_Results = new List<RaycastResult>();

        // The mouse messages' state: the collider object pressed and the one last under the pointer.
        static GameObject s_MouseDownHit;
        static GameObject s_MouseLastHit;

        static EventSystem()
        {
            Engine.onReset += () =>
            {
                s_Current = null;
                s_MouseDownHit = null;
                s_MouseLastHit = null;
            };
        }

        public static EventSystem current
        {
            get
            {
                // When no EventSystem exists, reading current creates one on a new
                // DontDestroyOnLoad object, so a scene without one still gets a system. Unity's
                // getter returns null in that case.
                if (s_Current == null)
                {
                    GameObject go = new GameObject("EventSystem");
                    Object.DontDestroyOnLoad(go);
                    s_Current = go.AddComponent<EventSystem>();
                }
                return s_Current;
            }
            set { s_Current = value; }
        }

        public bool IsPointerOverGameObject() { return IsPointerOverGameObject(-1); }

        // Only the mouse pointer (-1) exists; there are no touches.
        public bool IsPointerOverGameObject(int pointerId)
        {
            return pointerId == -1 && m_Pointer != null && m_Pointer.pointerEnter != null;
        }

        // Engine.Step, after Input.BeginFrame and Physics2D.Simulate.
        internal static void Process()
        {
            Canvas.FitRootCanvases();
            GridLayoutGroup.LayOutAll();
            SendMouseEvents();
            current.ProcessMouse();
        }

        // ---- OnMouseDown/Up/UpAsButton/Drag/Enter/Exit on the topmost collider under the mouse ----

        static void SendMouseEvents()
        {
            GameObject hit = null;
            Camera cam = Camera.main;
            if (cam != null)
            {
                Vector2 world = cam.ScreenToWorldPoint(Input.mousePosition);
                // Only the main camera and 2D colliders are tested, with one overlap at the mouse
                // point. Unity's mouse messages also hit 3D colliders and go through every camera.
                Collider2D col = Physics2D.OverlapPoint(world, cam.cullingMask & Physics2D.DefaultRaycastLayers);
                if (col != null) hit = col.gameObject;
            }

            if (Input.GetMouseButtonDown(0))
            {
                if (hit != null)
                {
                    s_MouseDownHit = hit;
                    SendMouse(hit, "OnMouseDown");
                }
            }
            else if (!Input.GetMouseButton(0))
            {
                if (s_MouseDownHit != null)
                {
                    GameObject down = s_MouseDownHit;
                    s_MouseDownHit = null;
                    if (hit == down) SendMouse(down, "OnMouseUpAsButton");
                    SendMouse(down, "OnMouseUp");
                }
            }
            else if (s_MouseDownHit != null)
            {
                SendMouse(s_MouseDownHit, "OnMouseDrag");
            }

            // OnMouseOver is not sent. Unity sends it every frame the mouse stays over a collider,
            // besides OnMouseEnter and OnMouseExit when the target changes.
            if (hit != s_MouseLastHit)
            {
                if (s_MouseLastHit != null) SendMouse(s_MouseLastHit, "OnMouseExit");
                if (hit != null) SendMouse(hit, "OnMouseEnter");
            }
            s_MouseLastHit = hit;
        }

        static void SendMouse(GameObject go, string message)
        {
            if (go != null) go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
        }

        // ---- raycasting ----

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            // Hits are not sorted: graphic hits come first, then each 2D collider under the point
            // in OverlapPointAll order, and ProcessMouse takes the first. Unity sorts all hits by
            // sort order, depth and distance.
            raycastResults.Clear();
            Graphic.RaycastAll(eventData.position, raycastResults);
            Camera cam = Camera.main;
            if (cam == null) return;
            Physics2DRaycaster raycaster = cam.GetComponent<Physics2DRaycaster>();
            if (raycaster == null || !raycaster.enabled) return;
            Vector2 world = cam.ScreenToWorldPoint(eventData.position);
            foreach (Collider2D c in Physics2D.OverlapPointAll(world, raycaster.eventMask & cam.cullingMask))
                raycastResults.Add(new RaycastResult { gameObject = c.gameObject, screenPosition = eventData.position, worldPosition = world, eventCamera = cam });
        }

        // ---- the pointer events, as the standalone input module sends them for the mouse ----

        void ProcessMouse()
        {
            bool created = m_Pointer == null;
            if (created) m_Pointer = new PointerEventData(this);
            PointerEventData data = m_Pointer;
            data.Reset();
            Vector2 pos = Input.mousePosition;
            if (created) data.position = pos;
            data.delta = pos - data.position;
            data.position = pos;
            // Only the left button is handled, with no scroll, click count or selection change.
            // Unity's standalone module also processes the right and middle buttons and the wheel.
            data.button = PointerEventData.InputButton.Left;

            RaycastAll(data, m_Results);
            data.pointerCurrentRaycast = m_Results.Count > 0 ? m_Results[0] : new RaycastResult();
            m_Results.Clear();
            GameObject currentOverGo = data.pointerCurrentRaycast.gameObject;

            if (Input.GetMouseButtonDown(0)) Press(data, currentOverGo);
            if (Input.GetMouseButtonUp(0)) Release(data, currentOverGo);
            HandlePointerExitAndEnter(data, currentOverGo);
            ProcessDrag(data);
        }

        void Press(PointerEventData data, GameObject currentOverGo)
        {
            data.eligibleForClick = true;
            data.delta = Vector2.zero;
            data.dragging = false;
            data.useDragThreshold = true;
            data.pressPosition = data.position;
            data.pointerPressRaycast = data.pointerCurrentRaycast;

            GameObject newPressed = ExecuteHierarchy<IPointerDownHandler>(currentOverGo, data, (h, d) => h.OnPointerDown(d));
            if (newPressed == null) newPressed = GetEventHandler<IPointerClickHandler>(currentOverGo);
            data.pointerPress = newPressed;
            data.rawPointerPress = currentOverGo;
            // No initialize-potential-drag event follows the press here. Unity sends
            // IInitializePotentialDragHandler to pointerDrag right after it.
            data.pointerDrag = GetEventHandler<IDragHandler>(currentOverGo);
        }

        void Release(PointerEventData data, GameObject currentOverGo)
        {
            Execute<IPointerUpHandler>(data.pointerPress, data, (h, d) => h.OnPointerUp(d));
            GameObject pointerUpHandler = GetEventHandler<IPointerClickHandler>(currentOverGo);
            if (data.pointerPress != null && data.pointerPress == pointerUpHandler && data.eligibleForClick)
                Execute<IPointerClickHandler>(data.pointerPress, data, (h, d) => h.OnPointerClick(d));
            data.eligibleForClick = false;
            data.pointerPress = null;
            data.rawPointerPress = null;
            // No OnDrop goes to the object under the pointer when a drag ends. Unity sends
            // IDropHandler there before OnEndDrag.
            if (data.pointerDrag != null && data.dragging)
                Execute<IEndDragHandler>(data.pointerDrag, data, (h, d) => h.OnEndDrag(d));
            data.dragging = false;
            data.pointerDrag = null;
            if (currentOverGo != data.pointerEnter)
            {
                HandlePointerExitAndEnter(data, null);
                HandlePointerExitAndEnter(data, currentOverGo);
            }
        }

        void ProcessDrag(PointerEventData data)
        {
            if (!data.IsPointerMoving() || data.pointerDrag == null) return;
            if (!data.dragging && (!data.useDragThreshold ||
                (data.pressPosition - data.position).sqrMagnitude >= (float)pixelDragThreshold * pixelDragThreshold))
            {
                Execute<IBeginDragHandler>(data.pointerDrag, data, (h, d) => h.OnBeginDrag(d));
                data.dragging = true;
            }
            if (data.dragging)
            {
                if (data.pointerPress != data.pointerDrag)
                {
                    Execute<IPointerUpHandler>(data.pointerPress, data, (h, d) => h.OnPointerUp(d));
                    data.eligibleForClick = false;
                    data.pointerPress = null;
                    data.rawPointerPress = null;
                }
                Execute<IDragHandler>(data.pointerDrag, data, (h, d) => h.OnDrag(d));
            }
        }

        static void HandlePointerExitAndEnter(PointerEventData data, GameObject newEnterTarget)
        {
            if (newEnterTarget == null || data.pointerEnter == null)
            {
                foreach (GameObject h in data.hovered.ToArray())
                    Execute<IPointerExitHandler>(h, data, (x, d) => x.OnPointerExit(d));
                data.hovered.Clear();
                if (newEnterTarget == null)
                {
                    data.pointerEnter = null;
                    return;
                }
            }
            if (data.pointerEnter == newEnterTarget && newEnterTarget != null) return;

            GameObject commonRoot = FindCommonRoot(data.pointerEnter, newEnterTarget);
            if (data.pointerEnter != null)
            {
                Transform t = data.pointerEnter.transform;
                while (t != null)
                {
                    if (commonRoot != null && commonRoot.transform == t) break;
                    Execute<IPointerExitHandler>(t.gameObject, data, (x, d) => x.OnPointerExit(d));
                    data.hovered.Remove(t.gameObject);
                    t = t.parent;
                }
            }
            data.pointerEnter = newEnterTarget;
            if (newEnterTarget != null)
            {
                Transform t = newEnterTarget.transform;
                while (t != null && t.gameObject != commonRoot)
                {
                    Execute<IPointerEnterHandler>(t.gameObject, data, (x, d) => x.OnPointerEnter(d));
                    data.hovered.Add(t.gameObject);
                    t = t.parent;
                }
            }
        }

        static GameObject FindCommonRoot(GameObject a, GameObject b)
        {
            if (a == null || b == null) return null;
            for (Transform ta = a.transform; ta != null; ta = ta.parent)
                for (Transform tb = b.transform; tb != null; tb = tb.parent)
                    if (ta == tb) return ta.gameObject;
            return null;
        }

        // ---- sending to handler components ----

        // Handlers are the enabled components on active objects that implement the interface.
        static List<T> Handlers<T>(GameObject go) where T : class, IEventSystemHandler
        {
            List<T> list = new List<T>();
            if (go == null || !go.activeInHierarchy) return list;
            foreach (Component c in go.GetComponents<Component>())
            {
                T h = c as T;
                if (h == null) continue;
                Behaviour b = c as Behaviour;
                if (b != null && !b.enabled) continue;
                list.Add(h);
            }
            return list;
        }

        static bool Execute<T>(GameObject go, PointerEventData data, Action<T, PointerEventData> f) where T : class, IEventSystemHandler
        {
            List<T> handlers = Handlers<T>(go);
            foreach (T h in handlers)
            {
                try
                {
                    f(h, data);
                }
                catch (Exception e)
                {
                    Engine.Report(e);
                }
            }
            return handlers.Count > 0;
        }

        static GameObject GetEventHandler<T>(GameObject root) where T : class, IEventSystemHandler
        {
            if (root == null) return null;
            for (Transform t = root.transform; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
            return null;
        }

        static GameObject ExecuteHierarchy<T>(GameObject root, PointerEventData data, Action<T, PointerEventData> f) where T : class, IEventSystemHandler
        {
            GameObject go = GetEventHandler<T>(root);
            if (go != null) Execute(go, data, f);
            return go;
        }
    }
}
