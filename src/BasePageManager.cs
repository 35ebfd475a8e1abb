/*
 * Shows a page as a series of step objects, one at a time, and preloads assets into static caches.
 * Start finds the UI and game layers, sets up the home or shop buttons and begins preloading.
 * FinishByStep plays a finish effect and, after a delay, shows the next step or, past the last
 * one, loads m_nextScene. GoBack returns to the previous step. m_stepIndex, m_preStepIndex and
 * m_curStepIndex track the shown step and the one before it. OnDestroy stops music, clears the
 * touch callbacks and destroys the cached assets.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/* 页面功能基类
* 控制页面内容多步显示
*/
public class BasePageManager : MonoBehaviour 
{
	public string m_nextScene;
	public GameObject[] m_nextStepLayer;
	public int m_stepIndex;
	protected int m_preStepIndex;
	protected int m_curStepIndex;

	public const string EVENT_FINISH = "event_finish";
	public const string EVENT_BACK = "event_back";

	public AudioClip bgMusic;
	public bool m_showHomeBtn = true;
	public GameObject m_gameUI;
	public GameObject m_gameLayer;

	protected virtual void Start(){
		if (m_gameUI == null) {
			Transform canvas = GameObject.Find ("/Canvas").transform;
			m_gameUI = canvas.Find ("GameUILayer").gameObject;
		}
		if (m_gameLayer == null) {
			m_gameLayer = GameObject.Find ("/GameLayer");	
		}

		if (m_showHomeBtn) {
			if(m_gameUI){
				m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_Home",true);
				m_gameUI.GetComponent<GameUIManager>().ShowButton("MoreGame",true);
			}
		} else {
			StartCoroutine(SetShopPos());
		}

		TouchManager.Instance.onFirstTouchBegan = null;
		TouchManager.Instance.onFirstTouchEnded = null;

		StartPreLoad ();
	}

	IEnumerator SetShopPos()
	{
		// Waits 0.1 s, then moves Btn_Shop so its y sits 0.1 above the y of /MoreGameButton.
		yield return new WaitForSeconds (0.1f);
		GameObject moregame = GameObject.Find ("/MoreGameButton");
		if (moregame) {
			Vector3 pos = m_gameUI.GetComponent<GameUIManager>().GetButton("Btn_Shop").transform.position;
			pos.y = moregame.transform.position.y+0.1f;
			m_gameUI.GetComponent<GameUIManager>().GetButton("Btn_Shop").transform.position = pos;
		}
	}

	void OnEnable()
	{
	}

	void OnDisable()
	{
	}

	public virtual void GoBack()
	{
		// Example: with cur 2 and pre 1, layer 1 shows and layer 2 hides, leaving step 1, pre 2
		// and cur 1. A second GoBack therefore shows layer 2 again.
		if (m_preStepIndex < 1)
			return;
		
		Debug.LogWarning ("==============GoBack=== "+m_preStepIndex);
		int stepIndex = m_preStepIndex;
		m_nextStepLayer [m_preStepIndex].SetActive (true);
		m_nextStepLayer [m_curStepIndex].SetActive (false);

		m_stepIndex = stepIndex;
		m_preStepIndex = m_curStepIndex;
		m_curStepIndex = stepIndex;
	}

	public virtual void FinishByStep( float delay = 0,int step = -1)
	{
		Debug.LogWarning ("==============FinishByStep==="+this.name+"==="+step);
		if(step>=0)
		{
			// The index is set one below the target because NextPage adds one before showing: step
			// 3 stores 2, which becomes 3. A negative step just advances.
			m_stepIndex = step-1;
		}
		StartCoroutine (NextPage(delay));
	}

	IEnumerator NextPage(float delay)
	{
		AudioManager.Instance.PlaySoundEffect (SoundConifgs.Sound_magic_effect, 0, 1.0f);
		// The effect is reused as a child named FinishParticle. If it is missing, it is created
		// from Prefab/Finish and given that name so later calls find it.
		Transform trans = m_gameLayer.transform.Find ("FinishParticle");
		GameObject obj = null;
		if(trans){
			obj = trans.gameObject;
		}else{
			obj = GameObject.Instantiate(Resources.Load("Prefab/Finish") as GameObject);
			obj.transform.parent = m_gameLayer.transform;
			obj.name = "FinishParticle";
		}
		obj.GetComponent <Particle2DSystem>().sortingLayerName = "UI";
		obj.GetComponent <Particle2DSystem>().Play();
		yield return new WaitForSeconds (delay);
		m_stepIndex++;
		Debug.LogWarning ("==============m_stepIndex=== " +m_stepIndex);
		// Example with three layers: index 1 becomes 2 and layer 2 shows. Index 2 becomes 3, which
		// is past the end, so m_nextScene loads instead, and the current layer is still hidden
		// below.
		if(m_stepIndex<m_nextStepLayer.Length){
			m_nextStepLayer [m_stepIndex].SetActive (true);
		}
		else if (m_stepIndex >= m_nextStepLayer.Length) {
			MySceneManager.Instance.ReplaceScene (m_nextScene);
		}
		if (m_curStepIndex >= 0 && m_nextStepLayer [m_curStepIndex]) {
			m_nextStepLayer [m_curStepIndex].SetActive (false);		
		}
		m_preStepIndex = m_curStepIndex;
		m_curStepIndex = m_stepIndex;
	}


