/*
 * Collision trigger tool that reacts to the first enabled target it touches. When isMove is false,
 * it disables its UGUIDrag and raises DragActionTriggerEvent with that collider. The base hover
 * notification then follows whenever any hovered target is enabled.
 */
using UnityEngine;
using DG.Tweening;

public class DragTool : CollisionTriggerTool
{

    /// <summary>
    /// col defaults to null; OnToolHover passes the touched target.
    /// </summary>
    public delegate void DragActionTrigger(UGUIDrag go, DragTool tool, Collider2D col = null);


    public DragActionTrigger DragActionTriggerEvent;


    public bool isMove;



    protected override void Start()
    {
        base.Start();
    }

    protected override void OnToolHover(Collider2D[] hoverObjs)
    {
        bool isIn = false;
        foreach (Collider2D col in hoverObjs)
        {
            if (col.enabled)
            {
                isIn = true;
                // With isMove true the tool keeps dragging, and only the base notification fires.
                if (!isMove)
                {
                    m_drag.canDrag = false;
                    m_drag.enabled = false;
                    if (DragActionTriggerEvent != null)
                    {
                        DragActionTriggerEvent(this.m_drag, this, col);
                    }
                    removeIndicators();
                    break;
                }
            }

        }


        if (isIn)
        {
            base.OnToolHover(hoverObjs);
        }
    }

    private void BackPosition()
    {
    }



}
