/*
 * Page manager for the slushy-making scene: on start it resets the shared step count, enters the
 * named module and listens to the game UI, hiding Next whenever Next is clicked.
 */
using UnityEngine;
using DG.Tweening;

public class SlushyMakeSceneController : BasePageManager{

    public enum StepTag{
        ChooseCup = 0,
        CookSugar,
        MixSyrup,
        AddCream,
        MixCream,
    }

	// Use this for initialization
	protected override void Start () {
        base.Start();

        m_gameUI.GetComponent<GameUIManager>().onClick += OnGameUIClick;

        GameDatas.Instance.m_count = 0;

        ModuleManager.Instance.EnterModule("food1.0_core_galaxyfrappuccino",false);
        
    }

    void OnGameUIClick(GameObject go){
        string btnName = go.name;
        Debug.Log("=====IcecreamMakeSceneController===="+"OnGameUIClick=");
        if(btnName == "Btn_Next"){
            m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_Next",false);
        }
    }
}
