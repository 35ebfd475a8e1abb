using UnityEngine;
using UnityEngine.UI;

namespace GameHost;

// What a picker's RewardManager puts on its locked items, and what a tap on one opens.
public static partial class Scenes
{
    /// <summary>
    /// The lock RewardManager.AddLock puts on each locked item: a LockIcon (a tap opens the mini shop,
    /// whose free video opens it for 24 hours; the scripts never set isLocked, so the prefab does) and
    /// its RewardLockLayer.
    /// </summary>
    [Prefab("Prefab/RewardLock")]
    static GameObject RewardLock()
    {
        var go = Obj("RewardLock");
        var icon = go.AddComponent<LockIcon>();
        icon.lockSprite = Blank();
        icon.unlockType = UnlockManager.UnLockType.UnLockFree;
        icon.unlockTime = UnlockManager.UnLockTime.UnLockInTime;
        icon.isLocked = true;
        go.AddComponent<RewardLockLayer>();
        return go;
    }

    /// <summary>AlertPopUp: a message with a close button (Content/ButtonClose), shown through its ViewEffect.</summary>
    [Prefab("AlertPopUp")]
    static GameObject AlertPopUpLayer()
    {
        var popup = UI("AlertPopUp", null);
        popup.AddComponent<ViewEffect>();
        var content = UIImage("Content", popup, 0, 0, 500, 300).gameObject;
        UIImage("ButtonClose", content, 220, 120, 70, 70);
        popup.AddComponent<AlertPopUp>().txtInfo = UI("txtInfo", content, 0, 0, 400, 200).AddComponent<Text>();
        return popup;
    }
}
