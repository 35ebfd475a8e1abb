using UnityEngine;
using DG.Tweening;

/// <summary>
/// Drags a world sprite with the pointer. The press must land on the sprite's collider; the sprite
/// then keeps its offset to the pointer until release, and by default tweens back to where the drag
/// started. While dragging with sendHoverEvent set, every frame it sends onHoverMethodName with the
/// colliders under the trigger to its own GameObject, and onHoverOutMethodName once they are gone.
/// </summary>
public class SpriteDrag : MonoBehaviour
{
    public enum TriggerType
    {
        Point,      // colliders at the child "Triggle", or at the sprite's position without one
        Range,      // colliders overlapping the sprite's own collider bounds
    }

    public delegate void SpriteDragDelegate(SpriteDrag drag);
    public delegate bool DragValidCheckDelegate();

    public event SpriteDragDelegate OnBeginDragAction;
    public event SpriteDragDelegate OnDragAction;
    public event SpriteDragDelegate OnEndDragAction;
    public event SpriteDragDelegate OnTweenBackAction;
    /// <summary>
    /// Asked when a press lands; false leaves the sprite where it is.
    /// </summary>
    public event DragValidCheckDelegate DragValidCheckEvent;

    /// <summary>
    /// Setting this false stops a running drag at once, without an end event or a return. It is
    /// set true again when a return tween ends.
    /// </summary>
    public bool canDrag = true;
    public bool sendHoverEvent = false;
    public string onHoverMethodName = string.Empty;
    public string onHoverOutMethodName = string.Empty;
    public TriggerType triggerType = TriggerType.Point;
    public float backDuring = 0.3f;

    private bool m_isDragging;
    private bool m_isHovering;
    private Vector3 m_offset;
    private Vector3 m_startPos;
    private bool m_hasStartPos;
    private bool m_isBacking;

    void OnMouseDown()
    {
        if (!enabled || !canDrag || m_isDragging)
        {
            return;
        }
        if (DragValidCheckEvent != null && !DragValidCheckEvent())
        {
            return;
        }
        // Caught while sliding back: the slide stops and the place it was heading to stays the
        // place to return to.
        if (m_isBacking)
        {
            DOTween.Kill(this);
            m_isBacking = false;
        }
        else
        {
            m_startPos = transform.position;
            m_hasStartPos = true;
        }
        m_offset = transform.position - GetPointerWorldPos();
        m_isDragging = true;
        m_isHovering = false;
        if (OnBeginDragAction != null)
        {
            OnBeginDragAction(this);
        }
    }

    void OnDisable()
    {
        // Disabled mid-drag (a fixed tool landing on its target): the drag is dropped silently.
        m_isDragging = false;
        m_isHovering = false;
    }

    void Update()
    {
        if (!m_isDragging)
        {
            return;
        }
        if (!canDrag)
        {
            m_isDragging = false;
            m_isHovering = false;
            return;
        }
        if (!Input.GetMouseButton(0))
        {
            EndDrag();
            if (enabled && canDrag && !m_isBacking)
            {
                BackPosition();
            }
            return;
        }

        Vector3 pos = GetPointerWorldPos() + m_offset;
        if (pos != transform.position)
        {
            transform.position = pos;
            if (OnDragAction != null)
            {
                OnDragAction(this);
            }
        }
        if (m_isDragging && canDrag && sendHoverEvent)
        {
            SendHover();
        }
    }

    /// <summary>
    /// Slides the sprite back to where its last drag started over backDuring, then raises
    /// OnTweenBackAction. Works while disabled, ends a running drag (with its end event), and leaves
    /// the sprite draggable again, as UGUIDrag's return does.
    /// </summary>
    public void BackPosition()
    {
        if (m_isDragging)
        {
            EndDrag();
        }
        if (m_isBacking)
        {
            DOTween.Kill(this);
        }
        Vector3 target = m_hasStartPos ? m_startPos : transform.position;
        // The tween is tagged with this component so a new drag or return can kill it.
        m_isBacking = true;
        transform.DOMove(target, backDuring).SetId(this).OnComplete(() =>
        {
            m_isBacking = false;
            enabled = true;
            canDrag = true;
            if (OnTweenBackAction != null)
            {
                OnTweenBackAction(this);
            }
        });
    }

    /// <summary>
    /// Handlers of OnEndDragAction still see the last hover state; hover-out follows them.
    /// </summary>
    private void EndDrag()
    {
        m_isDragging = false;
        bool wasHovering = m_isHovering;
        m_isHovering = false;
        if (OnEndDragAction != null)
        {
            OnEndDragAction(this);
        }
        if (wasHovering && sendHoverEvent && !string.IsNullOrEmpty(onHoverOutMethodName))
        {
            gameObject.SendMessage(onHoverOutMethodName, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void SendHover()
    {
        Collider2D[] hits = GetHoverColliders();
        if (hits.Length > 0)
        {
            m_isHovering = true;
            if (!string.IsNullOrEmpty(onHoverMethodName))
            {
                gameObject.SendMessage(onHoverMethodName, hits, SendMessageOptions.DontRequireReceiver);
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
    /// Colliders under the trigger, leaving out the sprite's own.
    /// </summary>
    private Collider2D[] GetHoverColliders()
    {
        Collider2D[] all = null;
        Collider2D own = GetComponent<Collider2D>();
        if (triggerType == TriggerType.Range && own != null)
        {
            Bounds bounds = own.bounds;
            all = Physics2D.OverlapAreaAll(bounds.min, bounds.max);
        }
        else
        {
            Transform triggle = transform.Find("Triggle");
            Vector3 point = triggle != null ? triggle.position : transform.position;
            all = Physics2D.OverlapPointAll(point);
        }

        System.Collections.Generic.List<Collider2D> hits = new System.Collections.Generic.List<Collider2D>();
        foreach (Collider2D col in all)
        {
            if (!col.transform.IsChildOf(transform))
            {
                hits.Add(col);
            }
        }
        return hits.ToArray();
    }

    private Vector3 GetPointerWorldPos()
    {
        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        pos.z = transform.position.z;
        return pos;
    }
}
