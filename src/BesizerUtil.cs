/*
 * Evaluates a cubic Bezier curve at parameter t, in 2D and in 3D, from two anchors and two control
 * points. The curve is rewritten as the polynomial c·t³ + b·t² + a·t + anchor1, so a point costs
 * only a few multiplications.
 */
using UnityEngine;

public class BesizerUtil {
    /// <summary>
    /// The curve runs anchor1 → control1 → control2 → anchor2, despite the parameter order. t = 0
    /// returns anchor1 and t = 1 returns anchor2; values outside 0..1 extrapolate. Example on x
    /// with 0, 1, 2, 3: ax = 3, bx = 0, cx = 0, giving x = 3t.
    /// </summary>
    public static Vector2 GetBezierPoint(ref Vector2 anchor1, ref Vector2 control1, ref Vector2 anchor2, ref Vector2 control2, float t) {
        float ax = 3 * (control1.x - anchor1.x);
        float bx = 3 * (control2.x - control1.x) - ax;
        float cx = anchor2.x - anchor1.x - ax - bx;
        float ay = 3 * (control1.y - anchor1.y);
        float by = 3 * (control2.y - control1.y) - ay;
        float cy = anchor2.y - anchor1.y - ay - by;

        return new Vector2((cx * (t * t * t)) + (bx * (t * t)) + (ax * t) + anchor1.x, (cy * (t * t * t)) + (by * (t * t)) + (ay * t) + anchor1.y);
    }

    /// <summary>
    /// Same coefficients as GetBezierPoint, repeated for the z axis.
    /// </summary>
    public static Vector3 GetBezierPoint3D(ref Vector3 anchor1, ref Vector3 control1, ref Vector3 anchor2, ref Vector3 control2, float t) {
        float ax = 3 * (control1.x - anchor1.x);
        float bx = 3 * (control2.x - control1.x) - ax;
        float cx = anchor2.x - anchor1.x - ax - bx;
        float ay = 3 * (control1.y - anchor1.y);
        float by = 3 * (control2.y - control1.y) - ay;
        float cy = anchor2.y - anchor1.y - ay - by;
        float az = 3 * (control1.z - anchor1.z);
        float bz = 3 * (control2.z - control1.z) - az;
        float cz = anchor2.z - anchor1.z - az - bz;

        return new Vector3((cx * (t * t * t)) + (bx * (t * t)) + (ax * t) + anchor1.x, (cy * (t * t * t)) + (by * (t * t)) + (ay * t) + anchor1.y, (cz * (t * t * t)) + (bz * (t * t)) + (az * t) + anchor1.z);
    }




}
