/*
 * Lays out twelve juice machines, one per page of a PageView, and runs the filling step. Start
 * puts each machine under its page. The first four machines are always enabled; the rest are
 * enabled only when their index is in the unlock list. Start also hands the pages to a
 * RewardManager and shows Next once the drink finishes filling. Holding a handle pours only when
 * that machine's flavor matches the visible page. The new-flavor button stores the flavor and
 * pushes the juice-making scene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class FillCupLayer : BaseLayer {
	public GameObject m_scrollView;
	public Drink m_drink;
	public ScreenCaptureRect m_capture;
	/// <summary>
	/// Filled in page order, so m_machines[i] is the machine on page i + 1 with flavor i.
	/// </summary>
	private List<GameObject> m_machines;
	private bool m_click;
	public float m_machineScale= 100;
	/// <summary>
	/// Passed unchanged to OnNextStep when Next is pressed.
	/// </summary>
	public int m_nextIndex = -1;

	// Use this for initialization
	protected override void Start () {
		base.Start ();
		Debug.Log ("=====m_patternIndex==="+GameDatas.Instance.m_patternIndex);
		m_machines = new List<GameObject>();
		GameObject go = m_scrollView.GetComponent<PageView>().content.gameObject;


		int len = GameDatas.Instance.m_juiceUnlock.Count;

		m_capture.ClearAllCaptureTarget ();
		// Only the drink's juice transform is a capture target for the Capture(true) call made on
		// Next.
		m_capture.SetCaptureList(new Transform[]{m_drink.m_juice.transform});
		m_drink.UpdateCup (GameDatas.Instance.m_cupIndex);
		List<GameObject> allPage = new List<GameObject>();
		// Pages are named from Page1: i = 0 goes under Page1 and gets the material
		// JuiceMachineMask0 and flavor 0.
		for(int i=0;i<12;i++){
			Transform page = go.transform.Find("Page"+(i+1));
			
			GameObject item = Instantiate(Resources.Load("Prefab/JuiceMachine") as GameObject);
			item.transform.SetParent(page,false);
			item.name = "Machine";
			item.transform.localPosition = new Vector3(0, 0, 0);
			item.transform.localScale = new Vector3(m_machineScale,m_machineScale,m_machineScale);
			
			JuiceMachine juiceMachine = item.GetComponent<JuiceMachine>();
			juiceMachine.m_pathPre = "juice_machine/1/";
			juiceMachine.GetComponent<SpriteMask>().maskMaterials = new Material[]{Resources.Load("Material/JuiceMachineMask"+i) as Material};
			juiceMachine.m_juice.GetComponent<SpriteRenderer>().material = Resources.Load("Material/JuiceMachineMask"+i) as Material;
			juiceMachine.UpdateFlavor(i);
			juiceMachine.OnJuiceHandleDown = OnJuiceHandleDown;
			juiceMachine.OnJuiceHandleUp = OnJuiceHandleUp;
			juiceMachine.OnJuiceNewClick = OnJuiceNewClick;
			BaseObject baseObj = item.AddComponent<BaseObject>();
			baseObj.tag = i;
			// Indices 0 to 3 are always usable; from 4 up a machine is enabled only if its index
			// appears anywhere in m_juiceUnlock.
			if (i >= 4) {
				bool bEnable = false;
				for( int j=len-1;j>=0;j--){
					if(GameDatas.Instance.m_juiceUnlock[j] == i){
						bEnable = true;
						break;
					}
				}
				
				juiceMachine.SetMachineEnable (bEnable);
			} else {
				juiceMachine.SetMachineEnable(true);
			}
			
			m_machines.Add(item);

			// The RewardManager receives the page objects, not the machines, which is why the
			// handle callbacks pass the machine's parent.
			allPage.Add(item.transform.parent.gameObject);
		}
		
		RewardManager controller = this.gameObject.GetComponent <RewardManager>();
		if(controller != null)
		{
			controller.m_utils = allPage;
			controller.AddLock();
		}

		m_drink.onAddJuiceFinish = ()=>{
			m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_Next", true);
			AudioManager.Instance.PlaySoundEffect (SoundConifgs.Vo_good_job, 0, 1);
		};
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	protected override void OnStart(){
		GameDatas.Instance.m_juiceMachineGroup = 0;
		m_click = false;
		m_gameUI.GetComponent<GameUIManager> ().onClick += OnGameUIClick;
		m_scrollView.gameObject.SetActive(true);
		m_scrollView.GetComponent<UIEffect> ().show ();

		int flavor = GameDatas.Instance.m_flavorIndex;
		Debug.Log ("=====flavor==="+flavor);
		// For a flavor above 0 the view waits 1 s, turns to that page, then after another 1 s
		// enables its machine; the flavor must be below 12 to index m_machines.
		if(flavor > 0){
			Sequence seq = DOTween.Sequence();
			seq.AppendInterval(1);
			seq.AppendCallback(()=>{
				m_scrollView.GetComponent<PageView>().GotoPage(flavor,true);
			});
			seq.AppendInterval(1);
			seq.AppendCallback(()=>{
					GameObject obj = m_machines[flavor];
					if(obj){
						JuiceMachine juicemachine = obj.GetComponent<JuiceMachine>();
						juicemachine.SetMachineEnable(true);
					}
			});
		}

		AudioManager.Instance.PlaySoundEffect (SoundConifgs.Sound_slide_sight, 0.5f, 1);
		AudioManager.Instance.PlaySoundEffect (SoundConifgs.Vo_add_slushy_cup, 2.5f, 1);
	}
	
	protected override void OnEnd(){
		m_gameUI.GetComponent<GameUIManager> ().onClick -= OnGameUIClick;
		m_scrollView.gameObject.SetActive(false);
		m_scrollView.GetComponent<PageView> ().horizontal = true;
		m_scrollView.GetComponent<PageView>().GotoPage(0, true);
	}

	//New button press
	void OnJuiceHandleDown(GameObject go) {
		Debug.Log("=====OnJuiceHandleDown===");
		
		RewardManager controller = this.gameObject.GetComponent <RewardManager>();
		if(controller != null)
		{
			Debug.Log("============name========"+go.transform.parent.name);
			// A true result means the RewardManager took the press, so no sound or pouring starts.
			bool ret = controller.Requeset(go.transform.parent.gameObject, 0);
			Debug.Log("======request==="+ret);
			if(ret )
			{
				return;
			}
			
		}

		AudioManager.Instance.PlaySoundEffect (SoundConifgs.Sound_press_keyboard, 0, 1);
		AudioManager.Instance.PlaySoundEffect (SoundConifgs.GreateChoice (), 0.5f, 1);
		JuiceMachine juiceMachine = go.GetComponent<JuiceMachine>();
		var flavorTag = juiceMachine.flavorIndex;
		var pageIndex = m_scrollView.GetComponent<PageView> ().currentPage;
		Debug.Log ("=====flavorTag======pageIndex==="+flavorTag+"======="+pageIndex);
		// The drink is filled only when the pressed machine's flavor equals the current page; the
		// machine's own animation starts either way.
		if (flavorTag == pageIndex) {
			m_drink.AddJuice (flavorTag,0.01f);
		}
		juiceMachine.DoStartAddJuice ();
	}

	void OnJuiceHandleUp(GameObject go) {
		m_drink.StopAddJuice();
	}

	//OK button response
	void OnJuiceNewClick(GameObject go) {
		// Blocks a second scene push once a press has been accepted.
		if (m_click) {
			return;
		}

		RewardManager controller = this.gameObject.GetComponent <RewardManager>();
		if(controller != null)
		{
			bool ret = controller.Requeset(go.transform.parent.gameObject, 0);
			Debug.Log("======request==="+ret);
			if(ret )
			{
				return;
			}
			
		}

		m_click = true;
		AudioManager.Instance.PlaySoundEffect (SoundConifgs.Sound_click_button, 0, 1);
		AudioManager.Instance.PlaySoundEffect (SoundConifgs.Vo_start_new_flavor, 0.5f, 1);
		GameDatas.Instance.m_flavorIndex = go.GetComponent<BaseObject>().tag;

		// The layer is hidden and saved as m_preSceneObj before MakeJuiceScene is pushed.
		this.gameObject.SetActive (false);
		GameDatas.Instance.m_preSceneObj = this.gameObject;
		MySceneManager.Instance.PushScene ("MakeJuiceScene", 0);
	}

	private void OnGameUIClick(GameObject go){
		string name = go.name;
		if (name == "Btn_Next") {
			Debug.Log("=====FillCupLayer====OnGameUIClick=");
			m_scrollView.gameObject.SetActive(false);
			// Capture runs after the scroll view is hidden and before OnNextStep is called with a
			// 0.1 delay.
			m_capture.Capture(true);
			OnNextStep(0.1f,m_nextIndex);
		}
	}
}
