/*
 * Sprite-based counterpart of the collision tool. Start tells a SpriteDrag on the same object to
 * send hover events to doOnToolHover and doOnToolHoverOut, and those methods filter the reported
 * colliders against the tracked colliders list. A fixed tool (isMove false) locks on the first
 * enabled tracked target and raises DragActionTriggerEvent, while a moving tool reports each
 * enabled target through m_onHoverCollisions. specialColliderOut gets separate hover and hover-out
 * notifications, and updateContainer rebuilds the tracked list from collidersContainer.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using DG.Tweening;

public class CollisionSpriteTool : MonoBehaviour
{
    /// <summary>
    /// Tracked targets. A hovered collider matches when it shares a GameObject with an entry here.
    /// </summary>
    public Collider2D[] colliders;
    public Transform collidersContainer;
    public bool isMove;
    /// <summary>
    /// Only counts as touched when its GameObject also appears in colliders.
    /// </summary>
    public Collider2D specialColliderOut;

    public delegate void VoidDelegate(Collider2D col);

    public VoidDelegate m_onHoverCollisions;
    public VoidDelegate m_onHoverOutCollisions;

    public delegate void DragActionTrigger(SpriteDrag go, CollisionSpriteTool tool);

    public DragActionTrigger DragActionTriggerEvent;


    /// <summary>
    /// Set when a tracked target is touched, so that the hover-out logic runs only once per hover.
    /// </summary>
    private bool isHovered = false;

    protected SpriteDrag m_spriteDrag;
    protected bool m_isToolLocked;


    /// <summary>
    /// 是否启用方法
    /// </summary>
    public delegate bool ToolEnableCheckHandler(CollisionSpriteTool tool);
    public event ToolEnableCheckHandler toolEnableCheckHandler;

    private bool m_toolFinished;

    public bool toolFinished
    {
        get
        {
            return m_toolFinished;
        }
        set
        {
            m_toolFinished = value;
        }
    }


    private void Start()
    {
        m_spriteDrag = GetComponent<SpriteDrag>();
        if (m_spriteDrag)
        {
            m_spriteDrag.DragValidCheckEvent += SpriteDragValidCheck;
            m_spriteDrag.OnBeginDragAction += OnSpriteDragToolBegin;
            m_spriteDrag.OnEndDragAction += OnSpriteDragToolEnd;
            m_spriteDrag.OnDragAction += OnSpriteDragTool;
            m_spriteDrag.OnTweenBackAction += OnSpriteDragToolTweenOver;
            // These strings match the names of doOnToolHover and doOnToolHoverOut below, so
            // renaming those methods means changing them too.
            m_spriteDrag.sendHoverEvent = true;
            m_spriteDrag.onHoverMethodName = "doOnToolHover";
            m_spriteDrag.onHoverOutMethodName = "doOnToolHoverOut";
        }

        updateContainer();
    }

    protected bool SpriteDragValidCheck()
    {
        return true;
    }

    /// <summary>
    /// With no container the list becomes an empty array, not null, so no hover can match.
    /// </summary>
    public void updateContainer()
    {
        if (collidersContainer != null)
        {
            colliders = collidersContainer.GetComponentsInChildren<Collider2D>();
        }
        else
        {
            colliders = new Collider2D[0];
        }
    }


    protected void doOnToolHover(Collider2D[] hoverObjs)
    {

        // A disabled tool ignores hovers entirely, including the specialColliderOut notifications.
        if (!IsToolEnable())
        {
            return;
        }

        Collider2D[] targetHoverObjs = filterColliders(hoverObjs);



        if (targetHoverObjs.Length > 0)
        {
            isHovered = true;
            OnToolHover(targetHoverObjs);
        }
        else
        {
            // No tracked target touched: hover-out fires only if a previous call had set
            // isHovered.
            doOnToolHoverOut();
        }

        // Checked separately from the main filter. Hover is reported only while specialColliderOut
        // is enabled, and hover-out is sent on every call where it is not touched, whatever
        // isHovered is.
        if (specialColliderOut != null)
        {
            Collider2D[] specialHoverObjs = filterSpecialColliders(hoverObjs);
            if (specialHoverObjs.Length > 0)
            {
                if (specialColliderOut.enabled)
                {
                    Debug.Log("========filterSpecialColliders =======1");
                    if (m_onHoverCollisions != null)
                    {
                        Debug.Log("========filterSpecialColliders =======2");
                        m_onHoverCollisions(specialColliderOut);
                    }
                }
            }
            else
            {
                if (m_onHoverOutCollisions != null)
                {
                    m_onHoverOutCollisions(specialColliderOut);
                }
            }
        }
    }

    protected virtual void OnToolHover(Collider2D[] hoverObjs)
    {
        bool isIn = false;
        foreach (Collider2D col in hoverObjs)
        {
            if (col.enabled)
            {
                // A fixed tool (isMove false) stops dragging on the first enabled target and fires
                // DragActionTriggerEvent once, for that target only.
                if (!isMove)
                {
                    isIn = true;
                    m_spriteDrag.canDrag = false;
                    m_spriteDrag.enabled = false;
                    if (DragActionTriggerEvent != null)
                    {
                        DragActionTriggerEvent(this.m_spriteDrag, this);
                    }
                    break;
                }
                else
                {
                    // A moving tool reports every enabled target, one callback each.
                    if (m_onHoverCollisions != null)
                    {
                        m_onHoverCollisions(col);
                    }
                }
            }
        }
    }

    protected void doOnToolHoverOut()
    {
        if (isHovered)
        {
            isHovered = false;
            OnToolHoverOut();
        }
    }

    protected virtual void OnToolHoverOut()
    {
        // Listeners receive null here rather than a collider, and only when the tracked list is
        // non-empty.
        if (colliders != null && colliders.Length > 0)
        {
            if (m_onHoverOutCollisions != null)
            {
                m_onHoverOutCollisions(null);
            }
        }
    }

    protected virtual void OnSpriteDragToolBegin(SpriteDrag drag)
    {

    }
    protected virtual void OnSpriteDragToolEnd(SpriteDrag drag)
    {

    }

    protected virtual void OnSpriteDragTool(SpriteDrag drag)
    {

    }

    protected virtual void OnSpriteDragToolTweenOver(SpriteDrag drag)
    {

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
        if (toolEnableCheckHandler != null)
        {
            return toolEnableCheckHandler(this);
        }
        else
        {
            return true;
        }
    }

    public void SetLocked()
    {
        m_isToolLocked = true;
        if (m_spriteDrag) m_spriteDrag.enabled = false;
    }

    public void SetUnlocked()
    {
        m_isToolLocked = false;
        if (m_spriteDrag) m_spriteDrag.enabled = true;
    }

    // 判断当前碰撞是否在collider内
    private bool inColliders(Collider2D _col, bool special = false)
    {
        // Matches by GameObject, so any collider on the same object as a tracked entry counts. In
        // special mode, the matching entry must also be specialColliderOut's GameObject.
        if (colliders != null)
        {
            foreach (Collider2D col in colliders)
            {
                if (col.gameObject == _col.gameObject)
                {
                    if (!special)
                    {
                        return true;
                    }
                    else
                    {
                        if (specialColliderOut != null && specialColliderOut.gameObject == col.gameObject)
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Keeps input order. An empty input, or no tracked colliders, gives an empty array.
    /// </summary>
    protected Collider2D[] filterColliders(Collider2D[] hoverObjs)
    {
        ArrayList _all = new ArrayList();
        foreach (Collider2D col in hoverObjs)
        {
            if (inColliders(col, false))
            {
                _all.Add(col);
            }
        }
        return (Collider2D[])_all.ToArray(typeof(Collider2D));
    }

    /// <summary>
    /// Non-empty only when a hovered collider matches specialColliderOut's GameObject among the
    /// tracked colliders.
    /// </summary>
    protected Collider2D[] filterSpecialColliders(Collider2D[] hoverObjs)
    {
        ArrayList _all = new ArrayList();
        foreach (Collider2D col in hoverObjs)
        {
            if (specialColliderOut != null && inColliders(col, true))
            {
                _all.Add(col);
            }
        }
        return (Collider2D[])_all.ToArray(typeof(Collider2D));
    }
}
