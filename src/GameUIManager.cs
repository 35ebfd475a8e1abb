/*
 * Wires the named child buttons of this UI object to one click handler and runs a built-in action
 * for each button name, such as changing scene, opening the shop or showing a rating popup. Start
 * looks up each name under this transform and registers OnClickCallback through
 * EventTriggerListener, skipping buttons that are not present. A click must pass two gates,
 * m_btnEnable and a half-second debounce, and then goes to any external onClick handler before the
 * built-in switch runs. ShowButton and ShowUILayer fade buttons in or out and switch their
 * listeners to match.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;

public class GameUIManager : MonoBehaviour{

    #region button-name define
    public const string sHomeStart = "Btn_Start";
    public const string sHomeShop = "Btn_Shop";
    public const string sHomeRate = "Btn_Rateus";
    public const string sHomePolicy = "Btn_Policy";
    public const string sNext = "Btn_Next";
    public const string sBack = "Btn_Back";
    public const string sReset = "Btn_Reset";
    public const string sHome = "Btn_Home";
    public const string sPhoto = "Btn_Photo";
    public const string sShareHome = "Btn_Share_Home";
    public const string sEatAgain = "Btn_EatAgain";
    public const string sDrinkAgain = "Btn_DrinkAgain";
    public const string sMore = "MoreGame";
    #endregion

    /// <summary>
    /// True during the 0.5 s after an accepted click; while it is set, further clicks are dropped.
    /// </summary>
    private bool m_btnClick = false;

    /// <summary>
    /// Optional external handler, called with the clicked button before the click sound and the
    /// built-in switch run.
    /// </summary>
    public Action<GameObject> onClick;
    public bool m_btnEnable = true;
    /// <summary>
    /// Chooses where the Home button goes: true loads ChooseScene, false loads HomeScene.
    /// </summary>
    public bool m_btnHomeMap = true;

    public enum GameUIType
    {
        HomeUI,
        NormalUI,
        ShareUI,
    }

    // Use this for initialization
    void Start() {
        List<string> btnNames = new List<string>();
        btnNames.Add(sHomeStart);
        btnNames.Add(sHomeShop);
        btnNames.Add(sHomeRate);
        btnNames.Add(sHomePolicy);
        btnNames.Add(sNext);
        btnNames.Add(sBack);
        btnNames.Add(sReset);
        btnNames.Add(sHome);
        btnNames.Add(sPhoto);
        btnNames.Add(sShareHome);
        btnNames.Add(sEatAgain);
        btnNames.Add(sDrinkAgain);
        btnNames.Add(sMore);

        foreach (var item in btnNames)
        {
            // transform.Find with a plain name matches only direct children, so a button nested
            // deeper gets no handler.
            GameObject t = GetButton(item);
            if (t)
                EventTriggerListener.Get(t).OnClick += OnClickCallback;
        }
    }


    // Update is called once per frame
    void Update() {
    }

    void OnClickCallback(GameObject go,PointerEventData eventData)
    {
        if (!m_btnEnable)
            return;
        if (m_btnClick)
            return;
        // Marks a click as in progress and schedules a DOTween callback 0.5 s later to clear the
        // mark, so double taps inside that window do nothing.
        m_btnClick = true;
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.5f);
        seq.AppendCallback(()=>
        {
            m_btnClick = false;
        });
        if(onClick != null)
        {
            Debug.Log("============="+go.name);
            onClick(go);
        }
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_click_button, 0, 1);
        switch (go.name)
        {
            case sHomeStart:
                // Turns off every button handled here, and nothing in this class sets it back to
                // true, so the scene change cannot be triggered twice.
                m_btnEnable = false;
                {
                    //有星星的东西从那个按钮进去
                    GameObject obj = GameObject.Instantiate(Resources.Load("Prefab/Win") as GameObject);
                    // A star particle prefab is parented to the pressed button, drawn on the UI
                    // sorting layer, placed at the button's centre and played before the scene
                    // switch starts.
                    obj.transform.SetParent(go.transform, false);
                    obj.GetComponent<Particle2DSystem>().sortingLayerName = "UI";
                    obj.GetComponent<Particle2DSystem>().sortingOrder = 1;
                    obj.GetComponent<Particle2DSystem>().Play();
                    obj.GetComponent<Particle2DSystem>().transform.localPosition = new Vector3();
                }
                MySceneManager.Instance.ReplaceScene("StoryScene", 1, false);
                break;
            case sHomeShop:
                {
                    //进入商店界面
                    GameObject obj = GameObject.Instantiate(Resources.Load("Prefab/ShopLayer") as GameObject);
                    obj.transform.SetParent(transform.parent, false);
                }
                break;
            case sHomeRate:
                RateUsPopUp.CreateAlert();
                break;
            case sHomePolicy:
                Application.OpenURL("https://www.welvato.com/privacy/");
                break;
            case sNext:
                break;
            case sBack:
                break;
            case sReset:
                break;
            case sHome:
                if(m_btnHomeMap)
                    MySceneManager.Instance.ReplaceScene("ChooseScene",0.3f,false);
                else
                    MySceneManager.Instance.ReplaceScene("HomeScene", 0.3f, false);
                break;
            case sPhoto:

                break;
            case sShareHome:

                break;
            case sEatAgain:
                break;

            case sMore:
                PluginManager.Instance.moreGame.show(2);
                break;
            default:
                break;
        }
    }

    public void SetButtonTouchEnable(string name,bool enable = true)
    {
        GameObject btnGo = GetButton(name);
        // Only the listener is switched, so the button stays visible either way.
        EventTriggerListener.Get(btnGo).enabled = enable;
    }

    /// <summary>
    /// 获取指定按钮对象节点（在当前界面中）
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public GameObject GetButton(string name)
    {
        Transform btn = transform.Find(name);
        return btn ? btn.gameObject : null;
    }
    /// <summary>
    /// 设置指定按钮显示或者隐藏（用渐隐方式）
    /// </summary>
    /// <param name="name"></param>
    /// <param name="show"></param>
    public void ShowButton(string name,bool show = true)
    {
        
        GameObject btnObj = GetButton(name);
        if (btnObj)
        {
            Debug.LogWarning("show button "+name + "===="+show);
            UIEffect effect = btnObj.GetComponent<UIEffect>();
            if (effect)
            {
                if (show)
                {
                    // Showing activates the button first so its effect can run, then fades it in
                    // after 0.3 s; hiding starts the fade-out and deactivates the button only when
                    // OnDisAppearEnd fires.
                    btnObj.SetActive(show);
                    effect.delayShow(0.3f);
                }
                else
                {
                    effect.disAppear(true);
                    effect.OnDisAppearEnd += () =>
                    {
                        btnObj.SetActive(show);
                    };
                }
                    
            }
            else
            {
                btnObj.SetActive(show);
            }
            // The listener is switched at once, so a button being hidden stops taking clicks
            // before its fade-out ends.
            EventTriggerListener.Get(btnObj).enabled = show;
        }
    }
    /// <summary>
    /// 按照指定参数进行显示界面
    /// </summary>
    /// <param name="type"></param>
    public void ShowUILayer(GameUIType type)
    {
        // HomeUI fades in the shop, rate, policy and start buttons.
        if (type == GameUIType.HomeUI)
        {
            ShowButton(sHomeShop, true);
            ShowButton(sHomeRate, true);
            ShowButton(sHomePolicy, true);
            ShowButton(sHomeStart, true);
        }

    }




}
