/*
 * Shows a message popup built from a prefab: CreateAlert loads it from Resources, parents it under
 * a canvas and returns its component, and the caller then passes the text to Show. Pressing the
 * close button runs onClose once and disables the component so later presses do nothing, then
 * plays the view's disappear effect.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class AlertPopUp: SoundView
{
	public Text txtInfo;

	private ViewEffect m_viewEffect;

	// Use this for initialization
	void Start () {
		EventTriggerListener.Get(transform.Find("Content/ButtonClose").gameObject).OnDown += (GameObject go, UnityEngine.EventSystems.PointerEventData eventData)=>{

			OnClickClose();
		};

		m_viewEffect = this.GetComponent<ViewEffect>();
		m_viewEffect.delayShow(0.1f);
	}

	public void Show(string info)
	{
		txtInfo.text = info;
	}

	public void OnClickClose()
	{
		if(enabled == true)
		{
			onClose();

			enabled = false;
			m_viewEffect.disAppear(true);
		}

	}


	/// <summary>
	/// 确保弹出此对话框时对话框处于所有节点最高上面(UnityScene 和 unitySubScene)
	/// </summary>
	/// <returns>The alert.</returns>
	public static AlertPopUp CreateAlert()
	{
		RectTransform prefab = Resources.Load<RectTransform>("AlertPopUp");
		if(prefab)
		{
			// Takes the root object named "Canvas" in the last loaded scene, and falls back to any
			// active "Canvas" in the hierarchy.
			int n = SceneManager.sceneCount;
			//只需要处理最后一个Scene UnityScene or UnitySubScene
			Scene tScene =SceneManager.GetSceneAt(n - 1);
			GameObject canvas = null;
			GameObject[] objs = tScene.GetRootGameObjects();
			foreach(GameObject g in objs)
			{
				if(g.name == "Canvas")
				{
					canvas = g;
					break;
				}
			}


			if(canvas == null)
				canvas = GameObject.Find("Canvas");

			RectTransform alert = Instantiate(prefab);
			alert.SetParent(canvas.transform);
			alert.localScale = Vector3.one;
			alert.localPosition = Vector3.zero;

			return alert.GetComponent<AlertPopUp>();
		}
		// Returns null when the prefab cannot be loaded.
		return null;
	}

}
