/*
 * Shared base for shop popups that start in-app purchases and turn their results into unlocks. On
 * device, each Buy method calls PurchaseById on PluginManager's iap plugin. In the editor it skips
 * the store and feeds its product id to OnRestoreQuerySuccess as if the product had been restored,
 * then closes. Results return through PluginManager events, which are subscribed in OnEnable and
 * removed in OnDisable. CheckIapId maps a product id to an UnlockManager flag and the Messenger
 * broadcast that LockIcon listens for. OnClickClose is an empty virtual hook that subclasses
 * override to close themselves.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PurchaseController : SoundView
{
    public void BuyDecoration()
    {

        Debug.LogError("======BuyDecoration===");
        Debug.LogError("======platform==="+Application.platform);
        // In the Unity editor no store is contacted: the id goes straight through the restore
        // path, which unlocks it and shows the restored dialog, and then the view closes.
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
          
            string[] strs = new string[1];
            strs[0] = AppConfigs.Iapid_decoration;
            OnRestoreQuerySuccess(strs);
            OnClickClose();
            return;
        }

        // The purchase outcome arrives later through the PluginManager events, never as a return
        // value here.
        PluginManager.Instance.iapPlugin.PurchaseById(AppConfigs.Iapid_decoration);
    }

    public void BuyAds()
    {
        // Same editor shortcut and store call as BuyDecoration, applied to the ad-removal product.
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            string[] strs = new string[1];
            strs[0] = AppConfigs.Iapid_ads;
            OnRestoreQuerySuccess(strs);
            OnClickClose();
            return;
        }
        PluginManager.Instance.iapPlugin.PurchaseById(AppConfigs.Iapid_ads);
    }

    public void BuyFoods()
    {

        Debug.LogError("======BuyFoods===");
        Debug.LogError("======platform==="+Application.platform);
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            Debug.LogError("======Iapid_food==="+AppConfigs.Iapid_food);
            string[] strs = new string[1];
            strs[0] = AppConfigs.Iapid_food;
            OnRestoreQuerySuccess(strs);
            OnClickClose();
            return;
        }

        PluginManager.Instance.iapPlugin.PurchaseById(AppConfigs.Iapid_food);
    }

    public void BuyAll()
    {
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            string[] strs = new string[1];
            strs[0] = AppConfigs.Iapid_unlockall;
            OnRestoreQuerySuccess(strs);
            OnClickClose();
            return;
        }

        PluginManager.Instance.iapPlugin.PurchaseById(AppConfigs.Iapid_unlockall);
    }


    public void Restore()
    {
        // Owned ids come back as a list through OnRestoreQuerySuccess; failure, cancel and
        // nothing-to-restore each have their own event.
        PluginManager.Instance.iapPlugin.RestoreAllPurchases();
    }

    /// <summary>
    /// Empty here; it runs after editor purchases and after every successful purchase, so an
    /// override decides what closing means.
    /// </summary>
    protected virtual void OnClickClose()
    { }

    private void OnEnable()
    {
        // Every handler added here is removed in OnDisable; otherwise a hidden or destroyed popup
        // would keep reacting to later store events on the PluginManager singleton.
        PluginManager.Instance.OnPurchaseSuccessEvent += OnPurchaseSuccess;
        PluginManager.Instance.OnPurchaseFailedEvent += OnPurchaseFailed;
        
        PluginManager.Instance.OnRestoreFailedEvent += OnRestoreFailed;
        PluginManager.Instance.OnRestoreQuerySuccessEvent += OnRestoreQuerySuccess;
        PluginManager.Instance.OnRestoreSuccessEvent += OnRestoreSuccess;
        PluginManager.Instance.OnRestoreCancelledEvent += OnRestoreCancelled;
        PluginManager.Instance.OnNoRestoreEvent += OnNoRestore;

        PluginManager.Instance.OnStartIapEvent += OnProductRequestBegin;
        PluginManager.Instance.OnEndIapEvent += OnProductRequestEnd;
        PluginManager.Instance.OnProductsNotReadyEvent += OnProductsNotReady;
    }

    private void OnDisable()
    {
        PluginManager.Instance.OnPurchaseSuccessEvent -= OnPurchaseSuccess;
        PluginManager.Instance.OnPurchaseFailedEvent -= OnPurchaseFailed;

        PluginManager.Instance.OnRestoreFailedEvent -= OnRestoreFailed;
        PluginManager.Instance.OnRestoreQuerySuccessEvent -= OnRestoreQuerySuccess;
        PluginManager.Instance.OnRestoreSuccessEvent -= OnRestoreSuccess;
        PluginManager.Instance.OnRestoreCancelledEvent -= OnRestoreCancelled;
        PluginManager.Instance.OnNoRestoreEvent -= OnNoRestore;

        PluginManager.Instance.OnStartIapEvent -= OnProductRequestBegin;
        PluginManager.Instance.OnEndIapEvent -= OnProductRequestEnd;
        PluginManager.Instance.OnProductsNotReadyEvent -= OnProductsNotReady;
    }

    private void OnPurchaseSuccess(string iapId)
    {
        // The unlock is applied before the dialog and the close, so listening icons are already
        // updated when the view goes away.
        CheckIapId(iapId);
        PluginManager.Instance.internalSDk.popAlertDialog("Thank you for your purchase.");
        OnClickClose();
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_Unlock, 1f, 0.2f);
    }

    private void OnPurchaseFailed(string iapId)
    {
        // The message depends on device reachability at the moment of failure, not on any reason
        // given by the store.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            PluginManager.Instance.internalSDk.popAlertDialog("Please connect to internet and try again!");
        }
        else
        {
            PluginManager.Instance.internalSDk.popAlertDialog("Purchase failed.");
        }
    }

    private void OnPurchaseCancelled(string iapId)
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Your purchase was canceled. No purchase was made and your account was not charged.");
    }

    private void OnRestoreFailed(string iapId)
    {
        PluginManager.Instance.internalSDk.popAlertDialog("We have detected a problem restoring your purchases. No purchases were restored. Please check your device settings and storage and try again later..");
    }

    private void OnRestoreQuerySuccess(string[] iapIds)
    {
        Debug.LogError("======OnRestoreQuerySuccess==="+iapIds);
        Debug.LogError("======OnRestoreQuerySuccess==="+(iapIds != null && iapIds.Length > 0 ? iapIds[0] : ""));
        // A null or empty list shows the no-record message. Otherwise each id goes through
        // CheckIapId, where ids matching no product are passed over, but the restored message
        // still shows for any non-empty list.
        if (iapIds != null && iapIds.Length > 0)
        {
            for (int i = 0; i < iapIds.Length; i++)
            {
                string iapId = iapIds[i];
                CheckIapId(iapId);
            }

            PluginManager.Instance.internalSDk.popAlertDialog("Your content has been restored!");
        }
        else
        {
            PluginManager.Instance.internalSDk.popAlertDialog("No purchase record has been found.");
        }
    }

    private void OnRestoreSuccess(string iapId)
    {
    }

    private void OnRestoreCancelled(string iapId)
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Sorry, restore transaction failed !");
    }

    private void OnNoRestore()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Sorry! It looks like you haven't purchased anything yet.");
    }


    private void OnProductRequestBegin()
    {
        // Paired with OnProductRequestEnd: the block layer covers input while a store request runs
        // and is taken off when it ends.
        BlockLayer.Show();
    }

    private void OnProductRequestEnd()
    {
        BlockLayer.Remove(2f);
    }

    private void OnProductsNotReady()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Purchase not ready.");
    }

    private void CheckIapId(string iapId)
    {
        Debug.LogError("======CheckIapId==="+iapId);
        // Exact string comparison against the AppConfigs ids; at most one branch runs, and an
        // unknown id changes nothing.
        if (iapId == AppConfigs.Iapid_decoration)
        {
            UnlockManager.instance.setDecorationUnlocked(true);
            Messenger.DispatchEvent("event_unlock_decoration", (int)UnlockManager.UnlockContent.UnlockDecoration);
        }
        else if (iapId == AppConfigs.Iapid_food)
        {
            UnlockManager.instance.setFoodUnlocked(true);
            Messenger.DispatchEvent("event_unlock_food", (int)UnlockManager.UnlockContent.UnlockFood);
        }
        else if (iapId == AppConfigs.Iapid_unlockall)
        {
            // Unlock-all also sets the same ad-removal flag as the ads product.
            PluginManager.Instance.IsAdRemovedByIAP = true;
            UnlockManager.instance.setAllUnlocked(true);
            // Sends None because UnlockAll handlers ignore the value; the decoration and food
            // branches send their content so LockIcon can filter on it.
            Messenger.DispatchEvent("event_unlock_all", (int)UnlockManager.UnlockContent.None);
        }
        else if (iapId == AppConfigs.Iapid_ads)
        {
            PluginManager.Instance.IsAdRemovedByIAP = true;
            UnlockManager.instance.setAdsUnlocked(true);
            Messenger.DispatchEvent("event_unlock_ads", (int)UnlockManager.UnlockContent.None);
        }
    }
}
