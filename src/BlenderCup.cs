using UnityEngine;
using DG.Tweening;

/// <summary>
/// Blender jug: ice and fruit are dropped into it, its lid opens, and it pours its juice out
/// through the spout (m_triggle). The juice picture is m_pathPre plus the 1-based flavour, e.g.
/// "juice_machine/blender/blender_slushy1.png".
/// </summary>
public class BlenderCup : MonoBehaviour
{
    public GameObject m_lid;
    public GameObject m_juice;
    public GameObject m_triggle;
    public string m_pathPre;

    private Vector3 m_lidPosition;
    private int m_flavorIndex = -1;

    void Awake()
    {
        // Cached as the closed spot; OpenLid lifts the lid 1.5 units above it and back.
        if (m_lid)
        {
            m_lidPosition = m_lid.transform.localPosition;
        }
    }

    public void UpdateFlavor(int index)
    {
        if (m_flavorIndex == index)
        {
            return;
        }
        m_flavorIndex = index;
        Debug.Log("================m_juice==========" + m_pathPre + (index + 1) + ".png");
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathPre + (index + 1) + ".png", m_juice));
    }

    public void OpenLid(bool open = true, bool animation = true)
    {
        if (!m_lid)
        {
            return;
        }
        Vector3 pos = open ? m_lidPosition + new Vector3(0, 1.5f, 0) : m_lidPosition;
        if (animation)
        {
            m_lid.transform.DOLocalMove(pos, 0.5f);
        }
        else
        {
            m_lid.transform.localPosition = pos;
        }
    }

    /// <summary>
    /// Tips the jug over rotateTime, lets the juice run out over during, then stands it up again.
    /// </summary>
    public void PourJuice(float during, float rotateTime)
    {
        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOLocalRotate(new Vector3(0, 0, 45), rotateTime));
        SpriteRenderer juice = m_juice ? m_juice.GetComponent<SpriteRenderer>() : null;
        if (juice && juice.sprite)
        {
            // The juice sinks by its own height, so it is gone when the pour ends.
            float height = juice.sprite.bounds.size.y * m_juice.transform.localScale.y;
            seq.Join(m_juice.transform.DOLocalMoveY(m_juice.transform.localPosition.y - height, during));
        }
        seq.Append(transform.DOLocalRotate(Vector3.zero, rotateTime));
    }
}
