using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Horizontal page view. content holds the pages "Page1".."PageN" side by side, one view width
/// apart, and page 0 shows at content's starting position. A swipe drags content with the finger;
/// on release it snaps to the page in view, or to the next or previous page when the swipe went
/// further than a fifth of a page. horizontal = false locks swiping. Tools inside the pages forward
/// their drag events here (BaseTool), so the same gesture can page or drag the tool.
/// </summary>
public class PageView : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public RectTransform content;
    public bool horizontal = true;
    public bool vertical = false;
    /// <summary>
    /// Share of a page width a swipe must travel to turn the page.
    /// </summary>
    public float m_turnDistance = 0.2f;
    public float m_snapTime = 0.3f;

    private int m_currentPage = 0;
    private bool m_inited = false;
    private Vector3 m_originPos;
    private bool m_isDrag = false;
    private float m_dragStartX;

    private bool m_moving = false;
    private float m_moveFromX;
    private float m_moveToX;
    private float m_moveTime;

    /// <summary>
    /// 0-based index of the page in view; it changes when a swipe ends or GotoPage is called.
    /// </summary>
    public int currentPage
    {
        get { return m_currentPage; }
    }

    void Awake()
    {
        Init();
    }

    /// <summary>
    /// Remembers where content shows page 0. Runs on first use, since GotoPage may come before
    /// Awake on an object that was never active.
    /// </summary>
    void Init()
    {
        if (m_inited || content == null)
        {
            return;
        }
        m_inited = true;
        m_originPos = content.localPosition;
    }

    int PageCount()
    {
        int count = 0;
        while (content.Find("Page" + (count + 1)) != null)
        {
            count++;
        }
        return count;
    }

    float PageWidth()
    {
        return GetComponent<RectTransform>().rect.width;
    }

    float PageX(int page)
    {
        return m_originPos.x - page * PageWidth();
    }

    void SetContentX(float x)
    {
        Vector3 pos = content.localPosition;
        pos.x = x;
        content.localPosition = pos;
    }

    /// <summary>
    /// Moves to the page and makes it current at once. With smooth the content slides there in
    /// m_snapTime; on an inactive object it is placed straight away, as nothing updates it.
    /// </summary>
    public void GotoPage(int page, bool smooth)
    {
        Init();
        if (content == null)
        {
            return;
        }
        int count = PageCount();
        if (count > 0)
        {
            page = Mathf.Clamp(page, 0, count - 1);
        }
        Debug.Log("=====PageView GotoPage===" + page);
        m_currentPage = page;
        m_isDrag = false;
        m_moveFromX = content.localPosition.x;
        m_moveToX = PageX(page);
        m_moveTime = 0;
        if (smooth && gameObject.activeInHierarchy)
        {
            m_moving = true;
        }
        else
        {
            m_moving = false;
            SetContentX(m_moveToX);
        }
    }

    void Update()
    {
        if (!m_moving)
        {
            return;
        }
        m_moveTime += Time.deltaTime;
        float t = m_snapTime > 0 ? Mathf.Clamp01(m_moveTime / m_snapTime) : 1;
        // Out-quad: fast start, gentle landing.
        float eased = 1 - (1 - t) * (1 - t);
        SetContentX(Mathf.Lerp(m_moveFromX, m_moveToX, eased));
        if (t >= 1)
        {
            m_moving = false;
        }
    }

    void OnDisable()
    {
        // A slide cut short by deactivation lands on its page.
        if (m_moving)
        {
            m_moving = false;
            SetContentX(m_moveToX);
        }
        m_isDrag = false;
    }

    /// <summary>
    /// Screen-pixel distance along x to content's local units, through the camera.
    /// </summary>
    float ScreenToContentX(Vector2 from, Vector2 to, Camera cam)
    {
        Vector3 fromPos = content.parent.InverseTransformPoint(cam.ScreenToWorldPoint(new Vector3(from.x, from.y, 0)));
        Vector3 toPos = content.parent.InverseTransformPoint(cam.ScreenToWorldPoint(new Vector3(to.x, to.y, 0)));
        return toPos.x - fromPos.x;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        Init();
        if (!horizontal || content == null)
        {
            return;
        }
        m_isDrag = true;
        m_moving = false;
        m_dragStartX = content.localPosition.x;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!m_isDrag)
        {
            return;
        }
        // Locked in the middle of a swipe: back to the current page.
        if (!horizontal)
        {
            GotoPage(m_currentPage, true);
            return;
        }
        SetContentX(m_dragStartX + ScreenToContentX(eventData.pressPosition, eventData.position, eventData.pressEventCamera));
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!m_isDrag)
        {
            return;
        }
        m_isDrag = false;
        int page = m_currentPage;
        float width = PageWidth();
        if (horizontal && width > 0)
        {
            float offset = content.localPosition.x - PageX(m_currentPage);
            // Content moving left shows the next page.
            if (offset < -width * m_turnDistance)
            {
                page++;
            }
            else if (offset > width * m_turnDistance)
            {
                page--;
            }
        }
        GotoPage(page, true);
    }
}
