/*
 * Switches scenes from one object that is kept alive across loads, and keeps the scene names as
 * constants. PushScene loads a scene additively. ReplaceScene swaps the whole scene, either
 * directly or through TransitionScene. replaceSceneNoAds goes through a LoadingScene prefab whose
 * removal triggers EventHelper. Delays run as coroutines on this persistent object, so they
 * outlive the Single loads they start.
 */
using UnityEngine;
using System.Collections;


public class MySceneManager : MonoBehaviour{

	/// <summary>
	/// Dispatched through Messenger at the start of every loading-screen replacement.
	/// </summary>
	public const string EVENT_REPLACE_SCENE = "event_replace_scene";
	
	/// <summary>
	/// These names go straight to SceneManager, so each must match the name of a scene included in
	/// the build.
	/// </summary>
	public const string HomeScene = "HomeScene";
	public const string ChooseScene = "ChooseScene";
	public const string StoryScene = "StoryScene";
	public const string LoadingPage = "LoadingPage";
	
	public const string MakeJuiceScene = "MakeJuiceScene";
	public const string MakeCreamScene = "MakeCreamScene";
	public const string MakeIcecreamScene = "MakeIcecreamScene";
	
	//ICE_CREAM
	public const string IcecreamMakeScene = "IcecreamMakeScene";
	public const string SlushyMakeScene = "SlushyMakeScene";
	public const string SundaeMakeScene = "SundaeMakeScene";
	public const string YogurtMakeScene = "YogurtMakeScene";
	//cupcak
	public const string CupcakeMakeScene = "CupcakeMakeScene";
	public const string CottoncandyMakeScene = "CottoncandyMakeScene";
	public const string CottoncandyMakeSugarScene = "CottoncandyMakeSugarScene";
	public const string CottoncandyDecorateScene = "CottoncandyDecorateScene";
	
	public const string CupcakeBakeScene = "CupcakeBakeScene";
	public const string CupcakeChooseScene = "CupcakeChooseScene";
	public const string CupcakeMixFlourScene = "CupcakeMixFlourScene";
	public const string CupcakePourScene = "CupcakePourScene";
	public const string CupcakeDecorateScene = "CupcakeDecorateScene";
	
	public const string IcecreamAddScene ="IcecreamAddScene";
	public const string IcecreamBakeConeScene ="IcecreamBakeConeScene";
	public const string IcecreamFreezeCreamScene ="IcecreamFreezeCreamScene";
	public const string IcecreamMixCreamScene ="IcecreamMixCreamScene";
	public const string IcecreamMixFlourScene ="IcecreamMixFlourScene";
	public const string IcecreamPourCreamScene ="IcecreamPourCreamScene";
	public const string IcecreamRollConeScene ="IcecreamRollConeScene";
	public const string IcecreamDecorateScene = "IcecreamDecorateScene";

	public const string MilkshakeAddBlenderScene = "MilkshakeAddBlenderScene";
	public const string MilkshakeBlenderScene = "MilkshakeBlenderScene";
	public const string MilkshakeChooseCupScene = "MilkshakeChooseCupScene";
	public const string MilkshakeChooseModelScene = "MilkshakeChooseModelScene";
	public const string MilkshakeCutFruitScene = "MilkshakeCutFruitScene";
	public const string MilkshakeDecorateScene = "MilkshakeDecorateScene";
	public const string MilkshakeEatScene = "MilkshakeEatScene";
	public const string MilkshakeFillCupScene = "MilkshakeFillCupScene";
	public const string MilkshakeFreezeWaterScene = "MilkshakeFreezeWaterScene";
	public const string MilkshakePourScene = "MilkshakePourScene";

	private static MySceneManager m_instance;

	/// <summary>
	/// AddComponent triggers Awake, which registers the object and marks it DontDestroyOnLoad.
	/// </summary>
	public static MySceneManager Instance{
		get{
			if (m_instance == null) {
				GameObject sceneMgr = new GameObject ("[MySceneManager]");
				return sceneMgr.AddComponent <MySceneManager >();
			} else {
				return m_instance;
			}
		}
	}

