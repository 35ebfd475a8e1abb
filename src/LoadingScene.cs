/*
 * Persistent loading screen with a cycling four-dot indicator. A caller must run ShowLoading as a
 * coroutine: it fades the canvas group in after delay, raises OnLoadStart and, with isAutoLoad,
 * runs LoadScene. LoadScene loads nextScene, unloads unused assets, raises OnLoadEnd, then fades
 * the screen out and destroys it through RemoveLoading. Update logs progress while m_ao is set.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using DG;
using DG.Tweening;
using System;

/// <summary>
/// 全局loading 加载页面，加载场景
/// </summary>
public class LoadingScene : MonoBehaviour {
	
	public event Action OnLoadStart;
	public event Action OnLoading;
	public event Action OnLoadEnd;
	public event Action OnRemoved;

	public CanvasGroup group;
	public float delay;

	public string nextScene;
	public bool isAutoLoad;
    public Transform points;

	public float tweenTime =0.5f;
	public bool IsShowLoading = true;
	private AsyncOperation m_ao;
    public AsyncOperation asyncOperation
    {
        get
        {
            return m_ao;
        }
    }
	private void Awake () {
		DontDestroyOnLoad (gameObject);
	}

    /// <summary>
    /// Starts above 3 so the first tick hides every dot and resets to 0.
    /// </summary>
    int childIndex = 4;
    void Start()
    {
        StartCoroutine(showPoints());
    }

    IEnumerator showPoints()
    {
        while (true)
        {
            // Each 0.1 s tick either hides all dots or shows the next of children 0 to 3, so a
            // round takes 0.5 s; points needs at least four children.
            if (childIndex > 3)
            {
                foreach (Transform item in points)
                {
                    item.gameObject.SetActive(false);
                }
                childIndex = 0;
            }
            else
            {
                points.GetChild(childIndex).gameObject.SetActive(true);
                childIndex++;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

	public IEnumerator ShowLoading(){
		group.alpha = 0;
		yield return new WaitForSeconds (delay);
		// With IsShowLoading false the group stays at alpha 0 but the events still fire.
		if(IsShowLoading)
			yield return group.DOFade (1, tweenTime).WaitForCompletion();

		if (OnLoadStart != null) {
			OnLoadStart ();
		}
		if (isAutoLoad) {
			StartCoroutine (LoadScene ());
		}
	}

	public IEnumerator LoadScene () {		                                                                 
		  	                                                                  
		if (OnLoading != null) {                                                 
			OnLoading ();                                                           
		}                                                                            
		m_ao = SceneManager.LoadSceneAsync(nextScene,LoadSceneMode.Single);
		while(!m_ao.isDone) {                                                        
			yield return 0;                                                     
		}                                                                            
		// Cleared so Update stops logging and can reach its second branch.
		m_ao = null;                                                                 
		Resources.UnloadUnusedAssets ();		
		if (OnLoadEnd != null) {                                                 
			OnLoadEnd ();                                                            
		}                                                                            
		if (isAutoLoad) {
			StartCoroutine (RemoveLoading ());
		}                                                                            
	}    

	public IEnumerator RemoveLoading() {
		// Waits 0.2 s, then fades out over tweenTime, 0.5 s by default.
		yield return group.DOFade (0, tweenTime).SetDelay(.2f).WaitForCompletion();
		doRemoveLoading ();
	} 

	public void doRemoveLoading(){
		// Destroy is deferred to the end of the frame, so OnRemoved handlers still run with the
		// object present.
		Destroy (gameObject);  
		if(OnRemoved != null){
			OnRemoved();
		}
	}

	void Update() {
		if (m_ao != null) {
			print ("Loading scene ..." + m_ao.progress);                
		} else if (!string.IsNullOrEmpty(nextScene) && PluginManager.Instance.isIap) {
			Destroy (gameObject);
		}
	}            
}
