/*
 * Lets the player pick a cream flavor from a paged scroll view of cream machines and pipe it onto
 * the drink. Start builds ten machines, one per page, hands the pages to an optional RewardManager
 * to lock, and routes each handle press to OnJuiceHandleDown. That handler first lets the reward
 * manager take the press. It then pipes cream only if the pressed machine's flavor equals the
 * current page, grows the cream sprite on the drink top, and moves to the next step.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

namespace SundaePage{
	public class AddCreamLayer : BaseLayer {
		public GameObject m_scrollView;
		public Drink m_drink;
		public float m_machineScale = 100f;
	    private List<GameObject> m_machines;
		private bool m_click = false;
		private int m_count = 0;
		private int m_curStep = 0;
	    private GameObject m_creamPrefab;

		protected override void Start() {
			base.Start();
			Debug.Log("=====m_patternIndex==="+GameDatas.Instance.m_patternIndex);

	 		m_machines = new List<GameObject>();
	 		GameObject content = m_scrollView.GetComponent<PageView>().content.gameObject;

	 		int count = GameDatas.Instance.m_juiceUnlock.Count;
	 		m_creamPrefab = Resources.Load("Prefab/Cream") as GameObject;
	 		List<GameObject> utils = new List<GameObject>();
	 		// Machine i goes on page Page(i+1) with flavor i and BaseObject tag i. Its page object
	 		// is collected for the reward manager.
	 		for(int i = 0; i < 10; i++) {
				Transform page = content.transform.Find("Page"+(i+1));
				
	 			GameObject machine = GameObject.Instantiate(Resources.Load("Prefab/CreamMachine") as GameObject);
	 			machine.transform.SetParent(page,false);
	 			machine.name = "Machine";
	 			machine.transform.localPosition = new Vector3(0,0,0);
				// Uniform scale from m_machineScale, 100 unless set in the inspector.
				machine.transform.localScale = new Vector3(m_machineScale,m_machineScale,m_machineScale);
	 			CreamMachine mac = machine.GetComponent<CreamMachine>();
				mac.m_pathPre = "cream_machine/machine2/";
				mac.m_streamPathPre = "cream_machine/cream2/";
	 			mac.UpdateFlavor(i);
	 			mac.OnJuiceHandleDown = OnJuiceHandleDown;
	 			machine.AddComponent<BaseObject>().tag = i;
	 			mac.SetMachineEnable(true);
	 			m_machines.Add(machine);
	 			utils.Add(machine.transform.parent.gameObject);
	 		}
	 		RewardManager reward = this.gameObject.GetComponent<RewardManager>();
	 		if(reward != null) {
	 			reward.m_utils = utils;
	 			reward.AddLock();
	 		}
	 		AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_tool_slide,0f);
	 		AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_so_many_flavors,0.5f);
	 	}

	 	void Update () {

	 		
	 	}
	 	protected override void OnStart() {
	 		m_drink.gameObject.SetActive(true);
			m_drink.GetComponent<UIEffect>().show();
			
			m_scrollView.gameObject.SetActive(true);
			m_scrollView.GetComponent<UIEffect>().show();
	 	}

	 	protected override void OnEnd() {
	 		
	 	}

	 	private void OnJuiceHandleDown(GameObject go) {
	 		Debug.Log("=====OnJuiceHandleDown===");
	 		RewardManager reward = this.gameObject.GetComponent<RewardManager>();
	 		if(reward != null) {
	 			Debug.Log("============name========"+go.transform.parent.name);
				// When Requeset returns true, the press is taken by the reward manager and no
				// cream is added.
				bool request = reward.Requeset(go.transform.parent.gameObject,0);
		        Debug.Log("======request==="+request);
		        if(request) {
		            return;
		        }
	 		}
			AudioManager.Instance.PlaySoundEffect(SoundConifgs.GreateChoice(),0.5f);
	 		CreamMachine juiceMachine = go.GetComponent<CreamMachine>();
	 		int flavorTag = juiceMachine.flavorIndex;
	 		int pageIndex = m_scrollView.GetComponent<PageView>().currentPage;
	 		Debug.Log("=====flavorTag======pageIndex==="+flavorTag +"======="+pageIndex);
	 		// Flavor i sits on page i, so this only passes for the machine on the page now shown.
	 		// Otherwise StopAddCream runs after one second.
	 		if(flavorTag == pageIndex) {
				int childCount = m_drink.m_juice.transform.childCount;
				// The stream offset grows by 0.5 per juice layer, e.g. three children give 1.5.
				juiceMachine.m_streamMoveDelt = 0.5f*childCount;
				juiceMachine.DoStartAddCream();
				// Paging is disabled so the page cannot change while cream is added.
				m_scrollView.GetComponent<PageView>().horizontal = false;
				
	 			GameObject topAdd = m_drink.m_top.transform.Find("cream").gameObject;
				// Page 0 loads cream2/1.png. The cream starts at scale zero, fades in over 0.3 s,
				// and grows to full size over 1 s after a 0.5 s delay.
				StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets,"cream_machine/cream2/"+(pageIndex+1)+".png",topAdd));
				topAdd.transform.localScale = Vector3.zero;
				
	 			topAdd.GetComponent<SpriteRenderer>().DOFade(1,0.3f);
	 			topAdd.transform.DOScale(1, 1f).OnComplete(()=> {
					juiceMachine.StopAddCream();
					m_scrollView.GetComponent<UIEffect>().disAppear(true);

					AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_well_done);
					OnNextStep(1);
	 			}).SetDelay(0.5f);
	 		} else {
	 			Sequence seq = DOTween.Sequence();
	 			seq.PrependInterval(1f);
	 			seq.AppendCallback(()=> {
	 				juiceMachine.StopAddCream();
	 			});
	 		}
	 	}
	}
}
