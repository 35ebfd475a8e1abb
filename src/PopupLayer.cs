/*
 * Yes/no alert that shows a message and reports the answer through OnCallBack: true for yes, false
 * for no or Disapear. It then plays a sound and hands the disappear animation to the UIEffect on
 * the same object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class PopupLayer : MonoBehaviour {
	
	public event Action<bool> OnCallBack;


	public RectTransform bg;
	public RectTransform root;
	public Text txtInfo;

	public Image btnYES;
	public Image btnNo;

	/// <summary>
	/// Cleared by Close, so a second click while the alert is going away does nothing.
	/// </summary>
	private bool btnClickEnable = true;

	// Use this for initialization
	void Start () {

		AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_popup,0.5f,1);
		Messenger.DispatchEvent("event_popup");
		EventTriggerListener.Get(btnYES.gameObject).OnClick += OnClickYES;
		EventTriggerListener.Get(btnNo.gameObject).OnClick += OnClickNO;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void UpdateTexte(string info)
	{
		// A null or empty string leaves the current text in place.
		if (!String.IsNullOrEmpty(info))
			txtInfo.text = info;
	}

	public void UpdateSize(Vector2 size)
	{
		bg.sizeDelta = size;
		// The text box is kept at 80% of the background, e.g. 500x500 gives 400x400.
		txtInfo.rectTransform.sizeDelta =  size * 0.8f;

	}

	/// <summary>
	/// Dismisses with a false answer without checking btnClickEnable.
	/// </summary>
	public void Disapear()
	{
		AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_click_button,0,1);
		if (OnCallBack != null) 
		{
			OnCallBack(false);
		}
		Close();
	}

	public void OnClickYES(GameObject go ,PointerEventData eventData)
	{
		// Clicks are ignored while the component is disabled or the alert is closing.
		if (enabled && btnClickEnable)
		{	
			AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_click_button,0,1);
			if (OnCallBack != null) 
			{
				OnCallBack(true);
			}			
			Close();
		}
	}

	public void OnClickNO(GameObject go ,PointerEventData eventData)
	{
		if (enabled && btnClickEnable)
		{	
			AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_click_button,0,1);
			if (OnCallBack != null) 
			{
				OnCallBack(false);
			}		
			Close();
		}
	}

	void Close()
	{
		btnClickEnable = false;
		AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_popup,0.5f,1);
		gameObject.GetComponent<UIEffect>().disAppear(true);

	}

	/// <summary>
	/// Builds a new alert on each call, with no single-alert check; returns null when the prefab is
	/// missing.
	/// </summary>
	public static PopupLayer CreateAlert()
	{
		RectTransform prefabs = Resources.Load<RectTransform>("Prefab/PopupLayer");
		if (prefabs)
		{
			RectTransform alert = GameObject.Instantiate<RectTransform>(prefabs);
			alert.SetParent(GameObject.Find("/Canvas").transform, false);
			alert.localScale = Vector3.one;
			alert.localPosition = Vector3.zero;
			return alert.GetComponent<PopupLayer>();
		}
		return null;
	}
}
