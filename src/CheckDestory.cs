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
			// Without a collider the area starts at minus half the screen in world units at 100
			// pixels per unit, e.g. -9.6 for 1920 wide, but its size is in raw pixels, so the area
			// reaches far past the screen.
			m_checkRect.min = new Vector2 (-Camera.main.pixelWidth/200, -Camera.main.pixelHeight/200);
			m_checkRect.size = new Vector2 (Camera.main.pixelWidth, Camera.main.pixelHeight);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (!m_checkRect.Contains ((Vector3)UnityHelper.GetWorldPos(transform.position))) {
			Debug.Log ("=======Destroy====");
			Destroy (gameObject);
		}
	}
}
