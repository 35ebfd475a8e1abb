/*
 * Lets the player pick a cone from a row of clickable objects. Each new click lifts the chosen
 * cone, lowers the previous one, moves the confirm marker onto it and stores its tag as the cup
 * index in GameDatas. Game UI clicks reach this layer only between OnStart and OnEnd, which add
 * and remove the handler, and the Next button advances the layer.
 */
using UnityEngine;
using DG.Tweening;

public class ChooseConeLayer : BaseLayer
{
    public GameObject m_ok;

    private GameObject m_curCone;
    /// <summary>
    /// Set through clickEnable; while it is false, OnConeClick ignores every click.
    /// </summary>
    private bool m_clickEnable = true;

    public bool clickEnable
    {
        set
        {
            this.m_clickEnable = value;
        }
    }

    protected override void Start()
    {
        base.Start();
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_begin_icecreams1, 0.3f);
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_begin_icecreams2, 2.5f);
    }

    private void Update()
    {
    }

    protected override void OnStart()
    {
        m_gameUI.GetComponent<GameUIManager>().onClick += OnGameUIClick;
    }

    protected override void OnEnd()
    {
        m_gameUI.GetComponent<GameUIManager>().onClick -= OnGameUIClick;
    }

    private void OnGameUIClick(GameObject go)
    {
        if (go.name == "Btn_Next")
        {
            OnNextStep();
        }
    }

    public void OnConeClick(GameObject go)
    {
        if (!m_clickEnable) return;
        // Clicking the cone that is already chosen does nothing, so it is not lifted a second
        // time.
        if (m_curCone == go) return;

        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_slushy_cup);
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.GreateChoice(), 0.3f);
        RewardManager rewardManager = this.gameObject.GetComponent<RewardManager>();
        if (rewardManager != null)
        {
            // When the reward manager's request returns true for this object and its tag, the
            // click ends here and the current choice stays as it was.
            if (rewardManager.Requeset(go.gameObject, go.GetComponent<BaseObject>().tag))
            {
                return;
            }
        }

        // The Next button is shown only on the first choice; later choices drop the previous cone
        // back by the same 0.5 it was lifted. A move still running is finished first, so each
        // move starts from a resting height.
        if (m_curCone == null)
        {
            m_gameUI.ShowButton("Btn_Next", true);
        }
        else
        {
            m_curCone.transform.DOKill(true);
            m_curCone.transform.DOLocalMoveY(m_curCone.transform.localPosition.y - 0.5f, 0.5f);
        }

        go.transform.DOKill(true);
        go.transform.DOLocalMoveY(go.transform.localPosition.y + 0.5f, 0.5f);

        m_ok.SetActive(true);
        m_ok.GetComponent<ScaleEffect>().show();
        // The marker is moved to the chosen cone's world position on each new choice.
        m_ok.transform.position = go.transform.position;

        int index = go.GetComponent<BaseObject>().tag;
        Debug.Log("====choose====" + index);
        GameDatas.Instance.m_cupIndex = index;

        m_curCone = go;
    }
}
