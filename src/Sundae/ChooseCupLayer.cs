/*
 * Lets the player pick a cup from a CupScrollView. A new pick puts the OK mark on the tapped item
 * and stores the cup index in GameDatas. It slides any previous cup 15 units right and destroys
 * it, then slides a freshly built cup in from x = 15 and shows Next. Taps are blocked until the
 * new cup arrives. Next hides the list and calls OnNextStep.
 */
using UnityEngine;
using DG.Tweening;

namespace Sundae
{
	public class ChooseCupLayer : BaseLayer
	{
		public CupScrollView m_scrollview;
		public GameObject m_ok;
		private GameObject m_cup;
		/// <summary>
		/// -1 means nothing is picked yet, so the first tap is never treated as a repeat.
		/// </summary>
		private int m_cupIndex = -1;
		private bool canTouch = true;



		protected override void Start()
		{
			base.Start ();

			m_scrollview.onCupClick += OnCupClick;

			AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_sundae_lovely, 0.5f, 1);
			AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_make_icy_slushy_cream, 3, 1);

		}

		void Update(){

		}

		protected override void OnStart(){
			m_scrollview.gameObject.SetActive (true);
			m_scrollview.GetComponent<UIEffect> ().show ();

			AudioManager.Instance.PlaySoundEffect (SoundConifgs.Sound_slide_sight, 0, 1);

			m_gameUI.GetComponent<GameUIManager> ().onClick += OnGameUIClick;
		}

		protected override void OnEnd(){
			m_gameUI.GetComponent<GameUIManager> ().onClick -= OnGameUIClick;
			m_scrollview.gameObject.SetActive (false);
		}


		//选择容器
		public void OnCupClick(GameObject go, int index){
			if (m_cupIndex == index)
				return;
			
			if (!canTouch)
				return;
			
			// Stays false until the new cup's slide completes, so quick taps cannot start
			// overlapping slides.
			canTouch = false;
			
			AudioManager.Instance.PlaySoundEffect (SoundConifgs.Sound_open_glass_cover, 0, 1);
			AudioManager.Instance.PlaySoundEffect (SoundConifgs.Vo_great_choice, 0.5f, 1);

			RewardManager controller = this.gameObject.GetComponent <RewardManager>();
			if(controller != null)
			{
				bool ret = controller.Requeset(go.gameObject, go.GetComponent<BaseObject>().tag);
				if(ret )
				{
					// When the reward manager takes the request, the pick stops here and is not
					// applied; no cup slides in, so taps are let in again.
					canTouch = true;
					return;
				}
				
			}
			
			
			m_ok.SetActive (true);
			m_ok.GetComponent<ScaleEffect> ().show ();
			// The OK mark is reparented onto the tapped item and centered on it.
			m_ok.transform.SetParent (go.transform);
			m_ok.transform.localPosition = Vector3.zero;
			int tag = go.GetComponent<BaseObject> ().tag;
			Debug.Log ("====choose===="+tag);
			// The tag is the cell index set by CupScrollView; FillCupLayer reads this value to
			// draw the drink's cup.
			GameDatas.Instance.m_cupIndex = tag;
			m_cupIndex = index;
			
			if(m_cup){
				// The lambda captures oldCup, not the field, because m_cup is replaced below before
				// the tween completes.
				GameObject oldCup = m_cup;
				m_cup.transform.DOMoveX (m_cup.transform.position.x + 15,0.5f).OnComplete (
					()=>{Destroy(oldCup);}
				);
				
			}
			m_cup = Instantiate(Resources.Load("Prefab/UISundaeCup") as GameObject);
			
			
			m_cup.GetComponent<UICup> ().m_cupPath = "sundae/cup/cup";
			m_cup.GetComponent<UICup> ().m_cupFrontSuf = "_1";
			m_cup.GetComponent<UICup> ().m_cupBackSuf = "_0";
			m_cup.GetComponent<UICup> ().UpdateCup (index);
			
			m_cup.transform.SetParent (this.transform, false);
			// The cup starts at x = 15 and moves by -15 over 0.5 s, ending at x = 0; taps are
			// accepted again after that.
			m_cup.transform.position =  new Vector3 (15,-1.5f,0);
			m_cup.transform.DOMoveX (m_cup.transform.position.x - 15, 0.5f).OnComplete (
				()=>{canTouch = true;}
			);
			
			m_gameUI.ShowButton("Btn_Next", true);
		}


		private void OnGameUIClick(GameObject go){
			string name = go.name;
			if (name == "Btn_Next") {
				m_scrollview.gameObject.SetActive(false);
				OnNextStep(1,-1);
			}
		}
	}
}
