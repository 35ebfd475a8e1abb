/*
 * Lets the player erase this object by painting on a RenderTexturePainter with each mouse press
 * outside UI. On release, at most once every 0.8 s, it compares screenCaptureRect's value for this
 * object's name with eatDonePercent. When the value falls below that threshold it raises
 * onEateDone once and turns eating off.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class TapEat : MonoBehaviour
{
    public RenderTexturePainter painter;
    public event Action onEateDone;
    [Range(0.01f,0.5f)]
    public float eatDonePercent = 0.1f;
    public bool enableEat = true;
    public ScreenCaptureRect screenCaptureRect;
    private float lastCaculatePercentTime = 0;
    void Start()
    {
        if (painter == null)
        {
            painter = this.gameObject.GetComponent<RenderTexturePainter>();
        }
        // Divides by the painter's x scale, so at scale 2 the brush scale halves.
        painter.brushScale*=(1/painter.transform.localScale.x);
    }

    void caculatePercent()
    {
        var per = screenCaptureRect.CaculateTransparentPercent(this.gameObject.name);
        Debug.Log(per.ToString());
        if ( per< eatDonePercent)
        {
            if (onEateDone != null)
            {
                onEateDone();
            }
            enableEat = false;
        }
    }

    public void ClearPainter()
    {
        painter.ResetCanvas();
    }


    void Update()
    {
        if (!enableEat)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0) && !InputUtil.CheckMouseOnUI())
        {
            if (painter)
                painter.ClickDraw(Input.mousePosition, null, null, painter.brushScale);
        }
        if (Input.GetMouseButtonUp(0))
        {
            if(painter)
            painter.EndDraw();

            // Releases within 0.8 s of the last check skip it, so a quick final tap is only
            // measured on a later release.
            if(Time.time-lastCaculatePercentTime>0.8f){
                this.lastCaculatePercentTime = Time.time;
                caculatePercent();
            }
            
        }
    }
}
