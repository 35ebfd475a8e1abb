/*
 * Scene controller for the sundae flow. On start it listens for UI clicks, resets the stored
 * flavor and spoon choices to -1, and enters a named module. Pressing Next only hides that button.
 */
using UnityEngine;
using DG.Tweening;

public class SundaeMakeSceneController : BasePageManager {


	protected override void Start(){
		base.Start ();
		m_gameUI.GetComponent<GameUIManager> ().onClick += OnGameUIClick;

		GameDatas.Instance.m_flavorIndex = -1;
		GameDatas.Instance.m_spoonIndex = -1;
		ModuleManager.Instance.EnterModule("food1.0_core_unicornicecreamsundae", false);
	}

	private void OnGameUIClick(GameObject go){
		string name = go.name;
		Debug.Log("=====SundaeMakeSceneController====OnGameUIClick=");
		if (name == "Btn_Next") {
			m_gameUI.GetComponent<GameUIManager> ().ShowButton ("Btn_Next", false);
		}
	}
	
	public enum StepTag{
		ChooseCup,
		FillCup,
		ChooseCModule,
		AddCream,
		MixCream,
	}
}
