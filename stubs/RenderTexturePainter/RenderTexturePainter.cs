// Stand-in for the paint library's RenderTexturePainter: a painter that shows its canvas on the
// object's SpriteRenderer (pivot centre, 100 pixels per unit) and paints or erases that canvas with
// a round brush at screen points. The canvas is a Texture2D pixel buffer the size of the source
// texture, so what a camera renders of it (and so ScreenCaptureRect's counts) follows the painting.
// Draw mode starts empty and paints the source in (the scribble reveal); Erase mode starts as the
// source and punches transparent holes (eating).
using UnityEngine;

public class RenderTexturePainter : MonoBehaviour
{
    public enum PaintMode
    {
        Draw,
        Erase
    }

    public PaintMode paintMode = PaintMode.Erase;
    /// <summary>
    /// The picture painted in (Draw) or shown and erased (Erase).
    /// </summary>
    public Texture2D sourceTexture;
    /// <summary>
    /// Brush radius in canvas pixels before scaling.
    /// </summary>
    public float brushSize = 50f;
    [SerializeField]
    float m_brushScale = 1f;
    /// <summary>
    /// Camera for screen points; the main camera when not set.
    /// </summary>
    public Camera paintCamera;

    Texture2D m_canvas;
    Color32[] m_pixels;
    Color32[] m_source;
    Texture2D m_canvasSource;
    bool m_inStroke;
    int m_lastFrame = -1;
    Vector2 m_lastPixel;
    // Raised whenever the canvas is rebuilt, so a PaintCompleteChecker can start over.
    internal int canvasVersion;

    public float brushScale
    {
        get { return m_brushScale; }
        set { m_brushScale = value; }
    }

    internal int canvasWidth { get { return m_canvas != null ? m_canvas.width : 0; } }
    internal int canvasHeight { get { return m_canvas != null ? m_canvas.height : 0; } }
    internal Color32[] sourcePixels { get { return m_source; } }

    void Start()
    {
        if (m_canvas == null && sourceTexture != null)
        {
            ResetCanvas();
        }
    }

    public void SetSourceTexture(Texture2D tex)
    {
        sourceTexture = tex;
        ResetCanvas();
    }

    /// <summary>
    /// Back to the start state: empty in Draw mode, the whole source in Erase mode.
    /// </summary>
    public void ResetCanvas()
    {
        m_inStroke = false;
        if (sourceTexture == null)
        {
            return;
        }
        int w = sourceTexture.width;
        int h = sourceTexture.height;
        if (m_canvas == null || m_canvasSource != sourceTexture || m_canvas.width != w || m_canvas.height != h)
        {
            m_canvas = new Texture2D(w, h, TextureFormat.ARGB32, false);
            m_canvas.name = name + "_canvas";
            m_canvasSource = sourceTexture;
            SpriteRenderer render = GetComponent<SpriteRenderer>();
            if (render == null)
            {
                render = gameObject.AddComponent<SpriteRenderer>();
            }
            render.sprite = Sprite.Create(m_canvas, new Rect(0, 0, w, h), Vector2.one * 0.5f, 100f);
        }
        m_source = sourceTexture.GetPixels32();
        if (paintMode == PaintMode.Erase)
        {
            m_pixels = (Color32[])m_source.Clone();
        }
        else
        {
            m_pixels = new Color32[w * h];
        }
        Upload();
        canvasVersion++;
    }

    /// <summary>
    /// One point of a stroke; points on consecutive frames are joined, until EndDraw.
    /// </summary>
    public void Drawing(Vector3 screenPos, Camera camera = null)
    {
        Vector2 pixel;
        if (!ScreenToPixel(screenPos, camera, out pixel))
        {
            return;
        }
        float radius = brushSize * m_brushScale;
        bool joined = m_inStroke && Time.frameCount - m_lastFrame <= 1;
        if (joined)
        {
            StampLine(m_lastPixel, pixel, radius, Paint);
        }
        else
        {
            Stamp(pixel, radius, Paint);
        }
        m_inStroke = true;
        m_lastFrame = Time.frameCount;
        m_lastPixel = pixel;
        Upload();
    }

