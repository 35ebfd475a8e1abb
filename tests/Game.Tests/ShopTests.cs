using System;
using System.Linq;
using GameHost;
using UnityEngine;
using Xunit;

namespace Game.Tests;

/// <summary>
/// The shop from Home (buy, restore, close) and the mini shop a locked item opens. The billing
/// stand-in answers unpaid unless a test sets PluginManager.testPaid.
/// </summary>
public class ShopTests : IDisposable
{
    const string Shop = "/Canvas/ShopLayer(Clone)/";
    const string Mini = "/Canvas/MiniShopLayer(Clone)/";

    public ShopTests() => Dispose();

    public void Dispose()
    {
        PluginManager.testPaid = false;
        PluginManager.testVideoReady = false;
    }

    /// <summary>A locked item on /GameLayer whose lock opens the mini shop.</summary>
    static LockIcon Lock(UnlockManager.UnlockContent content, string id)
    {
        var item = new GameObject(id);
        item.transform.SetParent(Host.Find("/GameLayer").transform, false);
        var icon = item.AddComponent<LockIcon>();
        icon.id = id;
        icon.unlockType = UnlockManager.UnLockType.UnLockFree;
        icon.unlockTime = UnlockManager.UnLockTime.UnLockOnce;
        icon.unlockContent = content;
        icon.isLocked = true;
        icon.lockSprite = Scenes.Blank();
        return icon;
    }

    static int Count(HostRun run, string text) => run.Output.Count(l => l.Contains(text));

    [Fact]
    public void Unpaid_buys_fail_and_unlock_nothing_while_the_blocker_holds_input()
    {
        var run = HostRun.Start();
        run.Then("tap /Canvas/GameUILayer/Btn_Shop", "tap " + Shop + "foodPack");
        Assert.NotNull(run.Find("/BlockLayer(Clone)"));
        run.Then("tap " + Shop + "decPack", "wait 2");
        Assert.Null(run.Find("/BlockLayer(Clone)"));
        Assert.Equal(1, Count(run, "====on shop button click"));

        run.Then("tap " + Shop + "decPack", "wait 2", "tap " + Shop + "fullPack", "wait 2",
            "tap " + Shop + "adsPack", "wait 2", "tap " + Shop + "close");
        Assert.Equal(4, Count(run, "[alert] Purchase failed."));
        Assert.Null(run.Find("/Canvas/ShopLayer(Clone)"));
        var unlocks = UnlockManager.instance;
        Assert.False(unlocks.isFoodUnlocked || unlocks.isDecorationUnlocked || unlocks.isAllUnlocked || unlocks.isAdsUnlocked);
        Assert.False(PluginManager.Instance.IsAdRemovedByIAP);
    }

    [Fact]
    public void A_paid_buy_unlocks_its_content_on_screen_and_after_a_restart()
    {
        var run = HostRun.Start();
        var food = Lock(UnlockManager.UnlockContent.UnlockFood, "food_lock");
        var dec = Lock(UnlockManager.UnlockContent.UnlockDecoration, "dec_lock");
        PluginManager.testPaid = true;
        run.Then("tap /Canvas/GameUILayer/Btn_Shop", "tap " + Shop + "foodPack", "wait 2",
            "tap /Canvas/GameUILayer/Btn_Shop", "tap " + Shop + "adsPack", "wait 2");

        Assert.Equal(2, Count(run, "[alert] Thank you for your purchase."));
        Assert.Null(run.Find("/Canvas/ShopLayer(Clone)"));
        Assert.False(food.isLocked);
        Assert.Null(food.lockImg);
        Assert.True(dec.isLocked);
        Assert.True(PluginManager.Instance.IsAdRemovedByIAP);

        PluginManager.testPaid = false;
        HostRun.StartIn(run.DataDir, Host.StartSeconds);
        var unlocks = UnlockManager.instance;
        Assert.True(unlocks.isFoodUnlocked && unlocks.isAdsUnlocked);
        Assert.False(unlocks.isDecorationUnlocked || unlocks.isAllUnlocked);
    }

    [Fact]
    public void Restore_says_when_nothing_was_bought_and_gives_back_what_was()
    {
        var run = HostRun.Start("tap /Canvas/GameUILayer/Btn_Shop", "tap " + Shop + "restorePack", "wait 2");
        Assert.True(run.Printed("[alert] Sorry! It looks like you haven't purchased anything yet."));

        PluginManager.testPaid = true;
        run.Then("tap " + Shop + "fullPack", "wait 2", "key Delete", "tap /Canvas/GameUILayer/Btn_Shop",
            "tap " + Shop + "restorePack", "wait 2");
        Assert.True(run.Printed("[alert] Your content has been restored!"));
        Assert.Equal(1, PlayerPrefs.GetInt(AppConfigs.Iapid_unlockall, 0));
    }

    [Fact]
    public void The_mini_shop_offers_the_locked_items_pack()
    {
        var run = HostRun.Start();
        var dec = Lock(UnlockManager.UnlockContent.UnlockDecoration, "dec_lock");
        run.Then("wait 0.1");
        Assert.True(dec.Requeset());
        run.Then("wait 0.5");
        Assert.True(run.Find(Mini + "decPack").activeSelf);
        Assert.False(run.Find(Mini + "foodPack").activeSelf);

        PluginManager.testPaid = true;
        run.Then("tap " + Mini + "decPack", "wait 2");
        Assert.True(run.Printed("[iap] purchase " + AppConfigs.Iapid_decoration + " paid"));
        Assert.False(dec.isLocked);
        Assert.Null(run.Find("/Canvas/MiniShopLayer(Clone)"));

        var food = Lock(UnlockManager.UnlockContent.UnlockFood, "food_lock");
        run.Then("wait 0.1");
        food.Requeset();
        run.Then("wait 0.5");
        Assert.True(run.Find(Mini + "foodPack").activeSelf);
        Assert.False(run.Find(Mini + "decPack").activeSelf);
        run.Then("tap " + Mini + "shopPack", "wait 0.5");
        Assert.NotNull(run.Find("/Canvas/ShopLayer(Clone)"));
        Assert.Null(run.Find("/Canvas/MiniShopLayer(Clone)"));
    }

    [Fact]
    public void The_mini_shops_free_offer_unlocks_only_after_a_watched_video()
    {
        var run = HostRun.Start();
        var food = Lock(UnlockManager.UnlockContent.UnlockFood, "food_lock");
        run.Then("wait 0.1");
        food.Requeset();
        run.Then("wait 0.5", "tap " + Mini + "getFreePack");
        Assert.True(run.Printed("[ad] reward video not ready"));
        Assert.True(food.isLocked);

        PluginManager.testVideoReady = true;
        run.Then("tap " + Mini + "getFreePack", "wait 1.5");
        Assert.False(food.isLocked);
        Assert.NotNull(run.Find("/GameLayer/Good(Clone)"));
        Assert.Equal(1, PlayerPrefs.GetInt("food_lock", 0));
        Assert.Null(run.Find("/Canvas/MiniShopLayer(Clone)"));
    }
}