	/// <summary>
	/// A second copy destroys its own GameObject, so only the first instance stays.
	/// </summary>
	void Awake () {
		if (m_instance != null) {
			Destroy(this.gameObject);
			return ;
		}
		m_instance = this;
		DontDestroyOnLoad(this.gameObject);
	}

	public void UnloadScene(string nextScene){
		UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync (nextScene);
	}
	
	/// <summary>
	/// Additive loads keep the current scene. UnloadScene drops a pushed scene by name.
	/// </summary>
	public void PushScene(string nextScene, float delay = 0f ){
		if (delay > 0) {
			StartCoroutine (delayPushScene (nextScene, delay));
		} else {
			UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(nextScene, UnityEngine.SceneManagement.LoadSceneMode.Additive);
		}
	}
	
	IEnumerator delayPushScene(string nextScene, float delay){
		yield return new WaitForSeconds (delay);
		UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(nextScene, UnityEngine.SceneManagement.LoadSceneMode.Additive);
	}

	public void ReplaceScene(string nextScene, float delay = 0f, bool transition = false){
		// Guides are cleared immediately, even when the load itself is postponed.
		GuideManager.Instance.RemoveAllGuides ();
		if (delay > 0) {
			StartCoroutine (delayReplaceScene (nextScene, delay, transition));
		} else if (transition) {
			// The target goes into the static TransitionSceneManager.m_nextScene before
			// TransitionScene loads, so the name outlives the scene being replaced.
			TransitionSceneManager.m_nextScene = nextScene;
			UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("TransitionScene", UnityEngine.SceneManagement.LoadSceneMode.Single);
		} else {
			UnityEngine.SceneManagement.SceneManager.LoadSceneAsync (nextScene, UnityEngine.SceneManagement.LoadSceneMode.Single);
		}
	}
	
	/// <summary>
	/// ReplaceScene reaches this overload through its float-then-bool argument order. The other
	/// overload takes a bool, then a float.
	/// </summary>
	IEnumerator delayReplaceScene (string nextScene, float delay, bool transition = true){
		yield return new WaitForSeconds (delay);
		if (transition) {
			TransitionSceneManager.m_nextScene = nextScene;
			UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("TransitionScene", UnityEngine.SceneManagement.LoadSceneMode.Single);
		} else {
			UnityEngine.SceneManagement.SceneManager.LoadSceneAsync (nextScene, UnityEngine.SceneManagement.LoadSceneMode.Single);
		}
 	}

	public void replaceSceneNoAds(string nextScene,bool showLoading = true, float delay = 0f){ 
		Effect.DisAppearUI ();
		
		if (delay > 0) {
			// The bool-then-float argument order selects the loading-screen overload below, not
			// the transition one above.
			StartCoroutine (delayReplaceScene (nextScene, showLoading, delay));
		} else {
			doReplaceScene(nextScene , showLoading);
		}
	}

	IEnumerator delayReplaceScene (string nextScene,bool showLoading,float delay){
		yield return new WaitForSeconds (delay);
		doReplaceScene (nextScene,showLoading);
		// The delayed path also sends the scene event here, right after the loader is started.
		EventHelper.sendEventByScene (nextScene);
	}

	/// <summary>
	/// Builds the loading screen from the LoadingScene prefab in Resources. It is set up with a 0.5
	/// second delay and automatic loading, and its ShowLoading coroutine runs on the loader itself
	/// rather than on this manager. The scene event is sent when the loader raises OnRemoved.
	/// </summary>
	void doReplaceScene(string nextScene ,bool showLoading = true){
		Messenger.DispatchEvent (EVENT_REPLACE_SCENE);
		GameObject obj = Instantiate (Resources.Load<GameObject>("LoadingScene")); 
		LoadingScene loading = obj.GetComponent<LoadingScene>();
		loading.delay = 0.5f;
		loading.isAutoLoad = true;
		loading.IsShowLoading = showLoading;
		loading.nextScene = nextScene;
		loading.StartCoroutine (loading.ShowLoading ());
		
		loading.OnRemoved += () => {
			EventHelper.sendEventByScene (nextScene);
		};
		
	}

}
