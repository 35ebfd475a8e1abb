using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Looping cover-flow of the LoopScrollFlowItem children. Each item carries a value v; its
/// fractional part is its place on the loop, 0.5 being the centre. The place maps to x (one
/// m_width across the loop), alpha and scale, largest and opaque at the centre. A drag moves every
/// item by the drag distance over m_width; on release the nearest item slides to the centre.
/// </summary>
public class LoopScrollFlow : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public float m_width = 800;
    public float m_minScale = 0.5f;
    public float m_minApa = 0.3f;
    public float m_snapSpeed = 10;

    private List<LoopScrollFlowItem> m_items = new List<LoopScrollFlowItem>();
    private bool m_snapping = false;
    private float m_snapLeft;

    void Start()
    {
        m_items.Clear();
        m_items.AddRange(GetComponentsInChildren<LoopScrollFlowItem>());
        // Item 0 starts at the centre and the others follow evenly round the loop.
        for (int i = 0; i < m_items.Count; i++)
        {
            m_items[i].Init(this);
            m_items[i].v = 0.5f;
            m_items[i].Drag((float)i / m_items.Count);
        }
        SortItems();
    }

    float Place(float v)
    {
        return v - Mathf.Floor(v);
    }

    /// <summary>
    /// 0 at the centre, 1 at either end of the loop.
    /// </summary>
    float Distance(float v)
    {
        return Mathf.Abs(Place(v) - 0.5f) * 2;
    }

    public float GetPosition(float v)
    {
        return (Place(v) - 0.5f) * m_width;
    }

    public float GetApa(float v)
    {
        return Mathf.Lerp(1, m_minApa, Distance(v));
    }

    public float GetScale(float v)
    {
        return Mathf.Lerp(1, m_minScale, Distance(v));
    }

    void DragAll(float value)
    {
        for (int i = 0; i < m_items.Count; i++)
        {
            m_items[i].Drag(value);
        }
        SortItems();
    }

    /// <summary>
    /// Larger items are drawn over smaller ones.
    /// </summary>
    void SortItems()
    {
        List<LoopScrollFlowItem> sorted = new List<LoopScrollFlowItem>(m_items);
        sorted.Sort((a, b) => a.sv.CompareTo(b.sv));
        for (int i = 0; i < sorted.Count; i++)
        {
            sorted[i].transform.SetSiblingIndex(i);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        m_snapping = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (m_width > 0)
        {
            DragAll(eventData.delta.x / m_width);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (m_items.Count == 0)
        {
            return;
        }
        float best = 0;
        for (int i = 0; i < m_items.Count; i++)
        {
            float left = 0.5f - Place(m_items[i].v);
            if (i == 0 || Mathf.Abs(left) < Mathf.Abs(best))
            {
                best = left;
            }
        }
        m_snapLeft = best;
        m_snapping = true;
    }

    void Update()
    {
        if (!m_snapping)
        {
            return;
        }
        float step = m_snapLeft * Mathf.Min(1, Time.deltaTime * m_snapSpeed);
        if (Mathf.Abs(m_snapLeft - step) < 0.001f)
        {
            step = m_snapLeft;
            m_snapping = false;
        }
        m_snapLeft -= step;
        DragAll(step);
    }
}
