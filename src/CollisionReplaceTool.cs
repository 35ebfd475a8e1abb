/*
 * Collision trigger tool that, on touching a target, locks input, sends itself back to its start
 * position and raises the usual hover notification. Input is restored when the drag component
 * reports its tween has ended.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;

public class CollisionReplaceTool : CollisionTriggerTool
{

    protected override void OnToolHover(Collider2D[] hoverObjs)
    {
        SetDragEnable(false);
		SetTouchEnable(false);
        m_drag.BackPosition();
        base.OnToolHover(hoverObjs);
    }

    protected override void OnDragToolTweenOver(UGUIDrag drag)
    {
        base.OnDragToolTweenOver(drag);
        SetDragEnable(true);
		SetTouchEnable(true);
    }
}
