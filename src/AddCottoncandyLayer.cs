/*
 * Adds cotton candy to the drink. The player drags a flavor out of a scroll view, a bowl of that
 * candy appears above the drink and pours, then the candy on the drink top fades in with the
 * matching marshmallow sprite and the page moves on. Start hooks the scroll view's drag, show and
 * hide events and sets the drink's cup from game data. OnStart shows the drink.
 */
using UnityEngine;
using DG.Tweening;
public class AddCottoncandyLayer : BaseLayer {
	public CandyBoxScrollViewController SugarScrollView;
	public GameObject m_sugarBox;

	public Drink m_drink;
	private int m_addCount = 0;
	protected override void Start() {
		base.Start();
		SugarScrollView.gameObject.SetActive(true);
		SugarScrollView.onDragActionTriggerEvent += onSugarFlavorSelected;
		SugarScrollView.m_onDragBegin += OnSugarTouchBegin;

		// Scrolling is enabled only after the show animation ends, so nothing can be dragged while
		// it slides in.
		SugarScrollView.GetComponent<UIEffect>().OnShowEnd += ()=> {
			SugarScrollView.enabled = true;
			SugarScrollView.scrollEnable = true;
			AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_marshmallows_lovely,0f);
		};
		SugarScrollView.GetComponent<UIEffect>().OnDisAppearEnd += ()=> {
			// After three picks the scroll view component is destroyed. In every case its object
			// is hidden when the hide animation ends.
			if(m_addCount == 3) {
				GameObject.DestroyObject(SugarScrollView);
			}
			SugarScrollView.gameObject.SetActive(false);
		};
		AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_slide_sight,0.5f);
		m_drink.UpdateCup(GameDatas.Instance.m_cupIndex);
	}
	
	void Update () {
		
	}

	protected override void OnStart() {
		m_drink.gameObject.SetActive(true);
		m_drink.GetComponent<UIEffect>().show();
	}

	protected override void OnEnd() {
		
	}

	public void OnSugarTouchBegin(GameObject go) {
		AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_loading_1,0f);
	}

	/// <summary>
	/// Scrolling is locked and the scroll view hidden before the pour starts, so only one flavor is
	/// taken per pick.
	/// </summary>
	public void onSugarFlavorSelected(GameObject go,Collider2D col) {
		SugarScrollView.enabled = false;
		SugarScrollView.scrollEnable = false;
		int flavor = go.GetComponent<BaseObject>().tag;
		m_addCount++;
		AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_tool_slide,0f);
		go.GetComponent<UGUIDrag>().BackPosition();
		SugarScrollView.GetComponent<UIEffect>().disAppear(true);
		go.SetActive(false);

		m_sugarBox.SetActive(true);
		// The box is placed 0.5 left of and 2.5 above the drink. Flavor tag 0 loads
		// bowl_candy1.png.
		m_sugarBox.transform.position = m_drink.transform.position + new Vector3(-0.5f,2.5f);
		GameObject candyInBowl = GameObject.Instantiate(Resources.Load("Prefab/CandyInBowl")as GameObject);
		StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets,"sundae/cottoncandy/bowl_candy"+(flavor+1)+".png",candyInBowl));
		candyInBowl.transform.SetParent(m_sugarBox.transform,false);
		Container sugarContainer = m_sugarBox.GetComponent<Container>();
		sugarContainer.m_sortingLayerName = "Make";
		PourIngredient pourIngredient = m_sugarBox.GetComponent<PourIngredient>();
		pourIngredient.onPouring = ()=>{
			AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_pour_cereal,0f);
			Sequence seq = DOTween.Sequence();
			seq.AppendInterval(0.5f);
			// Half a second into the pour, the bowl candy is removed and the top candy fades in
			// over one second with marshmallow(flavor+1).png.
			seq.AppendCallback(()=> {
				AudioManager.Instance.PlaySoundEffect(SoundConifgs.GreateChoice(),0f);
				candyInBowl.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
				GameObject.Destroy(candyInBowl);

				GameObject candy = m_drink.m_top.transform.Find("candy").gameObject;
				candy.GetComponent<SpriteRenderer>().DOFade(1,1f);
				StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets,"sundae/cottoncandy/marshmallow"+(flavor+1)+".png",candy));

			});
		};
		pourIngredient.onPourFinish = ()=>{
			OnNextStep(1);
		};
		pourIngredient.DoPourIngredient();
	}
}
