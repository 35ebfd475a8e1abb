/*
 * Collision trigger tool that, on touching an enabled target, locks its drag and plays a hammering
 * animation at hammerPos. Each animation counts one hit. Until hitCount is reached, the tool can
 * return to its start to be dragged again; after that it tweens home, stays locked and calls
 * finishTool.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class HammerTool : CollisionTriggerTool
{
    /// <summary>
    /// Counts completed hit animations across drags; it is never reset here.
    /// </summary>
    private int m_hitedCount = 0;

    public Transform hammerPos;

    public int hitCount = 1;

    // Use this for initialization

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnToolHover(Collider2D[] hoverObjs)
    {

        foreach (Collider2D col in hoverObjs)
        {
            if (col.enabled)
            {
                m_drag.canDrag = false;
                m_drag.enabled = false;
                HitOnBox();
                removeIndicators();
                break;
            }
        }
    }

    private void HitOnBox()
    {
        // Moves to hammerPos over 0.3 s, then runs a sequence that rotates to -20 degrees over 0.3
        // s and swings to 30 degrees over 0.5 s with a bounce, set to loop 3 times.
        transform.DOMove(hammerPos.position, 0.3f).SetEase(Ease.Flash).OnComplete(() =>
            {
                transform.DOKill();
                Sequence seq = DOTween.Sequence();
                seq.Append(transform.DOLocalRotate(new Vector3(0, 0, -20), 0.3f).OnComplete(() =>
                    {
                        StartCoroutine(PlayHammerSound());

                    }));

                seq.Append(transform.DOLocalRotate(new Vector3(0, 0, 30), 0.5f).SetEase(Ease.OutBounce));
                seq.Play().SetLoops(3).OnComplete(() =>
                    {
                        m_hitedCount++;
                        // Example: with hitCount 2, the first hit leaves the count at 1 and the
                        // tool may return for another drag; the second hit reaches 2 and finishes.
                        if (m_hitedCount < hitCount)
                        {
                            // Sends the tool back only when releaseAutoBack is set; the drag stays
                            // disabled either way.
                            if (m_drag.releaseAutoBack)
                            {
                                m_drag.BackPosition();
                                transform.DOLocalRotate(new Vector3(0, 0, 0), 0.1f);
                            }
                        }
                        else
                        {
                            BackPosition();
                            finishTool();
                            transform.DOLocalRotate(new Vector3(0, 0, 0), 0.1f);
                        }
                    });
            });
    }

    private IEnumerator PlayHammerSound()
    {
        yield return new WaitForSeconds(0.2f);
    }

    public void HammerToolFinished()
    {
        if (m_hitedCount >= hitCount)
        {
        }
    }

    /// <summary>
    /// Reparents the drag target to its cached parent, keeping local values, then tweens it to the
    /// cached local position using the drag component's duration and ease. The drag stays disabled,
    /// and the tween-over handler clears m_isDragTool.
    /// </summary>
    private void BackPosition()
    {
        m_drag.dragTarget.SetParent(m_drag.Parent, false);
        m_drag.dragTarget.DOLocalMove(m_drag.CachePosition, m_drag.backDuring).SetEase(m_drag.tweenEase).OnComplete(() =>
        {
            m_drag.enabled = false;
            m_drag.canDrag = false;
            OnDragToolTweenOver(m_drag);
        });
    }
}
