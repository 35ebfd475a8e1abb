/*
 * Full shop panel whose six buttons share one click handler that chooses an action from the tag on
 * each button's BaseObject: 0 buy all, 1 food, 2 decoration, 3 remove ads, 4 restore, 5 close.
 * Purchases, restore and closing are methods of the ShopPopUpController base.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopLayer : ShopPopUpController
{
	public GameObject m_fullPack;
	public GameObject m_decPack; 
	public GameObject m_foodPack;
	public GameObject m_adsPack;
	public GameObject m_restorePack;
	public GameObject m_close;
	/// <summary>
	/// Set to false only when closing, after which every click is ignored.
	/// </summary>
	public bool m_btnEnable = true;

	protected override void Start()
	{
		base.Start();

		EventTriggerListener.Get (m_fullPack).OnClick += OnClickCallback;
		EventTriggerListener.Get (m_decPack).OnClick += OnClickCallback;
		EventTriggerListener.Get (m_foodPack).OnClick += OnClickCallback;
		EventTriggerListener.Get (m_adsPack).OnClick += OnClickCallback;
		EventTriggerListener.Get (m_restorePack).OnClick += OnClickCallback;
		EventTriggerListener.Get (m_close).OnClick += OnClickCallback;

	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnClickCallback(GameObject go , UnityEngine.EventSystems.PointerEventData eventData)
	{	

		if (!m_btnEnable) {
			return;
		}
		int tag = go.GetComponent<BaseObject> ().tag;
		Debug.Log ("====on shop button click  " + tag);
		if (tag == 5) {
			// Buttons are disabled before closing, so later clicks on this panel are ignored.
			m_btnEnable = false;
			OnClickClose ();
		}else if (tag == 4) {
			OnClickShopRestore();
		} else if (tag == 0) {
			OnClickShopBuyAll ();
		} else if (tag == 1) {
			OnClickShopBuyFood ();
		} else if (tag == 2) {
			OnClickShopBuyDecoration ();
		} else if (tag == 3) {
			OnClickShopBuyAds ();		
		}
	}
}
