/*
 * Each carousel item keeps its own offset v. Drag adds a delta and asks the parent LoopScrollFlow
 * for x, alpha and uniform scale at that offset. Init must run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoopScrollFlowItem:MonoBehaviour
{
	private LoopScrollFlow parent;
	[HideInInspector]
	public RectTransform rect;
	public Image img;
	public float v;

	private Vector3 pos;
	private Vector3 scale;

	public float sv;

	private Color color;

	public void Init(LoopScrollFlow _parent)
	{
		rect = GetComponent<RectTransform> ();
		parent = _parent;
		color = img.color;
	}

	public void Drag(float value)
	{
		v += value;


		pos = rect.localPosition;
		pos.x = parent.GetPosition (v);
		rect.localPosition = pos;

		color.a = parent.GetApa (v);
		img.color = color;

		sv = parent.GetScale (v);
		scale.x = sv;
		scale.y = sv;
		scale.z = 1;
		rect.localScale = scale;
	}
}
