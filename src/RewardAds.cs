/*
 * Shows one reward ad on Start and destroys its object once the outcome is known. OnEnable wires
 * the plugin events before Start runs. A reward is forwarded to OnReward and ends the object; a
 * reward-type failure is forwarded to OnFailed and ends it, and other failures are only forwarded.
 * In the editor a placeholder reward fires at once, so listeners must subscribe before Start.
 */
using UnityEngine;

public class RewardAds : MonoBehaviour
{

    public event System.Action<string, int, bool> OnReward;
    public event System.Action<AdType> OnFailed;

    private float m_volume = 1.0f;

    // Use this for initialization
    void Start()
    {
        showAds();
    }

    void showAds()
    {
        if (UnityEngine.Application.platform == RuntimePlatform.OSXEditor || UnityEngine.Application.platform == RuntimePlatform.WindowsEditor)
        {
            OnAdsRewardHandler("itemName", 1, false);
            removeAdsView();
            return;
        }

        // On true the object waits for plugin callbacks; on false it is destroyed at once.
        bool result = PluginManager.Instance.ShowRewardAdOrShowCrossIfRewardNotReady();
        if (result)
        {

        }
        else
        {
            removeAdsView();
        }
    }

    void OnEnable()
    {
        PluginManager.Instance.OnAdsRewardHandler += OnAdsRewardHandler;
        PluginManager.Instance.OnAdsShowHandler += OnAdsShowHander;
        PluginManager.Instance.OnAdsFailedHandler += OnAdsFailedHandler;
    }

    void OnDisable()
    {
        PluginManager.Instance.OnAdsRewardHandler -= OnAdsRewardHandler;
        PluginManager.Instance.OnAdsShowHandler -= OnAdsShowHander;
        PluginManager.Instance.OnAdsFailedHandler -= OnAdsFailedHandler;
    }

    void OnAdsRewardHandler(string itemName, int amount, bool isSkipped)
    {
        if (this.OnReward != null)
        {
            OnReward(itemName, amount, isSkipped);
        }
        removeAdsView();
    }

    void OnAdsShowHander(AdType adType)
    {
        // Showing any ad sets the music volume to zero.
        AudioManager.Instance.bgMusicVolume = 0;
    }

    void OnAdsFailedHandler(AdType adType)
    {
        if (this.OnFailed != null)
        {
            this.OnFailed(adType);
        }

        if (adType == AdType.Reward)
        {
            removeAdsView();
        }
    }

    void removeAdsView()
    {
        Destroy(this.gameObject);
    }

}
