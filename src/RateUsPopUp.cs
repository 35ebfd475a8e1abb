/*
 * Rate-us panel. The rate button records that the player rated and calls the SDK's rateUs. The why
 * button opens a PopupLayer whose yes does the same and whose no resets the level-complete count.
 * Both buttons then close this panel through its UIEffect.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RateUsPopUp : MonoBehaviour {
	
	public Image bg;
	public Image btnRateus;
	public Image btnWhy;
	public Image btnClose;
	public Image root;
	bool btnClickEnable = true;

	protected void Start () {
		// The close button is hidden at start, so its handler runs only if something shows it
		// again.
		btnClose.gameObject.SetActive(false);
		EventTriggerListener.Get(btnWhy.gameObject).OnClick += OnClickWhy;
		EventTriggerListener.Get(btnRateus.gameObject).OnClick += OnClickRateUs;
		EventTriggerListener.Get(btnClose.gameObject).OnClick += OnClickClose;

	}

	public void OnClickClose(GameObject go ,PointerEventData eventData)
	{
		gameObject.GetComponent<UIEffect>().disAppear(true);
	}

	public void OnClickRateUs(GameObject go ,PointerEventData eventData)
	{	
		if (!btnClickEnable) {
			return;
		}
		btnClickEnable = false;
		if (enabled)
		{	
			UnlockManager.instance.SaveRateused();
			PluginManager.Instance.internalSDk.rateUs();	
		}
		// The flag is re-enabled here, but Close clears it again straight away, so the panel stays
		// locked while it disappears.
		btnClickEnable = true;
		Close();
	}
	public void OnClickWhy(GameObject go ,PointerEventData eventData)
	{
		if (!btnClickEnable) {
			return;
		}
		btnClickEnable = false;
		PopupLayer popup = PopupLayer.CreateAlert();
		popup.UpdateTexte("Your suggestion and comments will be taken into consideration for our next app.");
		popup.UpdateSize(new Vector2(500,500));
		// The alert's answer arrives after this panel has begun closing; it re-enables
		// btnClickEnable whichever button was pressed.
		popup.OnCallBack +=  confirmed=>
		{
			Debug.Log("====================confirm=========");
			if(confirmed)
			{
				UnlockManager.instance.SaveRateused();
				PluginManager.Instance.internalSDk.rateUs();
			}else{
				UnlockManager.instance.ResetLvCompleteCount();
			}
			btnClickEnable = true;
		}; 
		Close();
	}
		
	private void Close()
	{
		btnClickEnable = false;
		AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_popup,0.5f,1);
		gameObject.GetComponent<UIEffect>().disAppear(true);

	}

	/// <summary>
	/// Builds a new panel from the RateusLayer prefab under /Canvas on each call; returns null when
	/// the prefab is missing.
	/// </summary>
	public static RateUsPopUp CreateAlert()
	{
		RectTransform prefabs = Resources.Load<RectTransform>("Prefab/RateusLayer");
		if (prefabs)
		{
			RectTransform alert = GameObject.Instantiate<RectTransform>(prefabs);
			alert.SetParent(GameObject.Find("/Canvas").transform, false);
			alert.localScale = Vector3.one;
			alert.localPosition = Vector3.zero;
			return alert.GetComponent<RateUsPopUp>();
		}
		return null;
	}
}
