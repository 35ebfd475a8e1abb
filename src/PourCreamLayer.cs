/*
 * Cream-pouring step: each bowl is filled with the cream image for its flavor and wired to drag
 * handlers. Dropping a bowl on its target pours it into the box unless another pour is running.
 * Each finished pour hides the bowl and counts up, and the fourth starts the box's finishing
 * animation followed by OnNextStep. OnEnable resets the count and shows the bowls again.
 */
using UnityEngine;
using UnityEngine.UI;
using DG;
using DG.Tweening;

/// <summary>
/// 倒入奶油
/// </summary>
public class PourCreamLayer : BaseLayer
{
	public GameObject[] m_bowls;
	public GameObject m_box;
	public Material[] m_boxMats;
	
	int m_flavorIndex;
	/// <summary>
	/// Counts finished pours; reset in OnEnable and Redo.
	/// </summary>
	int m_addCount;

	protected override void Start ()
	{
		base.Start ();
		m_flavorIndex = GameDatas.Instance.m_flavorIndex;

		for (int i = 0; i < m_bowls.Length; i++) {
			GameObject bowl = m_bowls [i];
			// The bowl's tag indexes GameDatas.m_flavorsIndex, e.g. a stored 0 loads
			// icecream/cream/small/1.png.
			int tag = bowl.GetComponent<BaseObject> ().tag;
			// Assignment rather than +=, so each bowl has exactly this one drop handler.
			bowl.GetComponent<CollisionSpriteTool>().DragActionTriggerEvent = DragActionTriggerEvent;
			bowl.GetComponent<SpriteDrag> ().OnBeginDragAction += OnBeginDragAction;
			bowl.GetComponent<SpriteDrag> ().OnEndDragAction += OnEndDragAction;
			bowl.GetComponent<Container> ().AddFood ("icecream/cream/small/" + (GameDatas.Instance.m_flavorsIndex [tag] + 1) + ".png");
		}

		m_box.GetComponent<Container>().AddFront(Resources.Load("Texture/7/box_up") as Texture2D,"front",new Vector3(0,-0.8f,0));
		AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_tool_slide);
		AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_pour_icecream_mixture_mold, 0.3f);
	}
	
	protected void Update ()
	{
	}

	protected override void OnEnable ()
	{
		m_addCount = 0;
		foreach (GameObject bowl in m_bowls) {
			bowl.GetComponent<UIEffect> ().show ();
		}
	}
	private void Redo(){
		m_addCount = 0;
		foreach (GameObject bowl in m_bowls) {
			int tag = bowl.GetComponent<BaseObject> ().tag;
			bowl.GetComponent<CollisionSpriteTool>().DragActionTriggerEvent = DragActionTriggerEvent;
			bowl.GetComponent<Container> ().AddFood ("icecream/cream/small/" + (GameDatas.Instance.m_flavorsIndex [tag] + 1) + ".png");
		}

		m_box.GetComponent<Container> ().PourFood (true,0);
	}

	/// <summary>
	/// 碗开始拖动时
	/// </summary>
	/// <param name="drag"></param>
	void OnBeginDragAction(SpriteDrag drag)
	{
		// Enlarged and moved to the Tool sort layer while dragged so it draws above the scene.
		drag.transform.localScale = new Vector3 (1.5f, 1.5f, 1.5f);
		drag.gameObject.GetComponent<SortLayerManager> ().SetSortLayer("Tool");
	}

	/// <summary>
	/// 碗结束拖动时
	/// </summary>
	/// <param name="drag"></param>
	void OnEndDragAction(SpriteDrag drag)
	{
		drag.transform.DOScale (new Vector3 (0.9f,0.9f,0.9f), 0.5f)
			.OnComplete (()=> {
				// The Default layer returns only after the 0.5 s shrink finishes.
				drag.gameObject.GetComponent<SortLayerManager> ().SetSortLayer("Default");
		});
	}


	void DragActionTriggerEvent (SpriteDrag drag,CollisionSpriteTool tool)
	{
		// PourIngredient.isPouring is static, so while any bowl pours, a dropped bowl is sent back
		// and shrunk instead.
		if (PourIngredient.isPouring) {
			drag.BackPosition ();
			drag.transform.DOScale (new Vector3 (0.9f,0.9f,0.9f), 0.5f)
				.OnComplete (()=> {
					drag.gameObject.GetComponent<SortLayerManager> ().SetSortLayer("Default");
				});
			return;
		}
		GameObject bowl = drag.gameObject;
		int tag = bowl.GetComponent<BaseObject> ().tag;
		PourIngredient pourCream = bowl.GetComponent<PourIngredient> ();
		drag.gameObject.GetComponent<SortLayerManager>().SetSortLayer("Make");
		pourCream.onPouring = () => {
			AudioManager.Instance.PlayMusic(SoundConifgs.Sound_pouring_sauce, 1f, true, false);
			bowl.GetComponent<Container> ().PourFood (true, 2f);
			// Each bowl's strip sits at x = -1.5 + tag, so tag 0 lands at -1.5 and tag 3 at 1.5.
			GameObject cream = m_box.GetComponent<Container> ().AddFood ("icecream/cream/small/" + (GameDatas.Instance.m_flavorsIndex [tag] + 1) + ".png", null, true, 2f,new Vector2(-1.5f+tag,0));
			cream.transform.localScale = new Vector3 (1f, 1.5f, 2f);
		};
		pourCream.onPourFinish = () => {
			AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_pouring_sauce);
			AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_good_job);
			bowl.GetComponent<UIEffect> ().disAppear (true);
			m_addCount ++;
			// The 4th finished pour triggers this sequence: shake from 0 to 1 s, scale up
			// alongside a 1 s jump from 1 to 2 s, scale back from 2 to 2.5 s, then OnNextStep.
			if (m_addCount >= 4) {
				Sequence seq = DOTween.Sequence ();
				seq.AppendCallback (() => {
					m_box.GetComponent<Container> ().PourFood (true, 2.5f);
					// The strips are poured out while the combined box image for m_flavorIndex
					// takes their place.
					m_box.GetComponent<Container> ().AddFood ("icecream/box/" + (m_flavorIndex + 1) + ".png", null, true, 2f);
				});

				seq.Append (m_box.transform.DOShakePosition (1f, 1, 20));
				seq.Append (m_box.transform.DOScale (1.1f, 0.5f));
				seq.Join (m_box.transform.DOLocalJump (m_box.transform.localPosition, 1, 1, 1));
				seq.Append (m_box.transform.DOScale (1f, 0.5f));
				seq.AppendCallback (() => {
					OnNextStep (1.0f);
				});
			}
		};
		// Both callbacks are set above before the pour begins, so neither is missed.
		pourCream.DoPourIngredient();
	}
}