	//==============资源预加载
	[Serializable]
	public class Asset
	{
		public string path;
		public AssetPath folder;
		public AssetType type;
		public string description;
		public SpriteMeshType meshType = SpriteMeshType.Tight;
	}
	public enum AssetPath{ StreamingAssets,Resources};
	public enum AssetType{ Sprite,Texture2D,Audio,Text,Sprites};

	public Asset[] preLoadTextures;
	private int m_loadIndex;
	private int m_loadTotal;
	public static Dictionary<string,Sprite> cacheSprite = new Dictionary<string, Sprite>();
	public static Dictionary<string,Texture2D> cacheTexture2D = new Dictionary<string, Texture2D>();
	public static Dictionary<string,object> sharedData = new Dictionary<string, object>();

	public void StartPreLoad()
	{
		if (bgMusic) {
			AudioManager.Instance.PlayBgMusic (bgMusic);
		}
		
		// Each asset loads in its own coroutine, all started at once, and m_loadIndex counts the
		// finished loads against m_loadTotal. With no assets, PreLoadComplete runs directly.
		if (preLoadTextures != null && preLoadTextures.Length > 0) {
			m_loadTotal = preLoadTextures.Length;
			foreach (Asset asset in preLoadTextures) {
				StartCoroutine (LoadAsset (asset));
			}
		} else {
			PreLoadComplete ();
		}
	}

	IEnumerator LoadAsset(Asset asset)
	{
		// From Resources only textures load, with a FullRect sprite made for Sprite types. Other
		// types still count as loaded.
		if (asset.folder == AssetPath.Resources) {
			if(asset.type == AssetType.Texture2D || asset.type == AssetType.Sprite){
				ResourceRequest req = Resources.LoadAsync <Texture2D> (asset.path);
				yield return req;
				Texture2D t = (Texture2D)req.asset;
				// The caches are static and keyed by path, so every page manager shares them until
				// DestroyCached empties them.
				cacheTexture2D[asset.path] = t;
				if(asset.type == AssetType.Sprite){
					cacheSprite[asset.path] = Sprite.Create (t, new Rect (0, 0, t.width, t.height), Vector2.one * 0.5f, 100, 0, SpriteMeshType.FullRect);
				}
			}
			m_loadIndex++;
		} else {
			// This sprite uses the asset's own meshType, unlike the Resources branch.
			WWW www = new WWW (FileUtil.streamingAssetPath+asset.path);
			yield return www;
			switch(asset.type)
			{
				case AssetType.Texture2D:
				case AssetType.Sprite:
					Texture2D t = www.textureNonReadable;
				cacheTexture2D[asset.path] = t;
					if(asset.type == AssetType.Sprite){
					cacheSprite[asset.path] = Sprite.Create (t, new Rect (0, 0, t.width, t.height), Vector2.one * 0.5f, 100, 0, asset.meshType);
					}
					break;
				default:
					break;
			}
			www.Dispose();
			m_loadIndex++;
		}
		// Only the coroutine that brings the count up to the total calls PreLoadComplete, after a
		// further 0.1 s.
		if (m_loadIndex == m_loadTotal) {
			yield return new WaitForSeconds (0.1f);
			PreLoadComplete ();
		}
	}

	protected virtual void PreLoadComplete()
	{
		Debug.Log ("=> PreLoadComplete");
		if (bgMusic) {
			AudioManager.Instance.PlayBgMusic (bgMusic);
		}
	}
	protected virtual void displayPreLoadTextures() {}

	protected virtual void OnDestroy()
	{
		AudioManager.Instance.StopAllMusic (true);
		TouchManager.Instance.onFirstTouchBegan = null;	
		TouchManager.Instance.onFirstTouchMoved = null;		
		TouchManager.Instance.onFirstTouchEnded = null;		
		TouchManager.Instance.onTwoTouchMoved = null;		
		DestroyCached ();
	}

	public void DestroyCached ()
	{
		foreach (var sprite in cacheSprite.Values) {
			DestroyImmediate (sprite);
		}
		
		foreach (var tex in cacheTexture2D.Values) {
			DestroyImmediate (tex);
		}
		cacheSprite.Clear ();
		cacheTexture2D.Clear ();
	}

	protected virtual void Update()
	{
		//android back
		if(Loading.current==null){
			if (Input.GetKeyDown(KeyCode.Escape))
			{ 
				if(m_showHomeBtn)
				{
					MySceneManager.Instance.ReplaceScene("HomeScene");
				}
				else
				{
					if(ConfirmPopUpController.Instance.curDialog==null){
						PopupLayer alert = ConfirmPopUpController.Instance.CreateAlert ();
						alert.UpdateTexte ("Are you sure you want to quit this game?");
						alert.UpdateSize (new Vector2 (500, 500));
						alert.OnCallBack += delegate(bool yes) {
							if (yes) {
								PluginManager.Instance.QuitGame ();
							} else {
							}
						};
					}else{
						ConfirmPopUpController.Instance.curDialog.Disapear();
					}
				}
			}
		}

	}
}
