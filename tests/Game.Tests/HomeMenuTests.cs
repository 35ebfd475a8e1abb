/*
 * Drives the game through HostRun with scripted taps on scene paths and key presses, then checks
 * the Home menu's effects in the printed output, the scene and PlayerPrefs. Then feeds more
 * commands into the same run, so state carries over between steps. Line gives comparable positions
 * of printed lines, so a > between a command's echo and its effect checks their order, while
 * Printed only checks that text appeared.
 */
using GameHost;
using UnityEngine;
using Xunit;

namespace Game.Tests;

/// <summary>The Home menu: policy, rate us, the back key.</summary>
public class HomeMenuTests
{
    [Fact]
    public void Btn_Policy_opens_the_privacy_page()
    {
        var run = HostRun.Start("tap /Canvas/GameUILayer/Btn_Policy");
        Assert.True(run.Line("[url] https://") > run.Line("> tap /Canvas/GameUILayer/Btn_Policy"));
    }

    [Fact]
    public void Back_on_Home_asks_before_quitting()
    {
        var run = HostRun.Start("key Escape");
        var popup = run.Find("/Canvas/PopupLayer(Clone)");
        Assert.NotNull(popup);
        Assert.True(popup.activeInHierarchy);

        run.Then("key Escape");
        // Closing shows as the popup's scale going to zero, and no quit is printed.
        Assert.Equal(Vector3.zero, popup.transform.localScale);
        Assert.False(run.Printed("[quit]"));

        run.Then("key Escape", "tap /Canvas/PopupLayer(Clone)/root/btnYES");
        Assert.True(run.Printed("[quit]"));
    }

    [Fact]
    public void Rate_us_saves_the_rating_and_opens_the_store()
    {
        var run = HostRun.Start("tap /Canvas/GameUILayer/Btn_Rateus", "tap /Canvas/RateusLayer(Clone)/root/btnRateus");
        Assert.Equal(1, PlayerPrefs.GetInt("rate_us"));
        Assert.True(run.Line("[store] rate us page opened") > run.Line("> tap /Canvas/RateusLayer(Clone)/root/btnRateus"));
        Assert.Equal(Vector3.zero, run.Find("/Canvas/RateusLayer(Clone)").transform.localScale);
    }

    [Fact]
    public void Why_asks_then_no_resets_the_level_count_and_yes_rates()
    {
        var dir = HostRun.NewDataDir();
        // Three completed levels are saved before the start, so the No answer can be seen
        // resetting the count to 0.
        HostRun.SavePrefs(dir, ("lv_complete_count", 3));
        string[] why = ["tap /Canvas/GameUILayer/Btn_Rateus", "tap /Canvas/RateusLayer(Clone)/root/btnWhy"];
        var run = HostRun.StartIn(dir, Host.StartSeconds, [.. why, "tap /Canvas/PopupLayer(Clone)/root/btnNo"]);
        Assert.Equal(0, PlayerPrefs.GetInt("lv_complete_count"));
        Assert.False(PlayerPrefs.HasKey("rate_us"));
        Assert.False(run.Printed("[store]"));

        run.Then([.. why, "tap /Canvas/PopupLayer(Clone)/root/btnYES"]);
        Assert.Equal(1, PlayerPrefs.GetInt("rate_us"));
        Assert.True(run.Printed("[store] rate us page opened"));
    }
}
