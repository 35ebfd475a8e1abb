using UnityEngine;

public class SortLayerManager : MonoBehaviour
{
	public string m_sortingLayerName = "Default";

	// Use this for initialization
	void Start()
	{
		SetSortLayer(m_sortingLayerName);
	}

	// Update is called once per frame
	void Update()
	{
	}

	void   setSortLayer(Transform trans, string name)
	{
		// Checks this object's own layer, but on each recursion it sets the first SpriteRenderer
		// under this object rather than under trans.
		if (gameObject.layer != LayerMask.NameToLayer("UI"))
		{
			var matRender = gameObject.GetComponentInChildren < SpriteRenderer >();
			if (matRender)
			{
				matRender.sortingLayerName = name;
			}
		}

		// UI-layer children and everything below them are skipped: each child sets only its own
		// renderer, and the recursion reaches the levels below it.
		foreach (Transform child in trans)
		{
			if (child.gameObject.layer != LayerMask.NameToLayer("UI"))
			{
				var matRender = child.GetComponent < SpriteRenderer >();
				if (matRender)
				{
					matRender.sortingLayerName = name;
				}

				setSortLayer(child, name);
			}
		}
	}

	public void SetSortLayer(string name)
	{
		setSortLayer(this.transform, name);
	}
}
