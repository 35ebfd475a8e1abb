/*
 * Holds the fixed message texts shown to players and the in-app purchase product IDs for three
 * stores, and picks the matching ID set at runtime. Each of the four Iapid properties asks
 * getPlatformCode for the current store on every read and returns the matching static ID field, so
 * callers never choose a store themselves. getPlatformCode alone decides the store, from an editor
 * check or from a value read on the Android side.
 */
using UnityEngine;

public class AppConfigs
{
    public enum PlatFormType
    {
        Unity_IOS = 0,
        Unity_GOOGLEPLAY = 1,
        Unity_AMAZON = 2
    }

    public const string Privacy_Url = "http://www.ellanix.com/privacy-policy/";

    public const string Video_NotAvailable = " Sorry! There is no video clip available.";
    /// <summary>
    /// 网络提示文字
    /// </summary>
    public const string Net_NotAvailable = "Sorry! There is problem with internet connection, please try it later.";

    public const string Coins_NotEnough = "Sorry, you don't have enough coins!Keep playing to earn more coins.";

    public const string GoMap_tips = "Are you sure you want to return to the map?";

    public const string SkipLevel_tips = "You have not used all of the tools! Are you sure you want to skip current level? ";

    public const string UnlockDayByVideo = "You didn't finish the previous level.Do you want to watch the video to unlock this level?";

    /// <summary>
    /// The product IDs are mutable statics rather than const, so they can be reassigned at runtime,
    /// and the Iapid properties return whatever value they hold at the moment of the read.
    /// </summary>
    public static string ios_full_version = "com.ixdato.rainbowicecream.unlockall";
    public static string ios_all_food = "com.ixdato.rainbowicecream.food";
    public static string ios_all_decoration = "com.ixdato.rainbowicecream.decorations";
    public static string ios_no_ads = "com.ixdato.rainbowicecream.noads";

    public static string gp_full_version = "com.welvato.rainbow_ice_cream.unlockall";
    public static string gp_all_food = "com.welvato.rainbow_ice_cream.food";
    public static string gp_all_decoration = "com.welvato.rainbow_ice_cream.decorations";
    public static string gp_no_ads = "com.welvato.rainbow_ice_cream.noads";

    public static string amazon_full_version = "com.welvato.rainbow_icecream.unlockall";
    public static string amazon_all_food = "com.welvato.rainbow_icecream.food";
    public static string amazon_all_decoration = "com.welvato.rainbow_icecream.decorations";
    public static string amazon_no_ads = "com.welvato.rainbow_icecream.noads";

    /// <summary>
    /// Returns the Google Play or Amazon ID when getPlatformCode reports that store, and any other
    /// result falls to the default branch; the other three Iapid properties follow the same
    /// pattern.
    /// </summary>
    public static string Iapid_food
    {
        get
        {
            switch (getPlatformCode())
            {
                case PlatFormType.Unity_GOOGLEPLAY:
                    return gp_all_food;
                case PlatFormType.Unity_AMAZON:
                    return amazon_all_food;
                default:
                    return ios_all_food;
            }
        }
    }

    public static string Iapid_decoration
    {
        get
        {
            switch (getPlatformCode())
            {
                case PlatFormType.Unity_GOOGLEPLAY:
                    return gp_all_decoration;
                case PlatFormType.Unity_AMAZON:
                    return amazon_all_decoration;
                default:
                    return ios_all_decoration;
            }
        }
    }

    public static string Iapid_ads
    {
        get
        {
            switch (getPlatformCode())
            {
                case PlatFormType.Unity_GOOGLEPLAY:
                    return gp_no_ads;
                case PlatFormType.Unity_AMAZON:
                    return amazon_no_ads;
                default:
                    return ios_no_ads;
            }
        }
    }

    public static string Iapid_unlockall
    {
        get
        {
            switch (getPlatformCode())
            {
                case PlatFormType.Unity_GOOGLEPLAY:
                    return gp_full_version;
                case PlatFormType.Unity_AMAZON:
                    return amazon_full_version;
                default:
                    return ios_full_version;
            }
        }
    }

    /// <summary>
    /// 获取当前商店平台，编辑器下按GooglePlay处理
    /// </summary>
    public static PlatFormType getPlatformCode()
    {
        // In the Unity editor on macOS or Windows no native object is queried, so purchases tried
        // while testing use the Google Play IDs.
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            return PlatFormType.Unity_GOOGLEPLAY;
        }

        // On a device this reads the static int field platformCode from the Android-side IAP
        // manager object, and the read and its log line happen again on every Iapid property
        // access.
        int code = AndroidHelper.getIapManagerAndroidObject().GetStatic<int>("platformCode");
        Debug.Log("platformCode---------->" + code);

        // Only a code of 33 selects Amazon; any other value, for example 0, leaves the result at
        // Google Play.
        PlatFormType type = PlatFormType.Unity_GOOGLEPLAY;
        if (code == 33)
        {
            type = PlatFormType.Unity_AMAZON;
        }
        return type;
    }

}
