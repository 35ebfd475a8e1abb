/*
 * Adds the LaunchPage scene on top of this one at startup.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class EmptySceneManager : MonoBehaviour
{
	void Start()
	{
		SceneManager.LoadSceneAsync ("LaunchPage", LoadSceneMode.Additive);
	}

	void Update()
	{
	
	}
}
