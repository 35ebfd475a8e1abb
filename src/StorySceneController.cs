/*
 * Drives the story scene. It registers for game UI clicks and enters the story module; Next hides
 * its own button and calls FinishByStep(0f, -1).
 */
using UnityEngine;

public class StorySceneController : BasePageManager {
    public GameObject m_phone;
    public GameObject m_messageBox;
    public GameObject m_messageImage;
    public GameObject m_Layer0;
    public GameObject m_Layer1;
    private GameUIManager m_gameUIManager;
    private int m_nextStep;
    private bool m_messageClick;
    protected override void Start() {
        base.Start();
        m_gameUI.GetComponent<GameUIManager>().onClick += OnGameUIClick;
        ModuleManager.Instance.EnterModule("food1.0_story");
    }

    void OnGameUIClick(GameObject go) {
        var gameUIName = go.name;
        switch(gameUIName) {
            case "Btn_Next":
            m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_Next",false);
            FinishByStep(0f, -1);
            break;
        }
    }
}
