/*
 * Persistent loading overlay kept as a single live instance in current. Create or Instance returns
 * that instance or instantiates the Loading2 prefab, whose Awake registers itself and survives
 * scene loads. Start waits delay, starts the studio animation and sounds, raises OnLoadStart and,
 * when nextScene is set, runs LoadNextScene. That coroutine swaps to the LoadingPage scene, holds
 * it, then loads nextScene and raises OnLoadEnd, leaving the overlay up until Remove fades and
 * destroys it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using UnityEngine.SceneManagement;
using DG;
using DG.Tweening;

public class Loading : MonoBehaviour
{
	/// <summary>
	/// Awake sets it, RemoveAnim clears it, and Create returns it while it is set.
	/// </summary>
	public static Loading current;   

	public Canvas canvas;

	public event Action<Loading> OnLoadStart;
	public event Action<Loading> OnLoading;
	public event Action<Loading> OnLoadEnd;
	public event Action<Loading> OnRemoved;

	public static string prevSceneName = string.Empty;

	public Image block;
	public GameObject content;

	public float delay;
	public float nextDelay;
	public string nextScene;
	public bool isLaunchLoading;
	private AsyncOperation m_ao;

	public static Loading Instance {
		get {                                                                    
			// Awake runs during Instantiate for an active prefab, so current is already set when
			// this returns.
			if (current == null) {                                                                
				GameObject obj = Instantiate (Resources.Load ("Prefab/Loading2")) as GameObject;                     
				obj.name = "[Loading]";
				return obj.GetComponent<Loading>();
			} else {
				return current;                                                                        
			}                                                                        
		}
	}

	private Image m_canvasBlock;

	public GameObject studioAnim;
	public float tweenTime =0.1f;
	public Image bgImage;

	void Awake ()
	{
		// A second instance destroys itself; the return matters because Destroy only takes effect
		// at the end of the frame.
		if (current != null) {
			Destroy (gameObject);
			return;
		}
		current = this;
		current = this;   
		InputUtil.isOnUI = true;
		Vector3 pos = transform.position;    
		pos.z = Camera.main.transform.position.z + Camera.main.nearClipPlane - 100;
		transform.position = pos;
		// Kept alive so the Single-mode loads in LoadNextScene don't destroy the overlay driving
		// them.
		DontDestroyOnLoad (gameObject);
		Debug.Log ("===========Awake==========0");
	}

	IEnumerator Start ()
	{
		Debug.Log ("===========Start==========0");
		canvas.worldCamera = Camera.main;
		// Places the overlay one unit past the near plane from the camera's z, e.g. camera z -10
		// and near 0.3 give z -8.7.
		transform.position = new Vector3 (0, 0, Camera.main.nearClipPlane + 1 + Camera.main.transform.position.z);
		// Fully transparent; RemoveAnim later fades it in and out to hide the destruction of
		// content.
		block.color = new Color (0, 0, 0, 0);
		AudioManager.Instance.PlaySoundEffect (SoundConifgs.Sound_loading_1, 0.5f);
		AudioManager.Instance.PlaySoundEffect (SoundConifgs.Sound_loading_2, 1f);
		AudioManager.Instance.PlaySoundEffect (SoundConifgs.Sound_loading_3, 1.5f);

		Sequence seq = DOTween.Sequence ();
		// After a 2 second interval the sequence starts the decoration music.
		seq.AppendInterval (2);
		seq.AppendCallback (() => {
			AudioManager.Instance.PlayMusic (SoundConifgs.Sound_loading_decoration);
		});
		if(studioAnim){
			studioAnim.GetComponent<Bone2D.Armature>().animIndex = 1;
		}
		yield return new WaitForSeconds (delay);
		studioAnim.SetActive(true);
		Debug.Log ("==============1");
		if (bgImage != null) {
			bgImage.DOFade(1,0.3f);
		}
		if (OnLoadStart != null) {
			OnLoadStart (this);
		}
		if (!string.IsNullOrEmpty (nextScene)) {
			StartCoroutine (LoadNextScene ());
		}
	}

	private void CheckAdShow(){
		if (string.IsNullOrEmpty (nextScene)) {
			Remove ();
		} else {
			StartCoroutine (LoadNextScene ());
		}
	}

	private IEnumerator LoadNextScene () {    
		// Captured before any load so it names the scene being left.
		prevSceneName = SceneManager.GetActiveScene().name;
		Messenger.Cleanup();                                                                  
		m_ao = SceneManager.LoadSceneAsync ("LoadingPage",LoadSceneMode.Single);                            
		while(!m_ao.isDone) {
			yield return 0;                                                     
		}
		// Single-mode loading replaces the old scene's camera, so the canvas is pointed at the new
		// main camera.
		canvas.worldCamera = Camera.main;
		yield return new WaitForEndOfFrame ();
		if(studioAnim){
			studioAnim.GetComponent<Bone2D.Armature>().animIndex = 1;
		}

		if (studioAnim) {
			studioAnim.SetActive(true);
			Debug.Log ("==============2");
			Resources.UnloadUnusedAssets ();
			// The LoadingPage scene is held for 3 seconds only when a studio animation exists.
			yield return new WaitForSeconds (3);
		}



		if (nextDelay > 0) {
			yield return new WaitForSeconds(nextDelay);
		}
		if (OnLoading != null) {                                                 
			OnLoading (this);                                                           
		}                                                                                
		m_ao = SceneManager.LoadSceneAsync(nextScene,LoadSceneMode.Single);
		while(!m_ao.isDone) {
			yield return 0;
		}
		// Rebinds and repositions against the camera of the scene just loaded, as Start does.
		canvas.worldCamera = Camera.main;
		transform.position = new Vector3 (0, 0, Camera.main.nearClipPlane + 1 + Camera.main.transform.position.z);
		yield return new WaitForEndOfFrame();
		m_ao = null;   

		if (OnLoadEnd != null) {                                                
			OnLoadEnd (this);                                                            
		}                                                                                
	}

	public void Remove ()
	{
		Debug.Log ("=============Remove========0");
		StartCoroutine (RemoveAnim ());                                   
	} 

	private IEnumerator RemoveAnim ()
	{     
		Debug.Log ("=============RemoveAnim========0");
		// With tweenTime 0.1 the block goes opaque in 0.1 s, content is destroyed while hidden,
		// and the fade back takes another 0.1 s.
		yield return block.DOFade(1, tweenTime).WaitForCompletion();
		Destroy (content);
		yield return block.DOFade(0, tweenTime).WaitForCompletion();
		// Cleared before OnRemoved so handlers calling Create get a fresh overlay.
		current = null;
		if (OnRemoved != null) {                                    
			OnRemoved (this);                                               
		}                                                                    
		Destroy (gameObject);  
		InputUtil.isOnUI = false;
		if (m_canvasBlock) {                                                       
			Destroy (m_canvasBlock.gameObject);                                                 
		} 
	} 

	private void AddCanvasBlock ()
	{            
		Debug.Log ("=============AddCanvasBlock========0");
		// Builds a 2048 by 2048 transparent Image under the object tagged Canvas, invisible but
		// still taking raycasts; if no object has that tag, the lookup returns null and the
		// parenting call throws.
		GameObject blockObj = new GameObject ("___block");
		m_canvasBlock = blockObj.AddComponent<Image> ();             
		m_canvasBlock.color = new Color (0, 0, 0, 0);                                    
		m_canvasBlock.rectTransform.sizeDelta = new Vector2(2048,2048);                                     
		blockObj.transform.SetParent (GameObject.FindGameObjectWithTag("Canvas").transform, false);
		blockObj.transform.localScale = Vector3.one;
		blockObj.transform.localPosition = Vector3.zero;                                     
	}

	public static Loading Create (string nextScene, float delay = 0) {                    
		Debug.Log("=====================0");
		if (current == null) {
			Debug.Log("=====================1");
			GameObject obj = Instantiate (Resources.Load ("Prefab/Loading2")) as GameObject;        
			obj.name = "[Loading]";
			return obj.GetComponent<Loading>();
		} else {
			return current;                                                                        
		} 
	}

}
