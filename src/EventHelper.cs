/*
 * Reports which screen the player is on by logging the screen name and passing it to
 * ModuleManager.EnterModule, along with a flag whose value for the home screen depends on purchase
 * state.
 */
using UnityEngine;

/// <summary>
/// EventHelper.cs
/// 项目的埋点封装类
/// </summary>
public class EventHelper
{
    public const string ScreenName_Home = "food1.0_home";
    public static string[] LevelScreenNames = new string[] {
        "food1.0_core_glowcottoncandy",
        "food1.0_core_glowcupcake",
        "food1.0_core_glowmilkshake",
        "food1.0_core_glowicecream",
    };


	/// <summary>
    /// 发送页面埋点
    /// </summary>
    /// <param name="_eventName"></param>
    /// <param name="isShowCBCP"></param>
    public static void sendScreenEvent(string _eventName, bool isShowCBCP = false)
    {
        Debug.Log("ScreenEvent-------->" + _eventName);

        ModuleManager.Instance.EnterModule(_eventName, isShowCBCP);
    }

	/// <summary>
    /// 根据游戏场景名发送页面埋点
    /// </summary>
    /// <param name="_sceneName"></param>
    public static void sendEventByScene(string _sceneName)
    {
        // Only the exact scene name HomeScene sends anything, and other names are ignored. The
        // flag is passed as true unless either the no-ads or the unlock-all purchase is held.
        if (_sceneName.Equals("HomeScene"))
        {
            if (UnlockManager.instance.isAdsUnlocked || UnlockManager.instance.isAllUnlocked )
            {
                sendScreenEvent(ScreenName_Home);
            }
            else
            {
                sendScreenEvent(ScreenName_Home, true);
            }
        }
    }


}
