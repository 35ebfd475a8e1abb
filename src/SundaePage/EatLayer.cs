/*
 * Runs the eating step, in which the player drags a spoon onto the drink. A drag that ends while
 * the hover flag is set plays a bite. The spoon moves to a spot that shifts with the bite count,
 * draws there on the food painter, lifts back, bursts particles and counts the bite. After
 * m_eatTotalNum bites Next and Eat Again appear; otherwise dragging resumes. The drag, hover and
 * show callbacks share m_eatCount, m_bHover and m_guided.
 */
using UnityEngine;
using DG.Tweening;

namespace SundaePage{
	public class EatLayer : BaseLayer
	{

		public Drink m_drink;

		public RenderTexturePainter m_foodRender;

		public GameObject m_spoon;

		public GameObject m_spoonIn;

		public GameObject m_recipy;

		public GameObject m_tapEat;

		/// <summary>
		/// Number of bites needed before Next and Eat Again are shown; the count resets when the
		/// spoon's show effect ends.
		/// </summary>
		public int m_eatTotalNum = 7;

		private int m_eatCount;

		private bool m_guided = false;

		/// <summary>
		/// Set and cleared by the spoon's hover and hover-out collision events; a drag that ends
		/// while it is false does nothing.
		/// </summary>
		private bool m_bHover = false;

		// Use this for initialization
		protected override void Start () {
			base.Start ();

			m_spoon.GetComponent<SpriteDrag>().OnEndDragAction += OnDragActionEnd;
			m_spoon.GetComponent<SpriteDrag> ().OnBeginDragAction += OnDragActionBegin;

			m_spoon.GetComponent<CollisionSpriteTool>().m_onHoverCollisions += delegate(Collider2D col) {
				m_bHover = true;
				Debug.Log("========================m_bHover======="+m_bHover);
			};
			m_spoon.GetComponent<CollisionSpriteTool>().m_onHoverOutCollisions += delegate(Collider2D col) {
				m_bHover = false;
				Debug.Log("========================m_bHover======="+m_bHover);
			};

			m_spoon.GetComponent<UIEffect> ().OnShowEnd += delegate(){
				// If the layer became inactive during the show, the effect is restarted instead of
				// enabling the spoon.
				if(!this.gameObject.activeSelf){
					m_spoon.GetComponent<UIEffect>().Restart();
					return;
				}
				m_spoon.GetComponent<SpriteDrag>().enabled = true;
				m_eatCount = 0;
				// The move guide appears once per OnStart, since OnStart clears m_guided.
				if(!m_guided){
					m_guided = true;
					GuideManager.Instance.ShowGuideMove(m_spoon.transform.position,m_drink.transform.position,true);
				}
			} ;


			AudioManager.Instance.PlaySoundEffect (SoundConifgs.Vo_cant_wait_try, 0.5f, 1);
		}
		
		// Update is called once per frame
		void Update () {
			
		}

		protected override void OnStart(){
			m_gameUI.GetComponent<GameUIManager> ().onClick += OnGameUIClick;
			m_eatCount = 0;
			m_guided = false;
			m_spoon.SetActive (true);
			m_spoon.GetComponent<UIEffect> ().show ();
			m_tapEat.SetActive (true);
			m_tapEat.GetComponent<UIEffect> ().delayShow (0.5f);
			m_spoonIn.GetComponent<SpriteRenderer> ().enabled = false;
			m_spoon.GetComponent<SortLayerManager> ().SetSortLayer ("Default");

			m_foodRender.gameObject.SetActive (true);
			m_foodRender.enabled = true;
			m_foodRender.ResetCanvas();
		}

		protected override void OnEnd(){
			m_gameUI.GetComponent<GameUIManager> ().onClick -= OnGameUIClick;
			m_spoonIn.GetComponent<SpriteRenderer> ().enabled = false;
			m_spoon.GetComponent<UIEffect> ().Restart ();
			m_tapEat.GetComponent<UIEffect> ().Restart ();
		}

		private void OnGameUIClick(GameObject go){
			string name = go.name;
			if (name == "Btn_Next") {
				// Clears the touch callbacks before the recipe shows; when the recipe disappears
				// the completion count is saved and ChooseScene replaces this scene.
				TouchManager.Instance.onFirstTouchBegan = null;
				TouchManager.Instance.onFirstTouchEnded = null;
				m_gameUI.GetComponent<GameUIManager> ().ShowButton ("Btn_EatAgain", false);
				m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_Back", false);
				m_recipy.SetActive (true);
				m_recipy.GetComponent<UIEffect> ().show ();
				m_recipy.GetComponent<RecipeLayer>().onRecipyDisappear = ()=>{
					UnlockManager.instance.SaveLvCompleteCount();
					MySceneManager.Instance.ReplaceScene("ChooseScene",0.0f,false);
				};
			}else if(name == "Btn_Back"){
				// Each bite sequence carries the id "eat", so this stops a bite in progress before
				// going back.
				DG.Tweening.DOTween.Kill("eat");
				m_gameUI.GetComponent<GameUIManager> ().ShowButton ("Btn_EatAgain", false);
				m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_Back", false);
				m_gameUI.GetComponent<GameUIManager> ().ShowButton ("Btn_Next", true);
				m_gameUI.GetComponent<GameUIManager> ().ShowButton ("Btn_Reset", true);
				m_spoonIn.GetComponent<SpriteRenderer> ().enabled = false;
				m_spoon.SetActive (false);
				GuideManager.Instance.RemoveAllGuides();
				m_foodRender.gameObject.SetActive (false);
				GoBack();

			}else if(name == "Btn_EatAgain"){
				AudioManager.Instance.PlaySoundEffect (SoundConifgs.Sound_click_button, 0, 1);
				m_gameUI.ShowButton("Btn_EatAgain", false);
				m_foodRender.ResetCanvas();
				// Dragging stays off until the spoon's show effect ends; OnShowEnd then enables it
				// and resets m_eatCount to 0.
				m_spoon.GetComponent<SpriteDrag>().enabled = false;
				m_spoon.GetComponent<UIEffect>().show();
				m_spoonIn.GetComponent<SpriteRenderer>().enabled = false;
				m_spoon.GetComponent<SortLayerManager>().SetSortLayer("Default");
			}
		}

