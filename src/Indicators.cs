/*
 * Spawns tooltip hints as children of this object and removes them again, either all of them or
 * one by name. Awake publishes the component through the static Instance and OnDestroy clears it,
 * so callers get null once the object is gone.
 */
using UnityEngine;

public class Indicators : MonoBehaviour {
	public ToolTips tipsPrefab;

	public static Indicators Instance;
	// Use this for initialization
	void Awake () {
		Instance = this;
	}

	void OnDestroy () {
		Instance = null;
	}

	/// <summary>
	/// The prefab argument wins over tipsPrefab, and with neither set nothing is spawned.
	/// FACE_DEFAULT lets the tooltip choose its own direction.
	/// </summary>
	public void showIndicator(Vector3 pos, string name, ToolTips.Direction dire = ToolTips.Direction.FACE_DEFAULT, ToolTips prefab = null){
		ToolTips chosenPrefab = null;

		//make sure to use prefab parameters first
		if (prefab != null) {
			chosenPrefab = prefab;
		} else if(tipsPrefab != null){
			chosenPrefab = tipsPrefab;
		}

		if (chosenPrefab == null) {
			return ;
		}
		ToolTips tips = Instantiate (chosenPrefab);
		tips.transform.SetParent (transform, false);
		if (dire == ToolTips.Direction.FACE_DEFAULT) {
			tips.showIndicator (pos,name);
		} else {
			tips.showIndicator (pos , dire,name);
		}
	}
	
	public void removeIndicators(){
		for(int i = 0; i< transform.childCount;i++)
		{
			GameObject go = transform.GetChild (i).gameObject;
			Destroy(go);
		}
	}
	
	public void removeIndicator(string indicatorName){
		for(int i = 0; i< transform.childCount;i++)
		{
			GameObject go = transform.GetChild(i).gameObject;
			// ToolTips.showIndicator names each hint, so this compares against that name, and only
			// the first match is destroyed.
			if(go.name.Equals(indicatorName))
			{
				Destroy(go);
				break;
			}
		}
	}
}
