/*
 * Tests reward locks in two ways. Scripted runs drive the yogurt cup chooser and the mini shop's
 * free video offer, with the static PluginManager switches set between steps so each tap meets the
 * wanted ad outcome. Picker builds a bare RewardManager on fresh data, and Lock and Locked read
 * each item's lock from its "rewardIcon" child. Dispose clears the switches because they are
 * static and would otherwise carry into the next test.
 */
using System;
using GameHost;
using UnityEngine;
using Xunit;

namespace Game.Tests;

/// <summary>Reward locks: RewardManager puts them on a picker's items; the mini shop's free video lifts one for 24 hours.</summary>
public class RewardTests : IDisposable
{
    /// <summary>The test switches are left as the game finds them.</summary>
    public void Dispose() =>
        (PluginManager.testVideoReady, PluginManager.testVideoFails, PluginManager.testPaid) = (false, false, false);

    /// <summary>A picker of six items whose RewardManager locks ids "cup_1".."cup_5" when it starts.</summary>
    static RewardManager Picker(RewardManager.LockType type, params (string id, TimeSpan ago)[] unlocked)
    {
        // A new data directory gives every picker empty PlayerPrefs, so the only unlocks it can
        // see are the ones written below.
        HostRun.UseDataDir(HostRun.NewDataDir());
        Host.Setup();
        foreach (var (id, ago) in unlocked)
            PlayerPrefs.SetString(id, (DateTime.Now - ago).Ticks.ToString());
        // Init is called only after the unlock times are in PlayerPrefs.
        UnlockManager.instance.Init();
        var picker = new GameObject("picker").AddComponent<RewardManager>();
        picker.m_utils = [];
        for (int i = 0; i < 6; i++)
            picker.m_utils.Add(new GameObject("item" + i));
        (picker.m_lockKey, picker.m_lockSufKey, picker.m_lockType) = ("cup", "_", type);
        // One frame lets the RewardManager run its start-up locking before the picker is returned.
        Engine.Step();
        return picker;
    }

    /// <summary>
    /// Gives null when the item has no "rewardIcon" child, which Locked counts as unlocked.
    /// </summary>
    static LockIcon Lock(RewardManager picker, int i) => picker.m_utils[i].transform.Find("rewardIcon")?.GetComponent<LockIcon>();

    /// <summary>
    /// An item counts as locked only if its icon exists and still has a lockImg, so an icon without
    /// one counts as open.
    /// </summary>
    static int[] Locked(RewardManager picker) =>
        Array.FindAll([0, 1, 2, 3, 4, 5], i => Lock(picker, i) is { } icon && icon.lockImg != null);

    const string Cup1 = "/Canvas/CupScroll/content/item1/Cup(Clone)";
    const string FreeOffer = "/Canvas/MiniShopLayer(Clone)/getFreePack";

    [Fact]
    public void The_free_offer_alerts_without_network_and_unlocks_nothing_when_no_video_is_ready_or_it_fails()
    {
        // Tapping the locked first cup opens the mini shop, whose getFreePack is the free offer;
        // the next cup carries no icon at all.
        var run = HostRun.Start([.. HostRun.ToYogurtCups, "tap " + Cup1, "wait 0.5"]);
        Assert.NotNull(run.Find(Cup1 + "/rewardIcon/lockImg"));
        Assert.Null(run.Find("/Canvas/CupScroll/content/item2/Cup(Clone)/rewardIcon"));

        Engine.SetInternetReachability(NetworkReachability.NotReachable);
        run.Then("tap " + FreeOffer);
        Assert.Contains("internet", run.Find("/Canvas/AlertPopUp(Clone)").GetComponent<AlertPopUp>().txtInfo.text);
        run.Then("tap /Canvas/AlertPopUp(Clone)/Content/ButtonClose", "wait 1");
        Assert.Null(run.Find("/Canvas/AlertPopUp(Clone)"));

        Engine.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
        run.Then("tap " + FreeOffer, "wait 2");
        // Line gives the index of a printed line, so comparing indices checks that the message
        // came after the tap.
        Assert.True(run.Line("[ad] reward video not ready") > run.Line("> tap " + FreeOffer));
        Assert.Null(run.Find("/Canvas/RewardAds(Clone)"));
        Assert.NotNull(run.Find(Cup1 + "/rewardIcon/lockImg"));
        // No "yogurt_cup1" key means no unlock time was saved.
        Assert.False(PlayerPrefs.HasKey("yogurt_cup1"));

        (PluginManager.testVideoReady, PluginManager.testVideoFails) = (true, true);
        run.Then("tap " + FreeOffer, "wait 2");
        Assert.True(run.Line("[ad] reward video failed") > run.Line("[ad] reward video not ready"));
        Assert.Null(run.Find("/Canvas/RewardAds(Clone)"));
        Assert.NotNull(run.Find(Cup1 + "/rewardIcon/lockImg"));
    }

    [Fact]
    public void A_watched_video_unlocks_the_cup_and_saves_its_id_for_the_next_launch()
    {
        var run = HostRun.Start([.. HostRun.ToYogurtCups, "tap " + Cup1, "wait 0.5"]);
        PluginManager.testVideoReady = true;
        run.Then("tap " + FreeOffer);
        Assert.True(run.Printed("[ad] reward video shown"));
        // Background music is muted while the video plays and set back to 1 once it ends.
        Assert.Equal(0, AudioManager.Instance.bgMusicVolume);

        run.Then("wait 2");
        Assert.Null(run.Find(Cup1 + "/rewardIcon"));
        Assert.NotNull(run.Find("/GameLayer/Good(Clone)"));
        // The saved value must be the ticks of about now, less than a minute old.
        Assert.True(DateTime.Now.Ticks - long.Parse(PlayerPrefs.GetString("yogurt_cup1")) < TimeSpan.TicksPerMinute);
        Assert.Equal(1, AudioManager.Instance.bgMusicVolume);
        Assert.Null(run.Find("/Canvas/MiniShopLayer(Clone)"));

        PluginManager.testVideoReady = false;
        // Relaunching in the same data directory with no video ready proves the unlock came from
        // the saved prefs, while cup 3 stays locked.
        run = HostRun.StartIn(run.DataDir, Host.StartSeconds, HostRun.ToYogurtCups);
        Assert.Null(run.Find(Cup1 + "/rewardIcon"));
        Assert.NotNull(run.Find("/Canvas/CupScroll/content/item3/Cup(Clone)/rewardIcon"));
    }

    [Fact]
    public void AddLock_locks_every_other_item_of_the_range_for_Insert_and_each_for_Order()
    {
        var insert = Picker(RewardManager.LockType.Insert);
        // Insert locks every other item (1, 3, 5) and names each icon by its index; Order locks
        // all of 1 to 5.
        Assert.Equal([1, 3, 5], Locked(insert));
        Assert.Equal("cup_3", Lock(insert, 3).id);

        Assert.Equal([1, 2, 3, 4, 5], Locked(Picker(RewardManager.LockType.Order)));
    }

    [Fact]
    public void A_video_unlock_lasts_24_hours()
    {
        // cup_2, unlocked 23 hours ago, stays open; cup_4, unlocked 25 hours ago, is locked again,
        // which gives 1, 3, 4, 5.
        var picker = Picker(RewardManager.LockType.Order, ("cup_2", TimeSpan.FromHours(23)), ("cup_4", TimeSpan.FromHours(25)));
        Assert.Equal([1, 3, 4, 5], Locked(picker));
    }
}
