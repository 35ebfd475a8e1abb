using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Forwards a uGUI click as onClick(gameObject). onClick is a plain field, so a new handler
/// replaces the old one.
/// </summary>
public class PointerClickListener : MonoBehaviour, IPointerClickHandler {
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    /// <summary>
    /// Reuses an existing listener so every handler sits on one component.
    /// </summary>
    public static PointerClickListener Get(GameObject go) {
        PointerClickListener listener = go.GetComponent<PointerClickListener>();
        if (listener == null) listener = go.AddComponent<PointerClickListener>();
        return listener;
    }

    public void OnPointerClick(PointerEventData eventData) {
        if (enabled == false) return;
        if (onClick != null) onClick(gameObject);
    }
}
