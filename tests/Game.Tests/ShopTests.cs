/*
 * Drives the Home shop and the mini shop through scripted runs, with PluginManager.testPaid
 * deciding whether a purchase reports paid. The constructor and Dispose both clear the switches,
 * so every test starts unpaid with no video ready. Results are read from printed lines (counted by
 * Count), from objects found by path, and from UnlockManager and PlayerPrefs, including after a
 * restart in the same data directory.
 */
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

    /// <summary>
    /// Clearing in the constructor as well means a switch left set elsewhere cannot leak into this
    /// test.
    /// </summary>
    public ShopTests() => Dispose();

    public void Dispose()
    {
        PluginManager.testPaid = false;
        PluginManager.testVideoReady = false;
    }

    const string Cup = "/Canvas/CupScroll/content/item";

    /// <summary>
    /// Matches text anywhere in a line and counts each matching line, so a message printed twice
    /// counts twice.
    /// </summary>
    static int Count(HostRun run, string text) => run.Output.Count(l => l.Contains(text));

    [Fact]
    public void Unpaid_buys_fail_and_unlock_nothing_while_the_blocker_holds_input()
    {
        var run = HostRun.Start();
        run.Then("tap /Canvas/GameUILayer/Btn_Shop", "tap " + Shop + "foodPack");
        // A pack tap raises the BlockLayer; the decPack tap made while it is up is swallowed,
        // which is why only one shop click is counted.
        Assert.NotNull(run.Find("/BlockLayer(Clone)"));
        run.Then("tap " + Shop + "decPack", "wait 2");
        Assert.Null(run.Find("/BlockLayer(Clone)"));
        Assert.Equal(1, Count(run, "====on shop button click"));

        run.Then("tap " + Shop + "decPack", "wait 2", "tap " + Shop + "fullPack", "wait 2",
            "tap " + Shop + "adsPack", "wait 2", "tap " + Shop + "close");
        // Four failures: the first foodPack plus decPack, fullPack and adsPack; the blocked
        // decPack tap adds none.
        Assert.Equal(4, Count(run, "[alert] Purchase failed."));
        Assert.Null(run.Find("/Canvas/ShopLayer(Clone)"));
        var unlocks = UnlockManager.instance;
        Assert.False(unlocks.isFoodUnlocked || unlocks.isDecorationUnlocked || unlocks.isAllUnlocked || unlocks.isAdsUnlocked);
        Assert.False(PluginManager.Instance.IsAdRemovedByIAP);
    }

    [Fact]
    public void A_paid_buy_is_saved_and_kept_after_a_restart()
    {
        var run = HostRun.Start();
        PluginManager.testPaid = true;
        // Btn_Shop is tapped again because a paid buy closes the shop.
        run.Then("tap /Canvas/GameUILayer/Btn_Shop", "tap " + Shop + "foodPack", "wait 2",
            "tap /Canvas/GameUILayer/Btn_Shop", "tap " + Shop + "adsPack", "wait 2");

        Assert.Equal(2, Count(run, "[alert] Thank you for your purchase."));
        Assert.Null(run.Find("/Canvas/ShopLayer(Clone)"));
        Assert.True(PluginManager.Instance.IsAdRemovedByIAP);

        PluginManager.testPaid = false;
        // The restart runs unpaid, so the flags read next can only come from what the paid run
        // saved.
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
        // The Delete key wipes the saved prefs, so the unlock-all value read afterwards must have
        // been written back by the restore.
        run.Then("tap " + Shop + "fullPack", "wait 2", "key Delete", "tap /Canvas/GameUILayer/Btn_Shop",
            "tap " + Shop + "restorePack", "wait 2");
        Assert.True(run.Printed("[alert] Your content has been restored!"));
        Assert.Equal(1, PlayerPrefs.GetInt(AppConfigs.Iapid_unlockall, 0));
    }

    [Fact]
    public void A_locked_cup_opens_the_mini_shop_with_its_pack_in_each_chooser_and_is_not_picked()
    {
        var run = HostRun.Start(HostRun.ToChooseScene);
        foreach (var dessert in new[] { "Yogurt", "Slushy", "Sundae" })
        {
            // In each chooser, locked cup 1 opens the mini shop showing the decoration pack but
            // not the food pack, and it is not chosen.
            run.Then("tap /Canvas/" + dessert, "wait 3", "tap " + Cup + "1/Cup(Clone)", "wait 0.5");
            Assert.True(run.Find(Mini + "decPack").activeSelf, dessert);
            Assert.False(run.Find(Mini + "foodPack").activeSelf, dessert);
            Assert.False(run.Printed("====choose====1"), dessert);

            run.Then("tap " + Mini + "close", "wait 1", "tap " + Cup + "2/Cup(Clone)", "wait 1");
            Assert.Null(run.Find("/Canvas/MiniShopLayer(Clone)"));
            // Cup 2 carries no lock, so it is picked directly and sets m_cupIndex to 2.
            Assert.Equal(2, GameDatas.Instance.m_cupIndex);
            run.Then("tap /Canvas/GameUILayer/Btn_Home", "wait 1");
        }
        // One "choose 2" line for each of the three desserts.
        Assert.Equal(3, Count(run, "====choose====2"));

        // Its shop button swaps it for the full shop.
        run.Then("tap /Canvas/Yogurt", "wait 3", "tap " + Cup + "1/Cup(Clone)", "wait 0.5", "tap " + Mini + "shopPack", "wait 0.5");
        Assert.NotNull(run.Find("/Canvas/ShopLayer(Clone)"));
        Assert.Null(run.Find("/Canvas/MiniShopLayer(Clone)"));
    }

    [Fact]
    public void The_pack_bought_in_the_mini_shop_lifts_the_locks_of_its_content()
    {
        var run = HostRun.Start([.. HostRun.ToYogurtCups, "tap " + Cup + "1/Cup(Clone)", "wait 0.5"]);
        PluginManager.testPaid = true;
        run.Then("tap " + Mini + "decPack", "wait 2");
        // The paid decoration purchase closes the mini shop and removes the icons of both cup 1
        // and cup 3, after which cup 1 can be chosen.
        Assert.True(run.Printed("[iap] purchase " + AppConfigs.Iapid_decoration + " paid"));
        Assert.Null(run.Find("/Canvas/MiniShopLayer(Clone)"));
        Assert.Null(run.Find(Cup + "1/Cup(Clone)/rewardIcon"));
        Assert.Null(run.Find(Cup + "3/Cup(Clone)/rewardIcon"));

        run.Then("tap " + Cup + "1/Cup(Clone)");
        Assert.True(run.Printed("====choose====1"));
    }
}
