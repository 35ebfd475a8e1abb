/*
 * Holds the cups on a baking tray and switches the sprite on each cup's first child between batter
 * and cake. That child's BaseObject.flag records the state: 1 for batter and 2 for baked.
 * getBatterFill and getBatterBaked read that flag for every cup, and both return true when m_cups
 * is empty. Sprites load from StreamingAssets through coroutines on this component, so it must be
 * active for them to run.
 */
using UnityEngine;
using DG.Tweening;

public class Tray : MonoBehaviour {
	public GameObject[] m_cups;


	// Use this for initialization
	void Start () {

		
	}

	// Update is called once per frame
	void Update () {
		
		
	}

	public void SetTrayTouchEnable(bool enable = true)
	{
		gameObject.GetComponentInChildren<Collider2D> ().enabled = enable;
	}
	public void setSortLayer(string name)
	{
		// Sets the layer on the container, the first child renderer, and cups 0 to 2 with their
		// batter. The cup is drawn at order 1 and the batter above it at 2.
		gameObject.GetComponent<Container> ().SetSortLayer (name);
		gameObject.GetComponentInChildren<SpriteRenderer>().sortingLayerName = name;
		gameObject.GetComponentInChildren<SpriteRenderer>().sortingOrder = 0;
		for(int i = 0;i < 3;i++){
			GameObject cup = m_cups[i];
			GameObject batter = cup.transform.GetChild(0).gameObject;
			cup.GetComponent<SpriteRenderer>().sortingLayerName = name;
			cup.GetComponent<SpriteRenderer>().sortingOrder = 1;
			batter.GetComponent<SpriteRenderer>().sortingLayerName = name;
			batter.GetComponent<SpriteRenderer>().sortingOrder = 2;
		}
	}

	/// <summary>
	/// Passes a duration of 0, so cups switch at once with no grow tween. When baked is true, they
	/// are marked as cake.
	/// </summary>
	public void UpdateFlavor(int flavorIndex,bool baked = false)
	{
		for(int i = 0;i < m_cups.Length;i++){
			if(baked){
				AddCake (i,flavorIndex, 0);
			}else{
				AddBatter(i,flavorIndex,0);
			}
		}
	}

	/// <summary>
	/// cupIndex needs at least as many entries as m_cups.
	/// </summary>
	public void Init(int[] cupIndex,int flavorIndex)
	{
		for(int i = 0;i < m_cups.Length;i++){
			UpdateCup(i,cupIndex[i]);
			AddBatter(i,flavorIndex,0);

		}
	}

	public bool getBatterFill()
	{
		for (int i = 0; i < m_cups.Length; i++) {
			GameObject cup = m_cups [i];
			GameObject batter = cup.transform.GetChild (0).gameObject;
			if (batter.GetComponent<BaseObject> ().flag != 1)
				return false;
		}
		return true;
	}

	public bool getBatterBaked()
	{
		for (int i = 0; i < m_cups.Length; i++) {
			GameObject cup = m_cups [i];
			GameObject batter = cup.transform.GetChild (0).gameObject;
			if (batter.GetComponent<BaseObject> ().flag != 2)
				return false;
		}
		return true;
	}
	public void UpdateCup(int index,int cupIndex)
	{
		GameObject cup = m_cups [index];
		cup.SetActive (true);
		// Indexes are 0-based and files 1-based, so cupIndex 0 loads "1.png".
		StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "cupcake/cup/cup_up/"+(cupIndex+1)+".png", cup));
	}
	public void AddBatter(int index,int flavor, float dt = 3)
	{
		GameObject cup = m_cups [index];
		GameObject batter = cup.transform.GetChild (0).gameObject;
		StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "cupcake/mod/mod_batter"+(flavor+1)+".png", batter));
		// A nonzero dt makes the batter grow from (0.5, 0.3) to full size over dt seconds. With 0,
		// it keeps its current scale.
		if (dt != 0)
        {
			batter.transform.localScale = new Vector3(0.5f,0.3f,1);
			Sequence seq = DOTween.Sequence();
			seq.Append(batter.transform.DOScale(new Vector3(1,1,1),dt));
		}
		batter.GetComponent<BaseObject> ().flag = 1;
	}

	public void AddCake(int index,int flavor, float dt = 3)
	{
		GameObject cup = m_cups [index];
		GameObject batter = cup.transform.GetChild (0).gameObject;
		StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "cupcake/mod/mod_cake"+(flavor+1)+".png", batter));
		
		if (dt != 0)
		{
			batter.transform.localScale = new Vector3(0.5f,0.3f,1);
			Sequence seq = DOTween.Sequence();
			seq.Append(batter.transform.DOScale(new Vector3(1,1,1),dt));
		}
		batter.GetComponent<BaseObject> ().flag = 2;
	}

	public void BakeBatter(int index,int flavor,float dt = 3)
	{
		GameObject cup = m_cups [index];
		GameObject batter = cup.transform.GetChild (0).gameObject;
		// The batter's own sprite also switches to cake, while the separate "Cake" object fades in
		// on top of it.
		StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "cupcake/mod/mod_cake"+(flavor+1)+".png", batter));

		GameObject Cake = new GameObject("Cake");
		Cake.AddComponent<SpriteRenderer>();
		Cake.GetComponent<SpriteRenderer>().sortingOrder = batter.GetComponent<SpriteRenderer>().sortingOrder;
		Cake.transform.SetParent(cup.transform,false);
		StartCoroutine (SpriteLoader.LoadTexture (SpriteLoader.ResourceType.StreamingAssets, "cupcake/mod/mod_cake" + (flavor + 1) + ".png", Cake));
		// Placed 0.047 above the batter, with the batter's sorting order.
		Cake.transform.localPosition = batter.transform.localPosition + new Vector3 (0, 0.047f);
		Cake.transform.localScale = new Vector3 (1, 1, 1);
		Cake.GetComponent<SpriteRenderer> ().color = new Color (1, 1, 1, 0);
		Sequence seq = DOTween.Sequence ();
		seq.Append (Cake.GetComponent<SpriteRenderer> ().DOFade (1, dt));
		// The batter is hidden only after the fade ends, so the cake covers it during the fade.
		seq.AppendCallback (delegate {
			batter.GetComponent<SpriteRenderer>().enabled = false;
		});
		// Set at once, not when the fade ends, so getBatterBaked can return true while the fade is
		// still playing.
		batter.GetComponent<BaseObject> ().flag = 2;
	}
}
