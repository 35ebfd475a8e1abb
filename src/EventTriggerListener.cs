/*
 * Turns the pointer callbacks of a UI object into C# events that pass the object and the pointer
 * data. With showEffect on, a press and a release each play a DOTween squash-and-stretch on the
 * object's scale. OnDown and OnUp are raised only when the X-axis sequence finishes. m_clickEnable
 * blocks a new press from the moment of the press until the release animation finishes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EventTriggerListener : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler, IDragHandler {
    public event VoidDelegate1 OnClick;

    public event VoidDelegate1 OnDown;

    public event VoidDelegate1 OnEnter;

    public event VoidDelegate1 OnExit;

    public event VoidDelegate1 OnUp;

    //拖拽
    public event VoidDelegate1 OnDragging;

    public bool showEffect = true;
    /// <summary>
    /// 是否播放通用按钮音效
    /// </summary>
    public bool playCommonSound = true;
    /// <summary>
    /// Vector3.zero marks "not yet captured". The first press or release stores the scale, and
    /// later scale changes made elsewhere are not picked up. A real zero scale is recaptured every
    /// time.
    /// </summary>
    private Vector3 m_originalScale = Vector3.zero;
    private bool m_clickEnable = true;
    /// <summary>
    /// Returns the existing listener, or adds one, so repeated calls share a single component and
    /// its subscribers.
    /// </summary>
    public static EventTriggerListener Get(GameObject go) {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null) listener = go.AddComponent< EventTriggerListener>();
        return listener;
    }
    public void OnPointerEnter(PointerEventData eventData) {
        if (OnEnter != null) OnEnter(gameObject, eventData);
    }
   
    public void OnPointerExit(PointerEventData eventData) {
        if (OnExit != null) OnExit(gameObject, eventData);
    }
    public void OnDrag(PointerEventData eventData) {
        if (OnDragging != null)
            OnDragging(gameObject, eventData);
    }

    /// <summary>
    /// Not gated by m_clickEnable, so clicks still fire while the press animation runs.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData) {
        if (enabled == false) return;
        if (OnClick == null) return;
        OnClick(gameObject, eventData);
    }

    public void OnPointerDown(PointerEventData eventData) {
        if (enabled == false) return;
        // Cleared below and set again only when the release finishes. OnPointerUp does not check
        // this flag, so a release still animates after an ignored press.
        if (!m_clickEnable) return;
        //播放音效
        if (playCommonSound)
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_ClickBtn, 0f, 1f);
        m_clickEnable = false;
        if (showEffect) {
            if (m_originalScale == Vector3.zero) m_originalScale = this.transform.localScale;
            Sequence mySequence = DOTween.Sequence();
            // X shrinks to 70% and then grows to 115% in 0.2 s in total. OnDown waits for this to
            // finish.
            mySequence.Append(transform.DOScaleX(m_originalScale.x * 0.7f, 0.1f));
            mySequence.Append(transform.DOScaleX(m_originalScale.x * 1.15f, 0.1f));
            mySequence.Play().OnComplete(() => { if (OnDown != null) OnDown(this.gameObject, eventData); });

            Sequence mySequence2 = DOTween.Sequence();
            // Tagged with this component as its id, so OnPointerUp can kill it.
            mySequence2.Append(transform.DOScaleY(m_originalScale.y * 1.15f, 0.1f));
            mySequence2.Append(transform.DOScaleY(m_originalScale.y * 1.10f, 0.1f));
            mySequence2.SetId(this).Play();
        } else {
            if (OnDown != null) OnDown(gameObject, eventData);
        }
    }
    public void OnPointerUp(PointerEventData eventData) {
        if (enabled == false) return;
        if (showEffect) {
            if (m_originalScale == Vector3.zero) m_originalScale = this.transform.localScale;
            Sequence mySequence = DOTween.Sequence();
            mySequence.Append(transform.DOScaleX(m_originalScale.x * 0.9f, 0.1f));
            // The X axis returns to its original width only after a 0.3 s delay. The release
            // sequence therefore takes 0.45 s before OnUp fires and presses are accepted again.
            mySequence.Append(transform.DOScaleX(m_originalScale.x * 1.0f, 0.05f).SetDelay(0.3f));
            mySequence.Play().OnComplete(() => { if (OnUp != null) OnUp(this.gameObject, eventData);
                                                 m_clickEnable = true;
            } );

            // A press still squashing is stopped, or it would end after this and leave the height.
            DOTween.Kill(this);
            Sequence mySequence2 = DOTween.Sequence();
            mySequence2.Append(transform.DOScaleY(m_originalScale.y * 1.10f, 0.1f));
            mySequence2.Append(transform.DOScaleY(m_originalScale.y * 1.00f, 0.05f));
            mySequence2.Play();

        }
        else {
            // Without the effect, OnUp fires at once and presses are re-enabled immediately.
            if (OnUp != null) OnUp(gameObject, eventData);
            m_clickEnable = true;
        }
    }




    /// <summary>
    /// Signature shared by every event above: the listener's GameObject and the raw pointer data.
    /// </summary>
    public delegate void VoidDelegate1(GameObject go, PointerEventData eventData);
}
