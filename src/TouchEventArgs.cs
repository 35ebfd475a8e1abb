/*
 * Carries a touch position, stored after passing through UnityHelper.GetWorldPos, and the float
 * twoMvDis for event handlers; ToString prints both.
 */
using System;
using UnityEngine;

public class TouchEventArgs:EventArgs
{
    public Vector2 touchedPos;
    public float twoMvDis;

    public TouchEventArgs(Vector2 pos,float mvDis)
    {
        this.touchedPos = UnityHelper.GetWorldPos(pos);

        this.twoMvDis = mvDis;
    }

    public override string ToString()
    {
        return string.Format("touchedPos: {0}\t twoMvDis: {1}", this.touchedPos,this.twoMvDis);
    }
}
