using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Rejects every point, so raycasts pass through to elements behind.
/// </summary>
public class IgnorePoint : MonoBehaviour, ICanvasRaycastFilter {

    /// <summary>
    /// Whether the raycast is valid for the given screen point and event camera.
    /// </summary>
    public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera) {
        return false;
    }
}
