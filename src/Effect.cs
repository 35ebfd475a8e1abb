using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Base of the show/hide effects. Subclasses animate in show(); Start shows after delay when
/// autoShow is set. Every enabled effect is listed so DisAppearUI can hide them all.
/// </summary>
public class Effect : MonoBehaviour
{
    public bool autoShow = true;
    public float delay = 0f;

    public Action OnShowEnd;
    public Action OnDisAppearEnd;

    private static List<Effect> m_effects = new List<Effect>();
    private static int m_idCount = 0;

    /// <summary>
    /// Tween id of this effect's delayed show and animations, so they can be killed together.
    /// </summary>
    private string m_tweenId;
    protected string tweenId
    {
        get
        {
            if (m_tweenId == null)
            {
                m_idCount++;
                m_tweenId = "Effect_" + m_idCount;
            }
            return m_tweenId;
        }
    }

    /// <summary>
    /// Plays the disappear effect on every enabled effect, e.g. when the scene is about to change.
    /// </summary>
    public static void DisAppearUI()
    {
        m_effects.RemoveAll(e => e == null);
        Effect[] effects = m_effects.ToArray();
        for (int i = 0; i < effects.Length; i++)
        {
            if (effects[i] != null)
            {
                effects[i].disAppear();
            }
        }
    }

    protected virtual void OnEnable()
    {
        m_effects.Add(this);
    }

    protected virtual void OnDisable()
    {
        m_effects.Remove(this);
    }

    protected virtual void Start()
    {
        if (autoShow)
        {
            delayShow(delay);
        }
    }

    public virtual void show()
    {
        ShowEnd();
    }

    /// <summary>
    /// Calls show() after delay seconds; a later call replaces a show still waiting.
    /// </summary>
    public virtual void delayShow(float delay)
    {
        DOTween.Kill(tweenId);
        if (delay <= 0)
        {
            show();
            return;
        }

        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(delay);
        seq.AppendCallback(() =>
        {
            if (this != null)
            {
                show();
            }
        });
        seq.SetId(tweenId);
    }

    /// <summary>
    /// Hides the object and raises OnDisAppearEnd. The GameObject stays active: callers that want
    /// it off switch it off in OnDisAppearEnd, and some show it again there.
    /// </summary>
    public virtual void disAppear(bool isHide = false)
    {
        DOTween.Kill(tweenId);
        DisAppearEnd(isHide);
    }

    /// <summary>
    /// Puts the effect back to its state before showing and, with autoShow, plays it again.
    /// </summary>
    public virtual void Restart()
    {
        DOTween.Kill(tweenId);
        if (autoShow && gameObject.activeInHierarchy)
        {
            delayShow(delay);
        }
    }

    protected void ShowEnd()
    {
        if (OnShowEnd != null)
        {
            OnShowEnd();
        }
    }

    protected void DisAppearEnd(bool isHide)
    {
        if (OnDisAppearEnd != null)
        {
            OnDisAppearEnd();
        }
    }
}
