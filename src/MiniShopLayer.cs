/*
 * Small shop panel whose six buttons share one click handler that chooses an action from the tag
 * on each button's BaseObject. The actions are base-class purchases, opening the full shop, a
 * rewarded ad or closing. Start shows either the decoration pack or the food pack, depending on
 * m_isDec. A rewarded ad that is not skipped, or any watch-video click in the editor, raises
 * unlockAction(true), and the panel is then destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MiniShopLayer : ShopPopUpController
{
	public GameObject m_fullPack;
	public GameObject m_decPack; 
	public GameObject m_foodPack;
	public GameObject m_shopPack;
	public GameObject m_getFreePack;
	public GameObject m_close;
	/// <summary>
	/// Read only in Start, so changing IsDec later does not swap which pack is visible.
	/// </summary>
	public bool m_isDec =true;
	/// <summary>
	/// Set to false only on close, after which every click is ignored.
	/// </summary>
	public bool m_btnEnable = true;
	public event Action<bool> unlockAction;
	protected override void Start()
	{
		base.Start();

		EventTriggerListener.Get (m_fullPack).OnClick += OnClickCallback;
		EventTriggerListener.Get (m_decPack).OnClick += OnClickCallback;
		EventTriggerListener.Get (m_foodPack).OnClick += OnClickCallback;
		EventTriggerListener.Get (m_shopPack).OnClick += OnClickCallback;
		EventTriggerListener.Get (m_getFreePack).OnClick += OnClickCallback;
		EventTriggerListener.Get (m_close).OnClick += OnClickCallback;
		if(m_isDec){
			m_foodPack.SetActive(false);
		}else {
			m_decPack.SetActive(false);
		}

	}

	// Update is called once per frame
	void Update () {
	
	}

	public void DisableEvent()
	{
						
	}

	public bool IsDec
	{
		get
		{
			return m_isDec;
		}
		set
		{
			m_isDec = value;
			Debug.Log ("============m_isDec======"+m_isDec);
		}

	}

	/// <summary>
	/// Tags: 0 buy all, 1 food, 2 decoration, 3 open the full shop, 4 rewarded video, 5 close; any
	/// other tag does nothing.
	/// </summary>
	void OnClickCallback(GameObject go ,UnityEngine.EventSystems.PointerEventData eventData)
	{	
		Debug.Log ("============OnClickCallback======");
		if (!m_btnEnable) {
			return;
		}
		int tag = go.GetComponent<BaseObject> ().tag;
		Debug.Log ("============tag======"+tag);
		if (tag == 5) {
			m_btnEnable = false;
			OnClickClose ();
		} else if (tag == 4) {
			OnClikWatchVideo ();
		}else if (tag == 3) {
			// The full shop is placed under this panel's parent, so it stays on screen after this
			// panel closes.
			GameObject sl = GameObject.Instantiate(Resources.Load("Prefab/ShopLayer") as GameObject);
			sl.transform.SetParent(this.transform.parent,false);
			OnClickClose();
		}else if (tag == 0) {
			OnClickShopBuyAll ();
		}else if (tag == 1) {
			OnClickShopBuyFood ();
		}else if (tag == 2) {
			OnClickShopBuyDecoration ();
		}
	}

	void OnClikWatchVideo()
	{
		// In the editor no ad is shown; the unlock is granted at once.
		if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor) {
			AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_Unlock,1,0.1f);
			if (unlockAction!=null)
			{
				unlockAction.Invoke(true);
			}
			GameObject.Destroy(this.gameObject);
			return;
		}
		if (!PluginManager.netAvailable) {
			AlertPopUp alert = AlertPopUp.CreateAlert ();
			alert.Show ("Sorry! There is problem with internet connection, please try it later.");
			// onOpen is a base-class member called after the offline alert is shown.
			onOpen ();
		} else {
            RectTransform prefabs = Resources.Load<RectTransform>("Prefab/RewardAds");
            if (prefabs)
            {
                Transform alert = GameObject.Instantiate<RectTransform>(prefabs);
                RewardAds ra = alert.GetComponent<RewardAds>();
                // OnReward is subscribed before the ad panel is placed under /Canvas.
                ra.OnReward += OnReward;
                alert.SetParent(GameObject.Find("/Canvas").transform, false);
            }
		}
	}

	/// <summary>
	/// Background music goes back to full volume and the panel is destroyed in every case; only an
	/// ad that was not skipped raises the unlock.
	/// </summary>
	void OnReward(string itemName, int amount, bool isSkipped)
	{
		AudioManager.Instance.bgMusicVolume = 1;
		AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_Unlock,1,0.1f);
		if (!isSkipped) {
			if (unlockAction!=null)
			{
				unlockAction.Invoke(true);
			}
		}
		GameObject.Destroy(this.gameObject);
	}

}
