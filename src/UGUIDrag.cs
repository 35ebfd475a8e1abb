using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// Drags a UI item or tool (dragTarget, by default this transform) with the pointer in world space.
/// A press raises OnBeginTouchAction and its release OnEndTouchAction. The drag itself only takes
/// over once DragValidCheckEvent agrees; until then the gesture belongs to the list around the
/// item (see BaseTool). With sendHoverEvent set, the colliders under triggerPos are sent by name
/// to this GameObject (onHoverMethodName), and onHoverOutMethodName once they are gone.
/// </summary>
public class UGUIDrag : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public enum DragBackEffect
    {
        None,           // jumps back at once
        TweenPosition,  // slides back over backDuring with tweenEase
    }

    public delegate void DragDelegate(UGUIDrag drag, PointerEventData eventData);
    public delegate void TweenDelegate(UGUIDrag drag);
    public delegate bool DragValidCheckDelegate(PointerEventData eventData);

    public event DragDelegate OnBeginTouchAction;
    public event DragDelegate OnEndTouchAction;
    public event DragDelegate OnBeginDragAction;
    /// <summary>
    /// Raised each drag frame after dragTargetWorldPos is worked out from the pointer and before it
    /// is applied, so handlers may change it.
    /// </summary>
    public event DragDelegate OnDragAction;
    public event DragDelegate OnEndDragAction;
    public event TweenDelegate OnTweenOverAction;
    /// <summary>
    /// Asked on every drag frame until it returns true; with no handler the drag starts at once.
    /// </summary>
    public event DragValidCheckDelegate DragValidCheckEvent;

    public bool canDrag = true;
    /// <summary>
    /// False blocks the drag; a press already made still gets its OnEndTouchAction.
    /// </summary>
    public bool canTouch = true;
    public bool releaseAutoBack = true;
    public bool sendHoverEvent = false;
    /// <summary>
    /// Sends the hover message every frame while dragging, not only when the pointer moves.
    /// </summary>
    public bool autoSendHoverEvent = false;
    public int rayCastMask = -1;
    public DragBackEffect backEffect = DragBackEffect.TweenPosition;
    public float backDuring = 0.3f;
    public Ease tweenEase = Ease.OutQuad;
    public string onHoverMethodName = string.Empty;
    public string onHoverOutMethodName = string.Empty;
    public Transform dragTarget;
    public Transform triggerPos;
    [HideInInspector]
    public Vector3 dragTargetWorldPos;

    private Transform m_parent;
    private Vector3 m_cachePosition;
    private bool m_isTouched;
    private bool m_isDown;
    private bool m_isDragging;
    private bool m_isHovering;
    private Vector3 m_offset;
    private Vector3 m_pressTargetPos;
    private bool m_isBacking;

    /// <summary>
    /// The parent dragTarget goes back under; read when a drag starts.
    /// </summary>
    public Transform Parent
    {
        get { return m_parent; }
    }

    /// <summary>
    /// dragTarget's local position under Parent when the drag started.
    /// </summary>
    public Vector3 CachePosition
    {
        get { return m_cachePosition; }
    }

    public bool isDragging
    {
        get { return m_isDragging; }
    }

    void Awake()
    {
        InitTargets();
    }

    void Start()
    {
        InitTargets();
        CacheBackPosition();
    }

    private void InitTargets()
    {
        if (dragTarget == null) dragTarget = transform;
        if (triggerPos == null) triggerPos = transform;
    }

    private void CacheBackPosition()
    {
        m_parent = dragTarget.parent;
        m_cachePosition = dragTarget.localPosition;
    }

    void OnDisable()
    {
        // Disabled mid-drag (a fixed tool landing on its target): the drag is dropped silently.
        m_isDown = false;
        m_isDragging = false;
        m_isHovering = false;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        InitTargets();
        m_pressTargetPos = dragTarget.position;
        if (!enabled || !canTouch) return;
        m_isTouched = true;
        if (OnBeginTouchAction != null) OnBeginTouchAction(this, eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!m_isTouched) return;
        m_isTouched = false;
        if (OnEndTouchAction != null) OnEndTouchAction(this, eventData);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!enabled) return;
        m_isDown = true;
        TryBeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!enabled || !m_isDown) return;
        if (!m_isDragging)
        {
            TryBeginDrag(eventData);
            if (!m_isDragging) return;
        }
        if (!canDrag) return;

        dragTargetWorldPos = GetWorldPos(eventData.position) + m_offset;
        if (OnDragAction != null) OnDragAction(this, eventData);
        if (!m_isDragging || !enabled || !canDrag) return;
        dragTarget.position = dragTargetWorldPos;

        if (sendHoverEvent && !autoSendHoverEvent) SendHover();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!m_isDown) return;
        m_isDown = false;
        if (!m_isDragging) return;
        EndDrag(eventData);
        if (releaseAutoBack && enabled && !m_isBacking)
        {
            BackPosition();
        }
    }

    void Update()
    {
        if (m_isDragging && canDrag && sendHoverEvent && autoSendHoverEvent)
        {
            SendHover();
        }
    }

    /// <summary>
    /// Puts dragTarget back under Parent and moves it to CachePosition (tweened with tweenEase over
    /// backDuring for TweenPosition). A running drag ends first, with its end event. When it is
    /// back, dragging is enabled again and OnTweenOverAction is raised.
    /// </summary>
    public void BackPosition()
    {
        InitTargets();
        if (m_isDragging)
        {
            m_isDown = false;
            EndDrag(null);
        }
        if (m_isBacking)
        {
            DOTween.Kill(this);
            m_isBacking = false;
        }
        if (m_parent != null && dragTarget.parent != m_parent)
        {
            dragTarget.SetParent(m_parent, true);
        }
        if (backEffect == DragBackEffect.TweenPosition && backDuring > 0)
        {
            // The tween is tagged with this component so a new drag or return can kill it.
            m_isBacking = true;
            dragTarget.DOLocalMove(m_cachePosition, backDuring).SetEase(tweenEase).SetId(this).OnComplete(OnBackOver);
        }
        else
        {
            dragTarget.localPosition = m_cachePosition;
            OnBackOver();
        }
    }

    private void OnBackOver()
    {
        m_isBacking = false;
        enabled = true;
        canDrag = true;
        if (OnTweenOverAction != null) OnTweenOverAction(this);
    }

    private void TryBeginDrag(PointerEventData eventData)
    {
        if (!canDrag || !canTouch) return;
        if (DragValidCheckEvent != null && !DragValidCheckEvent(eventData)) return;

        InitTargets();
        // Caught while going back: the way back keeps pointing at the old place.
        if (m_isBacking)
        {
            DOTween.Kill(this);
            m_isBacking = false;
        }
        else
        {
            CacheBackPosition();
        }
        // The target keeps the offset it had to the press point, unless the list has moved it
        // since; then it keeps the one it has now.
        Vector2 grab = dragTarget.position == m_pressTargetPos ? eventData.pressPosition : eventData.position;
        m_offset = dragTarget.position - GetWorldPos(grab);
        m_offset.z = 0;
        dragTargetWorldPos = dragTarget.position;
        m_isDragging = true;
        m_isHovering = false;
        if (OnBeginDragAction != null) OnBeginDragAction(this, eventData);
    }

    /// <summary>
    /// Handlers of OnEndDragAction still see the last hover state; hover-out follows them.
    /// </summary>
    private void EndDrag(PointerEventData eventData)
    {
        m_isDragging = false;
        bool wasHovering = m_isHovering;
        m_isHovering = false;
        if (OnEndDragAction != null) OnEndDragAction(this, eventData);
        if (wasHovering && sendHoverEvent && !string.IsNullOrEmpty(onHoverOutMethodName))
        {
            gameObject.SendMessage(onHoverOutMethodName, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void SendHover()
    {
        Collider2D[] all = Physics2D.OverlapPointAll(triggerPos.position, rayCastMask);
        System.Collections.Generic.List<Collider2D> hits = new System.Collections.Generic.List<Collider2D>();
        foreach (Collider2D col in all)
        {
            if (!col.transform.IsChildOf(dragTarget))
            {
                hits.Add(col);
            }
        }

        if (hits.Count > 0)
        {
            m_isHovering = true;
            if (!string.IsNullOrEmpty(onHoverMethodName))
            {
                gameObject.SendMessage(onHoverMethodName, hits.ToArray(), SendMessageOptions.DontRequireReceiver);
            }
        }
        else if (m_isHovering)
        {
            m_isHovering = false;
            if (!string.IsNullOrEmpty(onHoverOutMethodName))
            {
                gameObject.SendMessage(onHoverOutMethodName, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Screen point to world through the main camera, at dragTarget's depth.
    /// </summary>
    private Vector3 GetWorldPos(Vector2 screenPos)
    {
        Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0));
        pos.z = dragTarget.position.z;
        return pos;
    }
}
