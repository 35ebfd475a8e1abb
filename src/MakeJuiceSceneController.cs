/*
 * Scene controller that subscribes to UI clicks on Start and hides Next whenever it is pressed;
 * StepTag lists the step order.
 */
using UnityEngine;
using DG.Tweening;

public class MakeJuiceSceneController : BasePageManager {


	protected override void Start(){
		base.Start ();
		m_gameUI.GetComponent<GameUIManager> ().onClick += OnGameUIClick;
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
