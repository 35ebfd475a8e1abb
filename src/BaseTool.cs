/*
 * Lets a UI element be clicked or dragged while it sits inside a PageView or ScrollRect, and
 * shares each pointer gesture between its own UGUIDrag and that parent scroller. Start looks up
 * the UGUIDrag on the same object and the PageView and ScrollRect among the parents, then
 * subscribes to the drag component so subclasses receive begin, drag, end and tween-over
 * callbacks. The begin, drag and end handlers pass pointer events on to the parent scroller until
 * the drag component takes the gesture. They coordinate through the shared m_isDown and
 * m_isDragTool flags. A click raises onToolClick, and finishTool broadcasts EVENT_TOOL_DONE with
 * the tool's name the first time it runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.Events;

public class BaseTool :MonoBehaviour,IPointerClickHandler,IDragHandler,IEndDragHandler,IBeginDragHandler,ICanvasRaycastFilter
{
		
	/// <summary>
	/// Event name sent through Messenger by finishTool, with toolName as its string argument.
	/// </summary>
	public const string  EVENT_TOOL_DONE ="event_tool_done";

	public static BaseTool currentTool;

	[HeaderAttribute("Call Functions")]
    [SerializeField]
    protected UnityEvent m_OnToolStart = new UnityEvent();
	[SerializeField]
    protected UnityEvent m_OnToolEnd = new UnityEvent();
	[SerializeField]
	protected UnityEvent m_OnToolClick  =new UnityEvent();
	public UnityEvent onToolStart
	{
		get { return m_OnToolStart; }
	}

	public UnityEvent onToolEnd
	{
		get { return m_OnToolEnd; }
	}
	
	public UnityEvent onToolClick
	{
		get { return m_OnToolClick; }
	}

   /// <summary>
   /// 是否启用方法
   /// </summary>
   public delegate bool ToolEnableCheckHandler(BaseTool tool);
   /// <summary>
   /// When subscribed, IsToolEnable returns this handler's result. With several subscribers, only
   /// the last one's return value counts, as with any multicast delegate.
   /// </summary>
   public event ToolEnableCheckHandler toolEnableCheckHandler;
	
	
	[HeaderAttribute("Drag Zone Restrict")]

    public bool restrict;
    /// <summary>
    /// World-space clamp used by DragZoneRestrict when restrict is true; the defaults give x from
    /// -3.84 to 3.84 and y from -3 to 5.
    /// </summary>
    public Rect dragZone = new Rect(-3.84f, -3f, 7.68f, 8f);
    protected Sprite m_tool_default_sprite;

    protected UGUIDrag m_drag;
    protected	PageView m_pageView;
    protected ScrollRect m_scrollView;
    protected Vector3 m_cacheToolScale;
    protected	Vector3 m_cacheDefaultPos;
    protected	Vector3 m_cacheDefaultRotate;

    protected  string m_dragingToolSoundId;
    protected  string m_toolAnimSoundId = string.Empty;

    protected string m_toolName;
    protected bool m_isToolLocked;

    private  bool m_toolFinished;

    public string toolName {
        get { return m_toolName; }
    }

    public bool toolFinished {
        get {
            return m_toolFinished;
        }
        set {
            m_toolFinished = value;
        }
    }

    /// <summary>
    /// True while the drag component owns the gesture or its tween is still running.
    /// IsRaycastLocationValid then rejects hits on this element.
    /// </summary>
    protected bool m_isDragTool;
    /// <summary>
    /// Set by OnBeginDrag and cleared by OnEndDrag or SetDragEnable(false); OnDrag ignores events
    /// while it is false.
    /// </summary>
    protected	bool m_isDown = false;

    protected virtual void Start()
    {
        // The GameObject name becomes the identifier sent with EVENT_TOOL_DONE.
        m_toolName = gameObject.name;

        m_pageView = GetComponentInParent<PageView>();
        m_drag = GetComponent<UGUIDrag>();
        m_scrollView = GetComponentInParent<ScrollRect>();
        // Without a UGUIDrag the tool cannot be dragged, and OnDrag forwards every movement to the
        // parent scroller.
        if (m_drag)
        {
            // DragValidCheck decides, per gesture, whether the drag component may take it.
            m_drag.DragValidCheckEvent += DragValidCheck;
            m_drag.OnBeginDragAction += OnDragToolBegin;
            m_drag.OnEndDragAction += OnDragToolEnd;
            m_drag.OnDragAction += OnDragTool;
            m_drag.OnTweenOverAction += OnDragToolTweenOver;
        }
    }

    private void Unlocked(LockIcon lockIcon)
    {
        SetUnlocked();
    }

    public virtual bool Islocked()
    {
		return m_isToolLocked;
    }
	
	
	public virtual bool IsToolEnable()
	{
		if (toolEnableCheckHandler != null) {
			return toolEnableCheckHandler(this);
		} else {
			return true;
		}
	}

    public void SetLocked()
    {
        m_isToolLocked = true;
        if (m_drag) m_drag.enabled = false;
    }

    public void SetUnlocked()
    {
        m_isToolLocked = false;
		if (m_drag) m_drag.enabled = true;
    }

    /// <summary>
    /// Returns true when a movement should drag the tool rather than scroll the parent. targetAngle
    /// is the negated angle, in degrees, of the vector from the current pointer back to the press
    /// point, so straight-up motion gives 90 and straight-down gives -90. Example: a press at (0,0)
    /// dragged to (0,50) gives atan2(-50,0) = -90, and negated that is 90.
    /// </summary>
    protected bool DragValidCheck(PointerEventData eventData)
    {
        if (m_scrollView)
        {
            // A scroller that moves both ways always yields to the tool.
            if (m_scrollView.horizontal && m_scrollView.vertical)
            {
                return true;
            }
            else if (m_scrollView.horizontal)
            {
                float targetAngle = -Mathf.Atan2((eventData.pressPosition.y - eventData.position.y), (eventData.pressPosition.x - eventData.position.x)) * 180 / Mathf.PI;
                // In a horizontal scroller, only mostly-vertical motion, within 60 degrees of
                // straight up or down, or motion with no x change goes to the tool. Anything else
                // is left for scrolling.
                if (eventData.delta.y > 0 && targetAngle > 30f && targetAngle < 150f)
                {
                    return true;
                }
                if (eventData.delta.y < 0 && targetAngle < -30f && targetAngle > -150f)
                {
                    return true;
                }
                if (eventData.delta.x == 0)
                {
                    return true;
                }
            }
            else if (m_scrollView.vertical)
            {
                float targetAngle = -Mathf.Atan2((eventData.pressPosition.y - eventData.position.y), (eventData.pressPosition.x - eventData.position.x)) * 180 / Mathf.PI;
                Debug.Log("============delta==="+eventData.delta);
                Debug.Log("=========targetAngle===" + targetAngle);
                // In a vertical scroller the test is reversed: upward motion goes to the tool
                // unless it lies within 30 degrees of vertical, and downward motion is treated the
                // same way.
                if (eventData.delta.y > 0)
                {
                    if (targetAngle < 60f || targetAngle > 120f)
                    {
                        return true;
                    }
                }
                if (eventData.delta.y < 0)
                {
                    if (targetAngle > -60f || targetAngle < -120f)
                    {
                        return true;
                    }
                }
                if (eventData.delta.y == 0)
                {
                    return true;
                }
            }
        }
        // Reached when the ScrollRect test did not return true; a PageView is then judged by the
        // same angle rules.
        if (m_pageView)
        {
            if (m_pageView.horizontal && m_pageView.vertical)
            {
                return true;
            }
            else if (m_pageView.horizontal)
            {
                float targetAngle = -Mathf.Atan2((eventData.pressPosition.y - eventData.position.y), (eventData.pressPosition.x - eventData.position.x)) * 180 / Mathf.PI;
                if (eventData.delta.y > 0 && targetAngle > 30f && targetAngle < 150f)
                {
                    return true;
                }
                if (eventData.delta.y < 0 && targetAngle < -30f && targetAngle > -150f)
                {
                    return true;
                }
                if (eventData.delta.x == 0)
                {
                    return true;
                }
            }
            else if (m_pageView.vertical)
            {
                float targetAngle = -Mathf.Atan2((eventData.pressPosition.y - eventData.position.y), (eventData.pressPosition.x - eventData.position.x)) * 180 / Mathf.PI;
                if (eventData.delta.y > 0)
                {
                    if (targetAngle < 60f || targetAngle > 120f)
                    {
                        return true;
                    }
                }
                if (eventData.delta.y < 0)
                {
                    if (targetAngle > -60f || targetAngle < -120f)
                    {
                        return true;
                    }
                }
                if (eventData.delta.y == 0)
                {
                    return true;
                }
            }
        }
        // With neither scroller present, every drag goes to the tool. A scroller that scrolls in
        // neither direction makes this method return false.
        if (!m_scrollView && !m_pageView)
        {
            return true;
        }
        return false;
    }

    public virtual void ResetStatus()
    {
    }

    public virtual void InitStatus()
    {
    }

    public virtual void OnLevelDone()
    {
    }

    protected virtual void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
		m_isDragTool = true;
    }

    protected virtual void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
        DragZoneRestrict();
    }

    /// <summary>
    /// Clamps each axis on its own to dragZone after every drag step. Example: with the default
    /// zone, a target at (5, -4) is moved to (3.84, -3).
    /// </summary>
    protected virtual void DragZoneRestrict()
    {
        if (restrict && m_drag)
        {
            Vector3 dragPos = m_drag.dragTargetWorldPos;

            if (dragPos.x < dragZone.xMin)
            {
                dragPos.x = dragZone.xMin;
            }
            else if (dragPos.x > dragZone.xMax)
            {
                dragPos.x = dragZone.xMax;
            }

            if (dragPos.y < dragZone.yMin)
            {
                dragPos.y = dragZone.yMin;
            }
            else if (dragPos.y > dragZone.yMax)
            {
                dragPos.y = dragZone.yMax;
            }

            m_drag.dragTargetWorldPos = dragPos;
        }
    }

    /// <summary>
    /// Sends the page view back to its current page, so a page that moved partway during the tool
    /// drag snaps back.
    /// </summary>
    protected virtual void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        m_isDragTool = true;

        if (m_pageView)
        {
            m_pageView.GotoPage(m_pageView.currentPage, true);
        }
        if (m_scrollView)
        {
        }
    }

    /// <summary>
    /// Runs once the drag component's tween ends, which makes the element accept raycasts again.
    /// </summary>
    protected virtual void OnDragToolTweenOver(UGUIDrag drag)
    {
        m_isDragTool = false;
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (Islocked())
        {
            Debug.Log("tool is locked------->");
            return;
        }
        // Counts as a click when there was no drag, or when the drag was tiny: last delta under
        // 1.1 and press-to-release distance under 12. Example: releasing 8 units from the press
        // with a delta of 0.5 still counts as a click.
        if (!eventData.dragging || (eventData.delta.magnitude < 1.1f && Vector2.Distance(eventData.pressPosition, eventData.position) < 12f))
        {
            if (m_drag && m_drag.isDragging)
            {
                return;
            }
            OnClickTool();
        }
        // The scrollers get an end-drag even on a click, so any drag they began can settle.
        if (m_pageView) m_pageView.OnEndDrag(eventData);
        if (m_scrollView) m_scrollView.OnEndDrag(eventData);
    }

    /// <summary>
    /// Without a UGUIDrag, every movement goes to the scrollers. Otherwise the scrollers receive
    /// movement only while the drag component is not dragging, and m_isDragTool then follows
    /// isDragging.
    /// </summary>
    public virtual void OnDrag(PointerEventData eventData)
    {
        if (!m_isDown)
        {
            return;
        }
        m_isDragTool = false;
        if (!m_drag)
        {
            if (m_pageView) m_pageView.OnDrag(eventData);
            if (m_scrollView) m_scrollView.OnDrag(eventData);
            return;
        }
        if (!m_drag.isDragging && m_pageView) m_pageView.OnDrag(eventData);
        if (!m_drag.isDragging && m_scrollView) m_scrollView.OnDrag(eventData);
        m_isDragTool = m_drag.isDragging;
    }

    public virtual void OnBeginDrag(PointerEventData eventData)
    {
        // Ignores a second begin until OnEndDrag or SetDragEnable(false) clears m_isDown.
        if (m_isDown)
        {
            return;
        }
        m_isDown = true;

        if (m_pageView) m_pageView.OnBeginDrag(eventData);
        if (m_scrollView) m_scrollView.OnBeginDrag(eventData);
    }

    public virtual void OnEndDrag(PointerEventData eventData)
    {
        if (m_pageView)
        {
            // If the tool took the gesture, the page view is sent back to its current page instead
            // of finishing its own drag.
            if (m_isDragTool)
            {
                m_pageView.GotoPage(m_pageView.currentPage, true);
            }
            else
            {
                m_pageView.OnEndDrag(eventData);
            }
        }
        if (m_scrollView) m_scrollView.OnEndDrag(eventData);
        m_isDown = false;
    }

    protected virtual void OnClickTool()
    {
        m_OnToolClick.Invoke();
    }

	/// <summary>
	/// Requires a Graphic on the same GameObject; the raycastTarget flag controls whether the
	/// element receives pointer events.
	/// </summary>
	public virtual void SetTouchEnable(bool value)
	{
		GetComponent<Graphic>().raycastTarget = value;
	}
	
	public bool GetTouchEnable()
	{
		return GetComponent<Graphic>().raycastTarget;
	}
	

    /// <summary>
    /// Disabling also clears m_isDown, so later OnDrag calls are ignored until a new begin-drag.
    /// </summary>
    public virtual void SetDragEnable(bool value)
    {
        if (!value)
        {
            if (m_drag) m_drag.canDrag = false;
            m_isDown = false;
        }
        else if (m_drag)
        {
            m_drag.canDrag = true;
        }
    }

    /// <summary>
    /// While the tool is being dragged or is tweening, it reports hits as invalid, so the raycaster
    /// skips it and reaches whatever lies underneath.
    /// </summary>
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        return (!m_isDragTool);
    }
	
	/// <summary>
	/// One-shot: EVENT_TOOL_DONE is sent only once, until the toolFinished setter resets the flag.
	/// </summary>
	public virtual void finishTool()
	{
		if(!m_toolFinished)
		{
			m_toolFinished =true;
			Messenger.DispatchEvent<string>(EVENT_TOOL_DONE,toolName);
		}
	}


	/// <summary>
	/// Loads the "particles_tool" prefab from Resources and parents it under the root "/Canvas"
	/// object without keeping its world transform, then places it at pos. Both the prefab and that
	/// object must exist.
	/// </summary>
	protected void showToolParticles(Vector3 pos)
	{
		GameObject particle = MonoBehaviour.Instantiate(Resources.Load<GameObject>("particles_tool"));
		particle.transform.SetParent(GameObject.Find("/Canvas").transform,false);
		particle.transform.position = pos;
	}
}
