using UnityEngine;

/// <summary>
/// The screen measured in world units through the main (orthographic) camera.
/// </summary>
public class Native2dScreenUtil {
    /// <summary>
    /// World position of the middle of the view, at depth 0.
    /// </summary>
    public static Vector3 GetScreenCenter() {
        Vector3 center = Camera.main.transform.position;
        center.z = 0;
        return center;
    }

    /// <summary>
    /// View width in world units; 10.24 for a 1024x768 screen with orthographicSize 3.84.
    /// </summary>
    public static float GetScreenWidth() {
        return GetScreenHeight() * Screen.width / Screen.height;
    }

    /// <summary>
    /// View height in world units, twice the camera's orthographicSize.
    /// </summary>
    public static float GetScreenHeight() {
        return Camera.main.orthographicSize * 2f;
    }
}
