using UnityEngine;

using YogurtPage;
/// <summary>
/// Entry controller for the yogurt scene; enters the module and handles the game UI buttons.
/// </summary>
public class YogurtMakeSceneController : BasePageManager
{
    public enum StepTag
    {
        ChooseCup,
        CookSugar,
        MixSyrup,
        AddCream,
        MixCream,
    }


    protected override void Start()
    {
        base.Start();
        m_gameUI.GetComponent<GameUIManager>().onClick += OnGameUIClick;

    

        // -1 resets the spoon choice and the flavour an earlier dessert left (FillCupLayer checks
        // it with flavor > 0) before the module starts.
        GameDatas.Instance.m_flavorIndex = -1;
        GameDatas.Instance.m_spoonIndex = -1;

        ModuleManager.Instance.EnterModule("food1.0_core_yogurtswirl",false);
    }

    private void OnGameUIClick(GameObject go)
    {
        string nameStr = go.name;
        Debug.Log("=====IcecreamMakeSceneController====OnGameUIClick=");
        if (nameStr == "Btn_Next")
        {
            // Btn_Next only hides itself here.
            m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_Next", false);

        }

    }


}
