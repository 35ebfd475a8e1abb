/*
 * Sets up the cupcake-making page: after base setup it listens for game UI clicks, sets the spoon
 * index to -1 and enters a named module, and pressing Btn_Next only hides that button.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CupcakeMakeSceneController : BasePageManager
{
	protected override void Start()
	{
		base.Start();

		m_gameUI.GetComponent<GameUIManager>().onClick += OnGameUIClick;
		GameDatas.Instance.m_spoonIndex = -1;
		ModuleManager.Instance.EnterModule("food1.0_core_unicornicecreamcupcake");

	}

	void OnGameUIClick(GameObject go)
	{

		var name = go.name;
		Debug.Log("=====IcecreamMakeSceneController====OnGameUIClick=");

		if (name == "Btn_Next")
		{
			m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_Next", false);
		}

	}

}
