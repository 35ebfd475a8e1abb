/*
 * Plays the first story scene. When the mail finishes showing, a DOTween sequence tips the cover,
 * swaps the closed envelope for the open one, lifts the card, spins it to the center, enlarges it,
 * and then shows the Next button.
 */
using UnityEngine;
using DG.Tweening;

public class Story1 : BaseLayer {
    public GameObject m_mail;

    public GameObject m_cover;
    public GameObject m_close;
    public GameObject m_open;
    public GameObject m_card;

    protected override void Start() {
        base.Start();
        m_mail.GetComponent<UIEffect>().OnShowEnd += () => {
            var seq = DOTween.Sequence();
            // The cover tips to -50 degrees and is reset to zero in the same callback that swaps
            // the envelopes, so the reset is hidden.
            seq.Append(m_cover.transform.DOLocalRotate(new Vector3(-50f, 0, 0f),0.3f));
            seq.AppendCallback(()=> {
                m_cover.transform.localRotation = Quaternion.Euler(Vector3.zero);
                m_close.SetActive(false);
                m_open.SetActive(true);
            });
            seq.AppendInterval(0.5f);
            seq.Append(m_card.transform.DOMoveY(3f,0.3f));
            seq.AppendCallback(()=> {
                m_card.GetComponent<SpriteRenderer>().sortingLayerName = "Make";
            });
            seq.Append(m_card.transform.DOMove(Vector3.zero,0.6f));
            // -1085 degrees is three full turns plus 5; FastBeyond360 makes it spin the full
            // amount. Join runs it with the 0.6 s move.
            seq.Join(m_card.transform.DOLocalRotate(new Vector3(0,0,-1080-5),1f,RotateMode.FastBeyond360));
            seq.Append(m_card.transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.5f));
            seq.AppendCallback(()=> {
                m_gameUI.ShowButton("Btn_Next",true);
            });

            // Narration is queued by delay, 0.5 to 8.5 s after the mail shows, separate from the
            // sequence.
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_story0,0.5f);
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_story1,2.5f);
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_story2,5.5f);
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_story3,8.5f);
        };
        m_gameUI.GetComponent<GameUIManager>().onClick += OnGameUIClick;
    }

    void Update() {
        
    }

    /// <summary>
    /// Next stops all sound effects, cutting off the narration.
    /// </summary>
    void OnGameUIClick(GameObject go) {
        var gameUIName = go.name;
        switch(gameUIName) {
            case "Btn_Next":
            AudioManager.Instance.StopAllEffect();
            break;
        }
    }
}
