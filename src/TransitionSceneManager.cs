/*
 * Loads the scene named in static m_nextScene as a single scene shortly after start.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class TransitionSceneManager : MonoBehaviour {

	public GameObject m_bgSprite;

	public static string m_nextScene;

	public float m_duration = 1.0f;
	void Start () {
		StartCoroutine ("GoNext");
	}
	
	void Update () {
	
	}

	IEnumerator GoNext()
	{
		yield return new WaitForSeconds(0.01f);
		// An empty or null name leaves the current scene in place.
		if (!string.IsNullOrEmpty (m_nextScene)) {
			SceneManager.LoadSceneAsync (m_nextScene, LoadSceneMode.Single);
		}
	}
}
