/*
 * Uses DOTween to scale up on mouse press and back on release.
 */
using DG.Tweening;
using UnityEngine;

public class SpriteTouchScale : MonoBehaviour
{
    public float scale = 0.1f;
    public float during = 0.15f;
    public Vector3 baseScale = Vector3.one;
    // Start is called before the first frame update
    void Start()
    {
        
    }

	public void OnMouseDown()
	{
		if(enabled)
		{
			// With the defaults, this grows to 1.1 times baseScale over 0.15 seconds.
			transform.DOScale(baseScale * (1 + scale), during);
		}
	}

	public void OnMouseUp()
	{
        if(enabled)
		{
            transform.DOScale(baseScale, during);
        }
	}
}
