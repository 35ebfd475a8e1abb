using UnityEngine;
using UnityEngine.UI;

public class LoopScrollFlowItem:MonoBehaviour
{
	private LoopScrollFlow parent;
	[HideInInspector]
	public RectTransform rect;
	public Image img;
	public float v;

	private Vector3 p;
	private Vector3 s;

	public float sv;

	private Color color;

	public void Init(LoopScrollFlow _parent)
	{
		rect = GetComponent<RectTransform> ();
		parent = _parent;
		color = img.color;
	}

	/// <summary>
	/// v accumulates drag offset. The parent maps it to x position, alpha and scale, with z scale
	/// kept at 1. Init must run first to set rect, parent and color.
	/// </summary>
	public void Drag(float value)
	{
		v += value;


		p = rect.localPosition;
		p.x = parent.GetPosition (v);
		rect.localPosition = p;

		color.a = parent.GetApa (v);
		img.color = color;

		sv = parent.GetScale (v);
		s.x = sv;
		s.y = sv;
		s.z = 1;
		rect.localScale = s;
	}
}
