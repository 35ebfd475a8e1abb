using UnityEngine;
using DG.Tweening;

/// <summary>
/// Enter/exit effect for UI and sprite objects: shows by scaling up from zero to the object's own
/// scale and disappears by scaling back to zero. It shows itself each time it is enabled when
/// autoShow is set.
/// </summary>
public class UIEffect : Effect
{
    public float tweenTime = 0.3f;

    private Vector3 m_originScale = Vector3.one;
    //the scale is set by this effect (hidden or animating), so it is not the object's own scale
    private bool m_hidden = false;
    //show() is activating the object, so OnEnable must not schedule another show
    private bool m_inShow = false;

    protected override void OnEnable()
    {
        base.OnEnable();
        if (autoShow && !m_inShow)
        {
            delayShow(delay);
        }
    }

    protected override void Start()
    {
        // The show already started in OnEnable.
    }

    /// <summary>
    /// Activates the object if needed and scales it up from zero; OnShowEnd follows.
    /// </summary>
    public override void show()
    {
        if (!gameObject.activeSelf)
        {
            m_inShow = true;
            gameObject.SetActive(true);
            m_inShow = false;
        }

        DOTween.Kill(tweenId);
        Hide();
        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOScale(m_originScale, tweenTime));
        seq.AppendCallback(() =>
        {
            if (this == null)
            {
                return;
            }
            m_hidden = false;
            ShowEnd();
        });
        seq.SetId(tweenId);
    }

    /// <summary>
    /// The object stays invisible until the delayed show starts.
    /// </summary>
    public override void delayShow(float delay)
    {
        DOTween.Kill(tweenId);
        Hide();
        base.delayShow(delay);
    }

    /// <summary>
    /// Scales to zero, then raises OnDisAppearEnd. An object that is
    /// already inactive is left as it is.
    /// </summary>
    public override void disAppear(bool isHide = false)
    {
        DOTween.Kill(tweenId);
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (!m_hidden)
        {
            m_originScale = transform.localScale;
            m_hidden = true;
        }
        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOScale(Vector3.zero, tweenTime));
        seq.AppendCallback(() =>
        {
            if (this == null)
            {
                return;
            }
            DisAppearEnd(isHide);
        });
        seq.SetId(tweenId);
    }

    public override void Restart()
    {
        DOTween.Kill(tweenId);
        Hide();
        base.Restart();
    }

    private void Hide()
    {
        if (!m_hidden)
        {
            m_originScale = transform.localScale;
            m_hidden = true;
        }
        transform.localScale = Vector3.zero;
    }
}
