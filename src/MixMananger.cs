/*
 * Drives a tick-by-tick mixing animation. A caller sets the public fields and then calls DoMix
 * once per tick. Each call advances a counter that flips or spins the mixture object, fires the
 * schedule and step callbacks, and swaps in the next numbered sprite until m_mixNumbs steps are
 * done. One instance lives across scene loads, and Reset restores the defaults and drops all
 * callbacks between uses.
 */
using UnityEngine;

public class MixMananger : MonoBehaviour {

	public delegate void onMixCallback(int step);
	public delegate void onMixFinish();
	public delegate void onScheduleCallback(int step);
	public Material m_material;
	public GameObject m_mixture;
	public string m_mixPath = string.Empty;
	public int m_mixSpeed = 100;
	public int m_mixStartIndex = 0;
	public int m_mixNumbs = 0;
	public int m_scheduleSegment = 4;
	public int m_mixtureOrder = 5;
	public int m_mixRotateSpeed = 0;
	public string m_mixtureOrderLayer = "Default";
	public Vector2 m_mixPos = Vector2.zero;
	public onMixFinish onMixFinishEvent;
	public onMixCallback onMixCallbackEvent;
	public onScheduleCallback onScheduleCallbackEvent;

	private static MixMananger m_instance = null;
	private static System.Action im;

	private int m_count = 0;
	private bool m_finish = false;

	public int mixCurrentCount {
		get {
			return m_count;
		}
	}

	/// <summary>
	/// AddComponent runs Awake at once, and Awake stores the new component in m_instance, so later
	/// reads return that same component.
	/// </summary>
	public static MixMananger Instance{
		get{
			if (m_instance == null) {
				GameObject go = new GameObject ("[MixMananger]");
				return go.AddComponent <MixMananger >();
			} else {
				return m_instance;
			}
		}
	}
		
	
	void Awake () {
		if (m_instance != null) {
			Destroy(this.gameObject);
			return ;
		}
		m_instance = this;
		DontDestroyOnLoad(this.gameObject);
	}

	void Start () {
	}

	void Update () {
	}

	public void Reset(){
		m_mixture = null;
		m_mixPath = string.Empty;
		m_mixStartIndex = 0;
		m_mixNumbs = 0;
		m_mixSpeed = 100;
		m_mixRotateSpeed = 0;
		m_scheduleSegment = 4;
		m_mixPos = Vector2.zero;
		m_count = 0;
		m_finish = false;
		MixMananger.Instance.m_mixtureOrderLayer = "Default";
		onMixFinishEvent = null;
		onMixCallbackEvent = null;
		onScheduleCallbackEvent = null;
	}

	/// <summary>
	/// Loads the StreamingAssets file named m_mixPath, then m_mixStartIndex+index, then .png, onto
	/// a new sprite object. The old children are destroyed before the new object is parented, so
	/// the new one survives that loop. m_mixture must already be set.
	/// </summary>
	public GameObject ChangeImage(int index){
		GameObject go = new GameObject ("mixture");
		go.AddComponent<SpriteRenderer> ();
		Debug.Log ("=========="+m_mixPath + (m_mixStartIndex+index) + ".png");
		StartCoroutine(SpriteLoader.LoadTexture (SpriteLoader.ResourceType.StreamingAssets, m_mixPath + (m_mixStartIndex + index) + ".png", go, delegate() {
		}));
		foreach (Transform child in m_mixture.transform) {
			GameObject.Destroy(child.gameObject);
		}
		
		go.transform.SetParent (m_mixture.transform, false);
		go.transform.localPosition = m_mixPos;
		go.GetComponent<SpriteRenderer> ().sortingLayerName = m_mixtureOrderLayer;
		go.GetComponent<SpriteRenderer> ().sortingOrder = m_mixtureOrder;
		
		if (m_material) {
			SpriteRenderer spriteRenderer = go.GetComponent<SpriteRenderer>();
			spriteRenderer.material = m_material;
		}
		return go;
	}

	public void DoMix(bool changeImage = true){ // default speed is 100
		if (m_mixture == null && changeImage) {
			return ;
		}
		m_count += 1;
		// Example with m_mixSpeed 100 and m_mixNumbs 3: steps fire at counts 100, 200 and 300 with
		// mixStep 1, 2 and 3, and the third step finishes the mix.
		int mixStep = m_count / m_mixSpeed;
		
		if (m_finish) {
			return ;
		}
		if (m_mixture != null) {
			// A rotate speed of 0 mirrors the object horizontally every 10 calls. A positive value
			// adds that many degrees of z rotation per call, and a negative value does neither.
			if (m_mixRotateSpeed == 0) {
				if (m_count % 10 == 0) {
					m_mixture.transform.localScale = new Vector3 (-m_mixture.transform.localScale.x, 1, 1);
				}
			} else if (m_mixRotateSpeed > 0) {
				m_mixture.transform.localRotation = Quaternion.Euler (0, 0, m_mixture.transform.localEulerAngles.z + m_mixRotateSpeed);
			}
		}
		
		// The schedule period is m_mixSpeed*m_mixNumbs/m_scheduleSegment in integer math. For
		// example, 100*3/4 gives 75, so the callback receives 1 to 4 at counts 75, 150, 225 and
		// 300.
		if (m_count % (m_mixSpeed * (m_mixNumbs)/ m_scheduleSegment) == 0 && onScheduleCallbackEvent!=null) {
			onScheduleCallbackEvent(m_count/(m_mixSpeed*m_mixNumbs/m_scheduleSegment));
		}

		if (m_count % m_mixSpeed == 0) {
			if(onMixCallbackEvent != null){
				onMixCallbackEvent(mixStep);
			}

			if (changeImage && mixStep <= m_mixNumbs) {
				ChangeImage (mixStep);
			}
			
			if (mixStep >= m_mixNumbs) {
				m_finish = true;
				if (changeImage) {
					// Undoes any mirror flip, so the mixture ends at unit scale.
					m_mixture.transform.localScale = Vector3.one;
				}
				Debug.Log("========mixStep====="+mixStep);
				Debug.Log("========m_count====="+m_count);
				if(onMixFinishEvent != null){
					onMixFinishEvent();
				}
			}
		}
	}
}
