using UnityEngine;

/// <summary>
/// Press and release on a world sprite. A press that starts inside the cached Collider2D calls
/// onDownCallback, and the release that ends it calls onUpCallback wherever the pointer is then.
/// Nothing is reported while the component is disabled.
/// </summary>
public class SpriteTouch : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onDownCallback;
    public VoidDelegate onUpCallback;

    private Collider2D m_collider;
    private bool m_isDown;

    void Start()
    {
        UpdateCol();
    }

    /// <summary>
    /// Re-reads the collider after it was replaced. The newest one is taken, because a collider
    /// destroyed this frame is only removed at the end of the frame.
    /// </summary>
    public void UpdateCol()
    {
        Collider2D[] cols = GetComponents<Collider2D>();
        m_collider = cols.Length > 0 ? cols[cols.Length - 1] : null;
    }

    void OnDisable()
    {
        m_isDown = false;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (m_collider == null)
            {
                UpdateCol();
            }
            if (m_collider != null && m_collider.enabled && m_collider.OverlapPoint(GetWorldPos()))
            {
                m_isDown = true;
                if (onDownCallback != null)
                {
                    onDownCallback(gameObject);
                }
            }
        }
        // The press handler may have disabled this component; a press it cut short has no release.
        if (m_isDown && enabled && !Input.GetMouseButton(0))
        {
            m_isDown = false;
            if (onUpCallback != null)
            {
                onUpCallback(gameObject);
            }
        }
    }

    private Vector2 GetWorldPos()
    {
        return Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }
}
