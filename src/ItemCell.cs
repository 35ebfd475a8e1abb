using UnityEngine;

/// <summary>
/// One cell of a scroll list: a background image (m_Bg), the icon button (m_Btn) and a highlight
/// (m_Bg_h) shown while the cell is the selected one.
/// </summary>
public class ItemCell : MonoBehaviour
{
    public GameObject m_Bg;
    public GameObject m_Btn;
    public GameObject m_Bg_h;

    public void SetItemHighlight(bool highlight)
    {
        if (m_Bg_h)
        {
            m_Bg_h.SetActive(highlight);
        }
    }
}
