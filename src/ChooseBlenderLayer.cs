using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Blender picker shown by AddBlenderLayer. Tapping one of m_blenders hands it to onBlenderClick;
/// its BaseObject tag is the blender index. The picker hides itself after the pick.
/// </summary>
public class ChooseBlenderLayer : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onBlenderClick;
    public GameObject[] m_blenders;

    private bool m_clickEnable = true;

    void Start()
    {
        for (int i = 0; i < m_blenders.Length; i++)
        {
            GameObject blender = m_blenders[i];
            EventTriggerListener.Get(blender).OnClick += OnBlenderClick;
        }
    }

    void OnEnable()
    {
        m_clickEnable = true;
    }

    void OnBlenderClick(GameObject go, PointerEventData eventData)
    {
        // One pick per showing.
        if (!m_clickEnable)
        {
            return;
        }
        m_clickEnable = false;
        Debug.Log("====choose blender====" + go.GetComponent<BaseObject>().tag);
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.GreateChoice(), 0.3f);
        if (onBlenderClick != null)
        {
            onBlenderClick(go);
        }
        gameObject.SetActive(false);
    }
}
