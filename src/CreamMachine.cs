/*
 * Controls a cream dispenser sprite. UpdateFlavor skins the body and handles, SetMachineEnable
 * switches between a touchable handle and a new button, and the touch handlers pass the machine's
 * GameObject to subscribed delegates. DoStartAddCream shows the pressed handle and plays a
 * self-clearing stream tween, and StopAddCream restores the raised handle.
 */
using UnityEngine;
using DG.Tweening;

public class CreamMachine : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public GameObject m_handleButton;
    public GameObject m_handleDown;
    public GameObject m_newButton;
    public GameObject m_Body;

    public GameObject m_particle;
    public GameObject m_stream;
    public string m_pathPre;
    public string m_particlePathPre = "cream";
    public string m_streamPathPre;

    public VoidDelegate OnJuiceHandleDown;
    public VoidDelegate OnJuiceHandleUp;
    public VoidDelegate OnJuiceNewClick;

    private bool m_machineEnable = true;
    /// <summary>
    /// -1 means no flavor is loaded, so the first UpdateFlavor with any index from 0 loads
    /// textures. The setter only stores the value, so a later UpdateFlavor with that same index
    /// returns without loading.
    /// </summary>
    private int m_flavorIndex = -1;
    public int flavorIndex
    {
        set { m_flavorIndex = value; }
        get { return m_flavorIndex; }
    }
    public float m_streamMoveDelt =0f;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void UpdateFlavor(int index)
    {
        if (m_flavorIndex == index)
        {
            return;
        }

        m_flavorIndex = index;
        // Files are numbered from 1: index 0 loads 1.png for the body and 1_0.png for both handle
        // states.
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathPre + ((index + 1) + ".png"), m_Body));
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathPre + ((index + 1) + "_0.png"), m_handleDown));
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathPre + ((index + 1) + "_0.png"), m_handleButton));
    }

    public void SetMachineEnable(bool enable = true)
    {
        m_machineEnable = enable;
        // Enabled hides the new button and this object's own sprite and lets the handle take
        // touches; disabled does the reverse. Both need a SpriteRenderer here and a SpriteTouch on
        // the handle.
        if (m_machineEnable)
        {
            m_newButton.SetActive(false);
            gameObject.GetComponent<SpriteRenderer>().enabled = false;

            m_handleButton.GetComponent<SpriteTouch>().enabled = true;
        }
        else
        {
            m_newButton.SetActive(true);
            gameObject.GetComponent<SpriteRenderer>().enabled = true;
            m_handleButton.GetComponent<SpriteTouch>().enabled = false;
        }
    }

    public void SetHandleEnable(bool enable = true)
    {
        m_handleButton.GetComponent<SpriteTouch>().enabled = enable;
    }

    public void OnHandleDown()
    {
        Debug.Log("=========OnHandleDown======");
        if (OnJuiceHandleDown != null)
        {
            OnJuiceHandleDown(this.gameObject);
        }
    }

    public void OnNewButtonClick()
    {
        Debug.Log("=========OnNewButtonClick======");
        if (OnJuiceNewClick != null)
        {
            OnJuiceNewClick(this.gameObject);
        }
    }

    public void DoStartAddCream()
    {
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_pouring_sauce);
        m_handleDown.SetActive(true);
        m_handleButton.SetActive(false);
        // Kept so the callback can return the stream to its start for the next pour.
        Vector3 originPos = m_stream.transform.localPosition;
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_streamPathPre + ("stream" + (m_flavorIndex + 1) + ".png"), m_stream));
        var seqStream = DOTween.Sequence();
        seqStream.AppendInterval(0.2f);
        // After a 0.2 s wait the stream drops 2 minus m_streamMoveDelt over 1 minus a tenth of it
        // in seconds. With 0.5 it drops 1.5 over 0.95 s.
        seqStream.Append(m_stream.transform.DOLocalMoveY(originPos.y - 2 + m_streamMoveDelt, 1-m_streamMoveDelt*0.1f));
        //on seq comp
        seqStream.AppendInterval(0.3f);
        // After a further 0.3 s the sprite is cleared and the position restored; StopAddCream does
        // not touch this sequence.
        seqStream.AppendCallback(() => {
            m_stream.GetComponent<SpriteRenderer>().sprite = null;
            m_stream.transform.localPosition = originPos;
        }
        );
    }

    public void StopAddCream()
    {
        m_handleButton.SetActive(true);
        m_handleDown.SetActive(false);
    }
}
