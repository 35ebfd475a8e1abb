// Stand-in for the paint library's PaintCompleteChecker: it sits beside a RenderTexturePainter and
// repeats each stroke on a coverage mask of the painter's canvas. Progress is the share of the
// source picture's visible pixels (alpha above zero) that strokes have covered, 0 to 1.
using UnityEngine;

public class PaintCompleteChecker : MonoBehaviour
{
    public RenderTexturePainter painter;

    bool[] m_target;
    bool[] m_covered;
    int m_total;
    int m_count;
    int m_version = -1;
    bool m_inStroke;
    int m_lastFrame = -1;
    Vector2 m_lastPixel;

    public float Progress
    {
        get { return m_total > 0 ? (float)m_count / m_total : 0f; }
    }

    /// <summary>
    /// One point of a stroke, as the painter's Drawing; erase uncovers instead.
    /// </summary>
    public void Drawing(Vector3 screenPos, Camera camera = null, bool erase = false)
    {
        if (painter == null)
        {
            painter = GetComponent<RenderTexturePainter>();
        }
        if (painter == null)
        {
            return;
        }
        Vector2 pixel;
        if (!painter.ScreenToPixel(screenPos, camera, out pixel))
        {
            return;
        }
        if (m_version != painter.canvasVersion)
        {
            Rebuild();
        }
        System.Action<int> mark = (int i) =>
        {
            if (!m_target[i] || m_covered[i] == !erase)
            {
                return;
            }
            m_covered[i] = !erase;
            m_count += erase ? -1 : 1;
        };
        float radius = painter.strokeRadius;
        if (m_inStroke && Time.frameCount - m_lastFrame <= 1)
        {
            painter.StampLine(m_lastPixel, pixel, radius, mark);
        }
        else
        {
            painter.Stamp(pixel, radius, mark);
        }
        m_inStroke = true;
        m_lastFrame = Time.frameCount;
        m_lastPixel = pixel;
    }

    void Rebuild()
    {
        m_version = painter.canvasVersion;
        Color32[] source = painter.sourcePixels;
        m_target = new bool[source.Length];
        m_covered = new bool[source.Length];
        m_total = 0;
        m_count = 0;
        m_inStroke = false;
        for (int i = 0; i < source.Length; i++)
        {
            m_target[i] = source[i].a > 0;
            if (m_target[i])
            {
                m_total++;
            }
        }
    }
}