		void OnDragActionBegin(SpriteDrag go)
		{
			m_spoon.GetComponent<SortLayerManager> ().SetSortLayer ("Tool");
		}

		//拖拽回调
		void OnDragActionEnd(SpriteDrag go)
		{
			
			if (!m_bHover) {
				return;
			}



			if (m_eatCount == 0) {
				if(m_tapEat.activeSelf){
					m_tapEat.transform.DOLocalMoveX (-9, 1).OnComplete (
						()=>{
						m_tapEat.SetActive(false);
					}
					);
				}
			}

			// Off for the whole bite so no new drag starts mid-animation; only the non-final bite
			// path turns it back on.
			m_spoon.GetComponent<SpriteDrag> ().enabled = false;
			Sequence animSeq = DOTween.Sequence ();
			animSeq.SetId ("eat");
			Vector3 offset;
			if (m_eatCount == 0) {
				offset = new Vector3 (0, 1.8f);
			} else {
				// With k = m_eatCount - 1 and integer division the spots pair up by row: k = 0
				// gives (0.5, 0.8), k = 1 gives (-0.5, 0.8), k = 2 gives (0.5, -0.2), k = 5 gives
				// (-0.5, -1.2).
				offset = new Vector3 (0.5f - 1 * ((m_eatCount - 1) % 2), 0.8f - 1 * ((m_eatCount - 1) / 2));
			}
			// The spoon aims at the bite spot plus (0.8, 1.5), while the draw point below uses the
			// same spot plus (-0.3, 0.5).
			Vector3 pos = m_drink.transform.position + offset + new Vector3 (0.8f, 1.5f,0);
			Debug.Log ("========================pos======="+pos);
			m_spoon.GetComponent<SortLayerManager> ().SetSortLayer ("Default");
			animSeq.Append (m_spoon.transform.DOMove (pos, 0.3f));
			animSeq.Append (m_spoon.transform.DORotate (new Vector3 (0, 0, -40), 0.3f));
			animSeq.AppendCallback (()=>{
				AudioManager.Instance.PlaySoundEffect (SoundConifgs.Sound_spoon_icecream, 0, 1);
				Camera cam = Camera.main;
				Vector3 screenPos = cam.WorldToScreenPoint(m_drink.transform.position + offset + new Vector3(-0.3f,0.5f,0));
				m_foodRender.ClickDraw(screenPos,null,null,1/m_foodRender.transform.localScale.x);
				m_spoonIn.GetComponent<SpriteRenderer>().enabled = true;
				m_spoonIn.transform.localPosition = -offset;
				m_spoon.GetComponent<SortLayerManager>().SetSortLayer("Tool");
				// This callback runs before m_eatCount is incremented, so the guide is removed on
				// the first bite only.
				if(m_eatCount == 0){
					GuideManager.Instance.RemoveAllGuides();
				}
			});
			animSeq.AppendInterval (0.5f);
			animSeq.Append (m_spoon.transform.DORotate (new Vector3(0,0,-20), 0.3f));
			animSeq.Append (m_spoon.transform.DOMove (new Vector3(0.5f,-1.2f,0),0.5f));
			animSeq.AppendInterval (0.5f);
			animSeq.AppendCallback (()=>{
				AudioManager.Instance.PlaySoundEffect (SoundConifgs.Sound_Eat_cream, 0, 1);
				m_spoonIn.GetComponent<SpriteRenderer>().enabled = false;
				GameObject particle;
				
				// A single particle object named eat_particle is created on the first bite and
				// reused after that.
				Transform particleTf = transform.Find("eat_particle");
				if(particleTf != null){
					particle = particleTf.gameObject;
				}else{
					particle = GameObject.Instantiate(Resources.Load("Prefab/Bit") as GameObject);
					particle.name = "eat_particle";
					particle.transform.SetParent(this.transform,false);
				}
				particle.transform.position = m_spoon.transform.Find("Triggle").position;
				particle.GetComponent<Particle2DSystem>().sortingLayerName = "UI";
				particle.GetComponent<Particle2DSystem>().Play();
				// The bite is counted only when its last callback runs, so every offset in this
				// bite used the earlier value.
				m_eatCount++;
				if(m_eatCount >= m_eatTotalNum){
					m_gameUI.GetComponent<GameUIManager> ().ShowButton ("Btn_Next", true);
					m_gameUI.GetComponent<GameUIManager> ().ShowButton ("Btn_EatAgain", true);
				}else{
					// Below the total the spoon returns to local (1.26, 1.38) and dragging resumes
					// on arrival; at the total it stays disabled.
					m_spoon.transform.DOLocalMove (new Vector3(1.26f,1.38f,0),0.5f).OnComplete (()=>{
						m_spoon.GetComponent<SortLayerManager>().SetSortLayer("Default");
						m_spoon.GetComponent<SpriteDrag> ().enabled = true;
					});
				}
				m_spoonIn.GetComponent<SpriteRenderer>().enabled = false;
			});
		}
	}
}
