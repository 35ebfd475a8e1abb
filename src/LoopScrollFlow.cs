using UnityEngine;

/// <summary>
/// Looping cover-flow of the LoopScrollFlowItem children. Each item carries a value v; its
/// fractional part is its place on the loop, 0.5 being the centre. The place maps to x (one
/// m_width across the loop), alpha and scale, largest and opaque at the centre.
/// </summary>
public class LoopScrollFlow : MonoBehaviour
{
    public float m_width = 800;
    public float m_minScale = 0.5f;
    public float m_minApa = 0.3f;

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
}
