using UnityEngine;

public class LoadDataManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Runs in Awake so the decoration config is ready before other scripts' Start.
	/// </summary>
	void Awake() {
		DecorationConfig.Instance.Init ();
	}
}
