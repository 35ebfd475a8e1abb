/*
 * BaseTool subclass that reacts when the dragged UI tool overlaps any collider in a tracked set.
 * Start has the UGUIDrag send hover events to doOnToolHover and doOnToolHoverOut, which match
 * hovered colliders against the colliders array by GameObject. Listeners receive this tool's
 * GameObject on hover and on hover-out, and subclasses override OnToolHover to act on the matched
 * targets. Drag begin and end also start or stop an optional particle system and raise onToolStart
 * and onToolEnd.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class CollisionTriggerTool : BaseTool
{
    [SpaceAttribute]
    [HeaderAttribute("Collision Trigger Tool")]
    public Collider2D[] colliders;
    public Transform collidersContainer;
    /// <summary>
    /// When set, the collider list is rebuilt at every drag begin, so children added to or removed
    /// from the container are picked up.
    /// </summary>
    public bool UpdateColsStartDrag;
    public ToolTips toolTipsPrefab;
    public bool IsShowToolTips = true;
    public ParticleSystem dragingParticle;

    public VoidDelegate m_onHoverCollisions;
    public VoidDelegate m_onHoverOutCollisions;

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


    protected override void Start()
    {
        base.Start();
        if (m_drag)
        {
            m_drag.sendHoverEvent = true;
            m_drag.onHoverMethodName = "doOnToolHover";
            m_drag.onHoverOutMethodName = "doOnToolHoverOut";
        }

        updateContainer();
    }

    /// <summary>
    /// Nested delegate that takes a GameObject; it is distinct from
    /// CollisionSpriteTool.VoidDelegate, which takes a Collider2D.
    /// </summary>
    public delegate void VoidDelegate(GameObject obj);


    protected void doOnToolHover(Collider2D[] hoverObjs)
    {

        if (!IsToolEnable())
        {
            return;
        }

        Collider2D[] targetHoverObjs = filterColliders(hoverObjs);
        if (targetHoverObjs.Length > 0)
        {
            OnToolHover(targetHoverObjs);
            isHovered = true;
        }
        else
        {
            // Nothing tracked is touched, so a previous hover ends.
            doOnToolHoverOut();
        }
    }

    protected virtual void OnToolHover(Collider2D[] hoverObjs)
    {
        if (colliders != null && colliders.Length > 0)
        {
            if (m_onHoverCollisions != null)
            {
                m_onHoverCollisions(gameObject);
            }
        }
    }


    private bool isHovered = false;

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
        if (m_onHoverOutCollisions != null)
        {
            m_onHoverOutCollisions(gameObject);
        }
    }




    protected override void OnDragToolBegin(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
        if (UpdateColsStartDrag)
        {
            updateContainer();
        }
        if (IsToolEnable())
        {
        }
        if (dragingParticle)
        {
            dragingParticle.Play();
        }
        // onToolStart fires on every drag begin, whatever IsToolEnable returns.
        m_OnToolStart.Invoke();
    }

    protected override void OnDragToolEnd(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        
        base.OnDragToolEnd(drag, eventData);
        if (dragingParticle)
        {
            dragingParticle.Stop();
        }
        m_OnToolEnd.Invoke();
    }


    public override void ResetStatus()
    {
    }

    public override void InitStatus()
    {
    }


    protected Collider2D[] filterColliders(Collider2D[] hoverObjs)
    {
        ArrayList _all = new ArrayList();
        foreach (Collider2D col in hoverObjs)
        {
            if (inColliders(col))
            {
                _all.Add(col);
            }
        }
        return (Collider2D[])_all.ToArray(typeof(Collider2D));
    }
        
    // 判断当前碰撞是否在collider内
    private bool inColliders(Collider2D _col)
    {
        if (colliders != null)
        {
            foreach (Collider2D col in colliders)
            {
                if (col.gameObject == _col.gameObject)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Builds a new array without every entry that shares the argument's GameObject; both collider
    /// and the current colliders array must be non-null.
    /// </summary>
    public void removeCollider(Collider2D collider)
    {
        ArrayList _cols = new ArrayList();
        foreach (Collider2D col in colliders)
        {
            if (col.gameObject != collider.gameObject)
            {
                _cols.Add(col);
            }
        }

        colliders = ((Collider2D[])_cols.ToArray(typeof(Collider2D)));

    }


    public void showIndicators()
    {
        foreach (Collider2D collider in colliders)
        {
        }
    }



    public void showIndicator(Collider2D col)
    {

    }

    public void removeIndicators()
    {
    }

    public void removeIndicator(string indicatorName)
    {
    }
}
