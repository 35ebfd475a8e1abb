using UnityEngine;

/// <summary>
/// Screen and world conversions through the main camera.
/// </summary>
public static class UnityHelper
{
    /// <summary>
    /// Converts a screen position to a world position on the z = 0 plane.
    /// </summary>
    public static Vector2 GetWorldPos(Vector2 screenPos)
    {
        Camera camera = Camera.main;
        Vector3 worldPos = camera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, -camera.transform.position.z));
        return new Vector2(worldPos.x, worldPos.y);
    }

    /// <summary>
    /// Distance between two screen points as a share of the screen diagonal, so it is the same on
    /// every resolution.
    /// </summary>
    public static float GetGenScreenDis(Vector2 a, Vector2 b)
    {
        float diagonal = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height);
        return Vector2.Distance(a, b) / diagonal;
    }
}
