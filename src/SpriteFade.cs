/*
 * Stores an alpha value and a rub counter for a SpriteRenderer on the same object. SetAlpha
 * applies spriteAlpha to the renderer and keeps its RGB; rubedCount is only stored here.
 */
using UnityEngine;

public class SpriteFade : MonoBehaviour {

    private float m_rubedCount = 0.0f;
    public float spriteAlpha
    {
        get
        {
            return m_SpriteAlpha;
        }
        set
        {
            m_SpriteAlpha = value;
        }
    }

    public float rubedCount
    {
        get
        {
            return m_rubedCount;
        }
        set
        {
            m_rubedCount = value;
        }
    }

    private SpriteRenderer render;

    private float m_SpriteAlpha = 1.0f;

	// Use this for initialization
	void Start () {
        render = transform.GetComponent<SpriteRenderer>();
	}

    public void ShowSprite()
    {
        // Sets only this object's own flag, so the sprite stays hidden while a parent is inactive.
        if (gameObject.activeSelf == false)
        {
            gameObject.SetActive(true);
        }
    }
    
    public void SetAlpha()
    {
        // SetAlpha may run before Start has cached the renderer; Unity's bool conversion treats a
        // null or destroyed renderer as false.
        if (render == false)
        {
            render = transform.GetComponent<SpriteRenderer>();
        }

        render.color = new Color(render.color.r, render.color.g, render.color.b, m_SpriteAlpha);
    }
}