    /// <summary>
    /// A single dab at the point, with the brush radius times scale. The pen texture and material
    /// options of the library are not kept: the brush is always round.
    /// </summary>
    public void ClickDraw(Vector3 screenPos, Camera camera = null, Texture2D pen = null, float scale = 1f, Material penMaterial = null, RenderTexture target = null)
    {
        Vector2 pixel;
        if (!ScreenToPixel(screenPos, camera, out pixel))
        {
            return;
        }
        Stamp(pixel, brushSize * scale, Paint);
        Upload();
    }

    public void EndDraw()
    {
        m_inStroke = false;
    }

    /// <summary>
    /// Shows the finished picture: the whole source in Draw mode, nothing left in Erase mode.
    /// </summary>
    public void ShowScribbleComplete()
    {
        if (m_pixels == null)
        {
            return;
        }
        for (int i = 0; i < m_pixels.Length; i++)
        {
            Paint(i);
        }
        Upload();
    }

    void Paint(int index)
    {
        if (paintMode == PaintMode.Erase)
        {
            m_pixels[index].a = 0;
        }
        else
        {
            m_pixels[index] = m_source[index];
        }
    }

    void Upload()
    {
        if (m_canvas == null)
        {
            return;
        }
        m_canvas.SetPixels32(m_pixels);
        m_canvas.Apply();
    }

    /// <summary>
    /// Screen point to canvas pixel through the camera and this transform; false with no canvas.
    /// </summary>
    internal bool ScreenToPixel(Vector3 screenPos, Camera camera, out Vector2 pixel)
    {
        pixel = Vector2.zero;
        if (m_canvas == null)
        {
            return false;
        }
        if (camera == null)
        {
            camera = paintCamera != null ? paintCamera : Camera.main;
        }
        Vector3 world = camera != null ? camera.ScreenToWorldPoint(screenPos) : screenPos;
        Vector3 local = transform.InverseTransformPoint(world);
        pixel = new Vector2(local.x * 100f + m_canvas.width * 0.5f, local.y * 100f + m_canvas.height * 0.5f);
        return true;
    }

    internal float strokeRadius { get { return brushSize * m_brushScale; } }

    /// <summary>
    /// Calls paint for every canvas pixel whose centre lies inside the circle.
    /// </summary>
    internal void Stamp(Vector2 center, float radius, System.Action<int> paint)
    {
        int w = m_canvas.width;
        int h = m_canvas.height;
        int x0 = Mathf.Max(0, Mathf.FloorToInt(center.x - radius));
        int x1 = Mathf.Min(w - 1, Mathf.CeilToInt(center.x + radius));
        int y0 = Mathf.Max(0, Mathf.FloorToInt(center.y - radius));
        int y1 = Mathf.Min(h - 1, Mathf.CeilToInt(center.y + radius));
        float r2 = radius * radius;
        for (int y = y0; y <= y1; y++)
        {
            float dy = y + 0.5f - center.y;
            for (int x = x0; x <= x1; x++)
            {
                float dx = x + 0.5f - center.x;
                if (dx * dx + dy * dy <= r2)
                {
                    paint(y * w + x);
                }
            }
        }
    }

    /// <summary>
    /// Dabs along the segment every half radius, both ends included.
    /// </summary>
    internal void StampLine(Vector2 from, Vector2 to, float radius, System.Action<int> paint)
    {
        float length = Vector2.Distance(from, to);
        float step = Mathf.Max(1f, radius * 0.5f);
        int count = Mathf.CeilToInt(length / step);
        for (int i = 0; i <= count; i++)
        {
            float t = count == 0 ? 1f : (float)i / count;
            Stamp(Vector2.Lerp(from, to, t), radius, paint);
        }
    }
}
