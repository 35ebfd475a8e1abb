using UnityEngine;

/// <summary>
/// Destroys this object once its position leaves a fixed area measured at start.
/// </summary>
public class CheckDestory : MonoBehaviour {

	public GameObject m_checkTransform;
	private Bounds m_checkRect;

	// Use this for initialization
	void Start () {
		if (m_checkTransform.GetComponent<BoxCollider2D> ()) {
			m_checkRect = m_checkTransform.GetComponent<BoxCollider2D> ().bounds;
		} else {
			// Without a collider the area is the screen in world units at 100 pixels per unit,
			// centred on the origin, e.g. -9.6 to 9.6 for 1920 wide.
			m_checkRect.min = new Vector2 (-Camera.main.pixelWidth/200f, -Camera.main.pixelHeight/200f);
			m_checkRect.max = new Vector2 (Camera.main.pixelWidth/200f, Camera.main.pixelHeight/200f);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (!m_checkRect.Contains (UnityHelper.GetWorldPos(transform.position))) {
			Debug.Log ("=======Destroy====");
			Destroy (gameObject);
		}
	}
}
