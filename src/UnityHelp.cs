using UnityEngine;

public class UnityHelp {
    /// <summary>
    /// Visible size of the main (orthographic) camera in world units, as (width, height). With a
    /// 1024x768 screen and orthographicSize 3.84 this is (10.24, 7.68).
    /// </summary>
    public static Vector2 GetMainCameraSize() {
        Camera cam = Camera.main;
        float height = cam.orthographicSize * 2f;
        float width = height * Screen.width / Screen.height;
        return new Vector2(width, height);
    }
}
