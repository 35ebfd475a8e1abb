/*
 * Effect that scales its object. Start collapses it to zero and, when autoShow is set, calls
 * delayShow(delay); show then runs the tween chosen by scaleType, and None leaves the object at
 * zero.
 */
using UnityEngine;
using DG.Tweening;

public class ScaleEffect : Effect
{
    public enum  ScaleType
    {
        None,
        Enter,
        Loop,
        EnterAndLoop
    }

    public ScaleType scaleType = ScaleType.None;
    public float scaleFrom = 0;
    public float tweenTime = 0.5f;
    public float scaleTo = 1f;
    protected override void Start()
    {
        base.transform.localScale = Vector3.zero;
        if (autoShow)
        {
            this.delayShow(delay);
        }
    }

    public override void show()
    {
        if (scaleType == ScaleType.Enter)
        {
            ScaleEnter();
        }
        else if (scaleType == ScaleType.Loop)
        {
            ScaleLoop();
        }
        else if (scaleType == ScaleType.EnterAndLoop)
        {
            ScaleEnterAndLoop();
        }
    }

    void ScaleEnter()
    {
        this.transform.localScale = Vector3.one * scaleFrom;
        this.transform.DOScale(Vector3.one * scaleTo, tweenTime);
    }

    void ScaleLoop()
    {
        this.transform.localScale = Vector3.one * scaleFrom;
        // -1 loops forever, yoyoing between scaleFrom and scaleTo.
        this.transform.DOScale(Vector3.one * scaleTo, tweenTime).SetLoops(-1, LoopType.Yoyo);
    }

    void ScaleEnterAndLoop()
    {
        // Tweens from the current scale to scaleFrom over a fixed 0.5 s, then loops like
        // ScaleLoop.
        transform.DOScale(Vector3.one * scaleFrom, 0.5f).OnComplete(() =>
        {
            transform.DOScale(Vector3.one * scaleTo, tweenTime).SetLoops(-1, LoopType.Yoyo);
        });
    }

}
