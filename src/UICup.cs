using UnityEngine;
using DG.Tweening;

/// <summary>
/// Shows one cup as separately loaded sprites (back body, front body, lid back, lid front) so other
/// art can sit between the front and back layers.
/// </summary>
public class UICup : MonoBehaviour
{
    public GameObject m_body;//杯子主体
    public GameObject m_bodyFront;//前杯子主体
    public string m_cupPath;//杯子主体资源目录
    public string m_cupFrontSuf;//杯子前面后缀
    public string m_cupBackSuf;//杯子后面后缀

    public GameObject m_lidBack;//杯盖后面
    public GameObject m_lidFront;//杯盖前面

    public string m_lidPath;//杯盖资源目录
    public string m_lidFrontSuf;//杯盖前面后缀
    public string m_lidBackSuf;//杯盖后面后缀
    
    public event System.Action<GameObject> onCupClick;

    public int m_cupIndex=-1;//杯子类型
	// Use this for initialization
	void Start ()
    {
        if (m_cupIndex >= 0)
        {
            UpdateCup();
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    /// <summary>
    /// Negative indices and the index already shown are ignored, so repeated calls never restart
    /// the sprite loads.
    /// </summary>
    public void UpdateCup(int index)
    {
        if (index<0)
        {
            return;
        }
        if (m_cupIndex==index)
        {
            return;
        }
        m_cupIndex = index;
        // The shown body art is released, so the back body and lids load again for the new cup.
        if (m_body)
        {
            SpriteLoader.RemoveTextureSafely(m_body);
        }
        // Art files are numbered from 1, so index 0 loads "<m_cupPath>1<suffix>.png".
        UpdateCup();
    }

    private void UpdateCup()
    {
        // The back body and both lids load only while the body sprite is still empty (the lids
        // also when there is no body), so an already-filled cup keeps its art; the front body
        // always reloads.
        if (m_body&&m_body.GetComponent<SpriteRenderer>().sprite==null)
        {
            StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_cupPath + (m_cupIndex + 1) + m_cupBackSuf + ".png", m_body, () =>
            {
                // The collider is resized only after the sprite arrives, since the renderer size
                // is unknown before then.
                if (m_body.GetComponent<BoxCollider2D>() != null)
                {
                    Debug.Log("=================m_body.GetComponent<SpriteRenderer>().size ====="+ m_body.GetComponent<SpriteRenderer>().size);
                    m_body.GetComponent<BoxCollider2D>().size = m_body.GetComponent<SpriteRenderer>().size;
                }
            }));

        }
        if (m_bodyFront)
        {
            StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_cupPath + (m_cupIndex + 1) + m_cupFrontSuf + ".png", m_bodyFront, null));

            Debug.Log("=================m_bodyFront =====" + m_cupPath + (m_cupIndex + 1) + m_cupFrontSuf + ".png");
        }
        // The lid images are built from m_cupPath, not m_lidPath.
        if (m_lidBack && (!m_body || m_body.GetComponent<SpriteRenderer>().sprite == null))
        {
            StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_cupPath + (m_cupIndex + 1) + m_lidBackSuf + ".png", m_lidBack, null));

        }
        if (m_lidFront && (!m_body || m_body.GetComponent<SpriteRenderer>().sprite == null))
        {
            StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_cupPath + (m_cupIndex + 1) + m_lidFrontSuf + ".png", m_lidFront, null));

        }
    }

    public void OnCupClick()
    {

        // Requires a BaseObject on the same object; its tag is the cup number that gets logged.
        int num = gameObject.GetComponent<BaseObject>().tag;
        Debug.Log("=================on cup click =====" + num);
        if (onCupClick != null)
        {
            onCupClick(gameObject);
        }
        
    }

    /// <summary>
    /// Passing false hides both lid halves; a missing half is skipped.
    /// </summary>
    public void CoverLid(bool cover=true)
    {
        if (m_lidBack)
        {
            m_lidBack.SetActive(cover);
        }
        if (m_lidFront)
        {
            m_lidFront.SetActive(cover);
        }
    }
}
