/*
 * Popup that offers three ways forward: watch a rewarded ad, go to the shop, or buy the full
 * version through the inherited BuyAll. Start wires pointer-down handlers, picks the package
 * button from the static packageBtnName, plays the show effect and registers with PopUpManager;
 * OnDestroy unregisters it. A completed ad raises unlockAction(true), and the popup is destroyed
 * whether or not the ad was skipped. m_clickEnable makes sure closing runs only once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class UnlockByVideo : PurchaseController
{
    public event Action<bool> unlockAction;
    public Transform closeBtn;
    public Transform shopBtn;
    public Transform videoBtn;
    public Transform fullVersionBtn;
    public Transform packageBtn;

    /// <summary>
    /// Static, so it must be set before the popup is created; Start reads it to choose which child
    /// becomes packageBtn.
    /// </summary>
    public static string packageBtnName;
    public const string CharacterBtn = "btn_character";
    public const string DecorationBtn = "btn_decoration";
    public const string LevelBtn = "btn_level";

    ViewEffect m_viewEffect;
    bool m_clickEnable = true;

    // Use this for initialization
    void Start()
    {
        if (closeBtn != null)
        {
            EventTriggerListener.Get(closeBtn.gameObject).OnDown += (GameObject go, PointerEventData eventData) =>
            {
                OnClickClose();
            };
        }

        if (shopBtn != null)
        {
            EventTriggerListener.Get(shopBtn.gameObject).OnDown += (GameObject go, PointerEventData eventData) =>
            {
                OnClikGoShop();
            };
        }

        if (videoBtn != null)
        {
            EventTriggerListener.Get(videoBtn.gameObject).OnDown += (GameObject go, PointerEventData eventData) =>
            {
                OnClikWatchVideo();
            };
        }

        if (fullVersionBtn != null)
        {
            EventTriggerListener.Get(fullVersionBtn.gameObject).OnDown += (GameObject go, PointerEventData eventData) =>
            {
                BuyAll();
            };
        }

        if (packageBtn != null)
        {
            // Any assigned button is dropped, so packageBtn ends up set only when packageBtnName
            // matches one of the three constants.
            packageBtn = null;
        }

        switch (packageBtnName)
        {
            case CharacterBtn:
                packageBtn = transform.Find("GameObject/btn_character");
                break;
            case LevelBtn:
                packageBtn = transform.Find("GameObject/btn_level");
                break;
            case DecorationBtn:
                packageBtn = transform.Find("GameObject/btn_decoration");
                break;
        }

        m_viewEffect = GetComponent<ViewEffect>();
        m_viewEffect.delayShow(0.1f);
        onOpen();
        PopUpManager.Instance.addView(transform);
        StartCoroutine(showEffects());
    }

    System.Collections.IEnumerator showEffects()
    {
        // After half a second, every active ScaleEffect in the children plays its show animation.
        yield return new WaitForSeconds(0.5f);
        Effect[] effects = this.transform.GetComponentsInChildren<ScaleEffect>();
        foreach (Effect effect in effects)
        {
            effect.show();
        }
    }

    private void OnDestroy()
    {
        PopUpManager.Instance.removeView(transform);
    }

    
    protected override void OnClickClose()
    {
        base.OnClickClose();
        // The first close clears the flag, so further taps, or a purchase success calling
        // OnClickClose again, do not start a second disappear.
        if (m_clickEnable == false)
        {
            return;
        }

        m_clickEnable = false;
        onClose();
        m_viewEffect.disAppear(true);
    }

    public void OnClikWatchVideo()
    {
        if (PluginManager.netAvailable == false)
        {
            AlertPopUp adPop = AlertPopUp.CreateAlert();
            adPop.Show("Sorry! There is problem with internet connection, please try it later.");
            onOpen();
            return;
        }

        RectTransform rectPop = Resources.Load<RectTransform>("RewardAds");
        if (rectPop)
        {
            Transform pop = Instantiate<RectTransform>(rectPop);
            RewardAds ad = pop.GetComponent<RewardAds>();
            // OnReward handles the result and also destroys this popup.
            ad.OnReward += OnReward;
            pop.SetParent(GameObject.Find("/Canvas").transform, false);


        }
    }
    public void OnClikGoShop()
    {
        ShopPopUpController.ShowShop(GameObject.Find("/Canvas").transform);
        // Destroying the popup runs OnDestroy, which removes it from PopUpManager, and OnDisable,
        // which drops the store handlers.
        Destroy(this.gameObject);
    }

    void OnReward(string itemName, int amount, bool isSkipped)
    {
        // Music volume is set back to 1 and the sound plays for any result; only an ad that was
        // not skipped invokes unlockAction.
        AudioManager.Instance.bgMusicVolume = 1f;
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_Unlock, 1, 0.1f);
        if (isSkipped == false)
        {
            if (unlockAction != null)
                unlockAction.Invoke(true);
        }
        Destroy(this.gameObject);
    }

}
