/*
 * Scene controller that, after the base start, subscribes to GameUIManager clicks and enters a
 * named module. When "Btn_Next" is clicked, it hides that button again.
 */
using UnityEngine;

public class IcecreamMakeSceneController : BasePageManager {
    /// <summary>
    /// Step identifiers with the explicit values 0 to 4.
    /// </summary>
    public enum StepTag
    {
        ChooseCone = 0,
        CookSugar = 1,
        MixSyrup = 2,
        AddCream = 3,
        MixCream = 4,
    }
	// Use this for initialization
	protected override void Start () {
		base.Start ();
		m_gameUI.GetComponent<GameUIManager> ().onClick += new System.Action<GameObject>(OnGameUIClick);

        ModuleManager.Instance.EnterModule("food1.0_core_classicicecream", false);
	}

	void OnGameUIClick(GameObject go)
	{
		string btnName = go.name;

		Debug.Log("=====IcecreamMakeSceneController====OnGameUIClick=");

		if(btnName == "Btn_Next")
		{
			m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_Next", false);
		}
		
	}
}
