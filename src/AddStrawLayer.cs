/*
 * Lets the player drag one of five straws onto the drink. A successful drop stores the straw's tag
 * as the chosen straw, shows it on the drink and enables the Next button. Start wires each straw's
 * drag callbacks and loads its texture. When the drink's show effect ends, a drag guide points
 * from the straws to the drink. OnStart subscribes to UI clicks, which OnEnd removes, and either
 * restores a saved straw or plays the show effects.
 */
using UnityEngine;

public class AddStrawLayer : BaseLayer
{

    public Drink m_drink;
    public GameObject m_straws;

    private bool[] m_guidesShow = new bool[6];

    protected override void Start()
    {
        base.Start();
        // Straws are wired here so that drags reach this layer's handlers.
        intiStraws();
        m_drink.UpdateCup(GameDatas.Instance.m_cupIndex);

        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_tool_slide, 0);
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_choose_straw, 0.5f);

        // The drag guide starts only when the drink's show effect reports its end.
        m_drink.GetComponent<UIEffect>().OnShowEnd += () =>
        {
            GuideManager.Instance.ShowGuideMove(m_straws.transform.position, m_drink.transform.position, true, 0f);
        };
    }

    void intiStraws()
    {
        // Children must be named straw1 to straw5, because a failed Find gives null and the
        // GetComponent calls would throw; for i = 0 it finds "straw1" and loads
        // "decoration/straw/straw1.png".
        for (int i = 0; i < 5; i++)
        {
            Transform straw = m_straws.transform.Find("straw" + (i + 1));
            straw.GetComponent<CollisionSpriteTool>().DragActionTriggerEvent = OnDragActionTriggerEvent;
            straw.GetComponent<SpriteDrag>().OnBeginDragAction += OnDragBegin;
            // The drop handler hides the straw before sending it back, so it is made visible again
            // once it has returned.
            straw.GetComponent<SpriteDrag>().OnTweenBackAction += (go) =>
            {
                go.gameObject.SetActive(true);
            };

            StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "decoration/straw/straw" + (i + 1) + ".png", straw.gameObject, null));
        }
    }

    // Update is called once per frame
    protected void Update()
    {

    }

    protected override void OnStart()
    {
        m_gameUI.GetComponent<GameUIManager>().onClick += OnUIButtonClick;

        // A non-negative saved index means a straw was already chosen; a negative one means none
        // has been.
        if (GameDatas.Instance.m_strawIndex >= 0)
        {
            m_drink.UpdateStraw(GameDatas.Instance.m_strawIndex, false);
            m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_Next", true);
        }
        else
        {
            m_drink.GetComponent<UIEffect>().show();
            m_straws.GetComponent<UIEffect>().show();
        }
    }

    protected override void OnEnd()
    {
        m_gameUI.GetComponent<GameUIManager>().onClick -= OnUIButtonClick;
    }

    private void OnUIButtonClick(GameObject go)
    {
        if (go.name == "Btn_Next")
        {
            m_gameUI.ShowButton("Btn_Back", true);
            m_gameUI.ShowButton("Btn_Next", false);

            OnNextStep(1f);
        }
        else if (go.name == "Btn_Reset")
        {
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_reset, 0);
            // A fresh array sets every flag to false, so the next successful drop clears the
            // guides again.
            m_guidesShow = new bool[6];
            GuideManager.Instance.RemoveAllGuides();
        }
    }

    private void OnDragActionTriggerEvent(SpriteDrag drag, CollisionSpriteTool tool)
    {
        // The straw's BaseObject tag is its straw index, which is given to the drink and saved for
        // OnStart to read back.
        int tag = drag.GetComponent<BaseObject>().tag;
        drag.gameObject.SetActive(false);
        drag.BackPosition();
        m_drink.UpdateStraw(tag, true);
        GameDatas.Instance.m_strawIndex = tag;
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_great, 1f);
        m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_Next", true);

        // Flag 0 makes only the first drop after Start or Reset remove the guides.
        if (!m_guidesShow[0])
        {
            m_guidesShow[0] = true;
            GuideManager.Instance.RemoveAllGuides();
        }
    }

    private void OnDragBegin(SpriteDrag go)
    {
        BaseObject baseObj = go.GetComponent<BaseObject>();

        if (baseObj.flag == 0)
        {
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_drag_corn, 0);
        }
        // Tilts the dragged straw by -20 degrees, resets its scale and moves it to the "UI"
        // sorting layer.
        go.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -20));
        go.transform.localScale = new Vector3(1, 1, 1);
        go.GetComponent<SpriteRenderer>().sortingLayerName = "UI";
    }

    void m_onDragEnd(SpriteDrag go)
    {
        AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_rubbing);
    }
}
