// Stand-in for the native ad / billing / share plug-in bridge. Nothing native is here: a purchase
// answers unpaid, a restore finds only what was paid in this run, a reward video is not ready.
// Only a test may say otherwise, through testPaid, testVideoReady and testVideoFails. Events come on later frames,
// on the main thread, as the native callbacks would.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PluginManager : MonoBehaviour
{
    /// <summary>Test switch: purchases are paid while set. Nothing in the game or host sets it.</summary>
    public static bool testPaid = false;

    /// <summary>Test switch: a reward video is ready while set. Nothing in the game or host sets it.</summary>
    public static bool testVideoReady = false;

    /// <summary>Test switch: a ready reward video fails to show while set. Nothing in the game or host sets it.</summary>
    public static bool testVideoFails = false;

    private static PluginManager m_instance;

    public static PluginManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                GameObject go = new GameObject("[PluginManager]");
                m_instance = go.AddComponent<PluginManager>();
                DontDestroyOnLoad(go);
            }
            return m_instance;
        }
    }

    public static bool netAvailable
    {
        get { return Application.internetReachability != NetworkReachability.NotReachable; }
    }

    public event Action<string, int, bool> OnAdsRewardHandler;
    public event Action<AdType> OnAdsShowHandler;
    public event Action<AdType> OnAdsRemoveHandler;
    public event Action<AdType> OnAdsFailedHandler;

    public event Action OnImageSaveSuccessed;
    public event Action OnImageSaveFailed;
    public event Action OnShareDidSuccessed;
    public event Action OnShareDidFailed;

    public event Action<string> OnPurchaseSuccessEvent;
    public event Action<string> OnPurchaseFailedEvent;
    public event Action<string> OnRestoreSuccessEvent;
    public event Action<string> OnRestoreFailedEvent;
    public event Action<string> OnRestoreCancelledEvent;
    public event Action<string[]> OnRestoreQuerySuccessEvent;
    public event Action OnNoRestoreEvent;
    public event Action OnStartIapEvent;
    public event Action OnEndIapEvent;
    public event Action OnProductsNotReadyEvent;

    /// <summary>Answer to RequestPermission; the latest one assigned is called.</summary>
    public Action<bool> OnPermissionAction;

    public bool IsAdRemovedByIAP { get; set; }

    /// <summary>True while a purchase or restore is in progress.</summary>
    public bool isIap { get; private set; }

    public IAPPlugin iapPlugin { get; private set; }
    public InternalSDK internalSDk { get; private set; }
    public SharePlugin sharePlugin { get; private set; }
    public MoreGamePlugin moreGame { get; private set; }

    //product ids paid in this run, found again by a restore
    private List<string> m_paidIds = new List<string>();

    void Awake()
    {
        iapPlugin = new IAPPlugin(this);
        internalSDk = new InternalSDK();
        sharePlugin = new SharePlugin(this);
        moreGame = new MoreGamePlugin();
    }

    internal static void Print(string line)
    {
        if (Engine.output != null)
        {
            Engine.output(line);
        }
    }

    /// <summary>
    /// Shows a reward video when one is ready and returns true; the show, reward and remove events
    /// follow (under testVideoFails, a frame later only the failed event). Without a ready video
    /// nothing is shown and no event comes.
    /// </summary>
    public bool ShowRewardAdOrShowCrossIfRewardNotReady()
    {
        if (!testVideoReady)
        {
            Print("[ad] reward video not ready");
            return false;
        }

        Print("[ad] reward video shown");
        StartCoroutine(RewardVideo());
        return true;
    }

    private IEnumerator RewardVideo()
    {
        if (testVideoFails)
        {
            yield return null;
            Print("[ad] reward video failed");
            if (OnAdsFailedHandler != null)
            {
                OnAdsFailedHandler(AdType.Reward);
            }
            yield break;
        }
        if (OnAdsShowHandler != null)
        {
            OnAdsShowHandler(AdType.Reward);
        }
        yield return new WaitForSeconds(1f);
        Print("[ad] reward video watched");
        if (OnAdsRewardHandler != null)
        {
            OnAdsRewardHandler("reward", 1, false);
        }
        if (OnAdsRemoveHandler != null)
        {
            OnAdsRemoveHandler(AdType.Reward);
        }
    }

    /// <summary>
    /// Asks for storage permission; OnPermissionAction gets the answer on the next frame.
    /// </summary>
    public void RequestPermission()
    {
        Print("[permission] storage permission granted");
        StartCoroutine(NextFrame(() =>
        {
            if (OnPermissionAction != null)
            {
                OnPermissionAction(true);
            }
        }));
    }

    public void QuitGame()
    {
        Print("[quit] the game quits");
    }

    internal void Purchase(string productId)
    {
        StartCoroutine(PurchaseFlow(productId));
    }

    internal void Restore()
    {
        StartCoroutine(RestoreFlow());
    }

    internal void ImageSaved(bool success)
    {
        StartCoroutine(NextFrame(() =>
        {
            Action handler = success ? OnImageSaveSuccessed : OnImageSaveFailed;
            if (handler != null)
            {
                handler();
            }
        }));
    }

    internal void Shared(bool success)
    {
        StartCoroutine(NextFrame(() =>
        {
            Action handler = success ? OnShareDidSuccessed : OnShareDidFailed;
            if (handler != null)
            {
                handler();
            }
        }));
    }

    // Start, then a frame later End and the answer: paid only under testPaid.
    private IEnumerator PurchaseFlow(string productId)
    {
        isIap = true;
        Print("[iap] purchase " + productId);
        if (OnStartIapEvent != null)
        {
            OnStartIapEvent();
        }
        yield return null;
        isIap = false;
        if (OnEndIapEvent != null)
        {
            OnEndIapEvent();
        }

        if (testPaid)
        {
            if (!m_paidIds.Contains(productId))
            {
                m_paidIds.Add(productId);
            }
            Print("[iap] purchase " + productId + " paid");
            if (OnPurchaseSuccessEvent != null)
            {
                OnPurchaseSuccessEvent(productId);
            }
        }
        else
        {
            Print("[iap] purchase " + productId + " not paid");
            if (OnPurchaseFailedEvent != null)
            {
                OnPurchaseFailedEvent(productId);
            }
        }
    }

    // Start, then a frame later End and what was found: the ids paid in this run, or nothing.
    private IEnumerator RestoreFlow()
    {
        isIap = true;
        Print("[iap] restore purchases");
        if (OnStartIapEvent != null)
        {
            OnStartIapEvent();
        }
        yield return null;
        isIap = false;
        if (OnEndIapEvent != null)
        {
            OnEndIapEvent();
        }

        if (m_paidIds.Count == 0)
        {
            Print("[iap] restore found nothing");
            if (OnNoRestoreEvent != null)
            {
                OnNoRestoreEvent();
            }
        }
        else
        {
            Print("[iap] restore found " + string.Join(",", m_paidIds.ToArray()));
            if (OnRestoreQuerySuccessEvent != null)
            {
                OnRestoreQuerySuccessEvent(m_paidIds.ToArray());
            }
        }
    }

    private IEnumerator NextFrame(Action action)
    {
        yield return null;
        action();
    }
}
