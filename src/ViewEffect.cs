using UnityEngine;
using DG.Tweening;

/// <summary>
/// Pop-up appear and disappear effect: the view grows from nothing to its own scale, and shrinks
/// away when it closes. A view closed with disAppear(true) is destroyed when the effect ends, as
/// the pop-ups that use it never destroy themselves.
/// </summary>
public class ViewEffect : MonoBehaviour
{
    public float m_showTime = 0.3f;
    public float m_hideTime = 0.2f;

    private Vector3 m_scale = Vector3.zero;
    private bool m_disAppearing = false;

    /// <summary>
    /// Hidden at once, then grown back to its scale after delay seconds.
    /// </summary>
    public void delayShow(float delay)
    {
        if (m_scale == Vector3.zero)
        {
            m_scale = transform.localScale == Vector3.zero ? Vector3.one : transform.localScale;
        }
        m_disAppearing = false;
        transform.localScale = Vector3.zero;
        transform.DOScale(m_scale, m_showTime).SetDelay(delay).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Shrinks the view away; then destroys it when destroy is true, or else deactivates it.
    /// </summary>
    public void disAppear(bool destroy)
    {
        if (m_disAppearing)
        {
            return;
        }
        m_disAppearing = true;
        // A show still waiting on its delay would grow the view back.
        transform.DOKill();
        transform.DOScale(Vector3.zero, m_hideTime).OnComplete(() =>
        {
            if (destroy)
            {
                Destroy(gameObject);
            }
            else
            {
                gameObject.SetActive(false);
            }
        });
    }
}
