/*
 * Base for a step's content object. When enabled, it looks up the GameUILayer manager under
 * /Canvas and the page manager on /SceneController if they aren't set, then calls the OnStart
 * hook; disabling it calls OnEnd. Subclasses move forward or back through the page manager.
 */
using UnityEngine;
using System.Collections;

public class BaseLayer : MonoBehaviour 
{
	protected GameObject m_canvas;
	public GameUIManager m_gameUI;
	public BasePageManager m_sceneManager;

	protected virtual void Start()
	{
		Debug.Log("==========================onStart=="+this.gameObject.name);
	}

	void Update()
	{
	}

	protected virtual void OnEnable()
	{
		if (m_gameUI == null) {
			m_canvas = GameObject.Find ("/Canvas");
			m_gameUI = m_canvas.transform.Find ("GameUILayer").GetComponent <GameUIManager> ();
		}
		if (m_sceneManager == null) {
			GameObject obj = GameObject.Find ("/SceneController");
			if (obj) {
				m_sceneManager = obj.GetComponent <BasePageManager> ();
			}
		}
		OnStart ();
	}

	protected virtual void OnDisable()
	{
		OnEnd ();
	}

	/// <summary>
	/// The default step of -1 asks FinishByStep for a plain advance instead of a jump.
	/// </summary>
	protected virtual void OnNextStep(float delay = 1, int step = -1)
	{
		m_sceneManager.FinishByStep (delay,step);
	}

	protected virtual void GoBack()
	{
		m_sceneManager.GoBack ();
	}

	protected virtual void OnStart(){
	}

	protected virtual void OnEnd(){
	}

	IEnumerator StartDelay(float delay)
	{
		yield return new WaitForSeconds (delay);
		OnStart ();
	}
}
