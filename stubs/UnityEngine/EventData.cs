// Stand-in for the Unity engine: event data, raycast results and the pointer handler interfaces of the EventSystem.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public abstract partial class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public partial class BaseEventData
    {
        readonly EventSystem m_EventSystem;
        bool m_Used;

        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }

        public bool used { get { return m_Used; } }
        public void Use() { m_Used = true; }
        public void Reset() { m_Used = false; }
    }

    public partial struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public Vector2 screenPosition { get; set; }
        public Vector3 worldPosition { get; set; }
        public Camera eventCamera { get; set; }
        /// <summary>
        /// isValid only needs gameObject to be set; results here carry no raycaster module, unlike
        /// Unity, whose isValid also requires module to be non-null.
        /// </summary>
        public bool isValid { get { return gameObject != null; } }
    }

    public partial class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
            pointerId = -1;
            eligibleForClick = false;
            useDragThreshold = true;
            hovered = new List<GameObject>();
        }

        public int pointerId { get; set; }
        public InputButton button { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public bool dragging { get; set; }
        public bool eligibleForClick { get; set; }
        public bool useDragThreshold { get; set; }

        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public List<GameObject> hovered;

        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }

        public Camera enterEventCamera { get { return pointerCurrentRaycast.eventCamera; } }
        public Camera pressEventCamera { get { return pointerPressRaycast.eventCamera; } }

        public bool IsPointerMoving() { return delta.sqrMagnitude > 0f; }
    }
}
