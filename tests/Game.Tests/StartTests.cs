/*
 * Checks the launch path through the order of printed lines found by run.Line, then the state of
 * the Home menu. It also checks two launch effects of saved data, using data directories filled by
 * SavePrefs before StartIn runs them.
 */
using GameHost;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests;

/// <summary>The start: boot -> LaunchPage -> Loading overlay -> LoadingPage -> HomeScene and its menu.</summary>
public class StartTests
{
    static readonly string[] HomeButtons = ["Btn_Start", "Btn_Shop", "Btn_Rateus", "Btn_Policy"];

    [Fact]
    public void A_run_with_no_commands_reaches_the_Home_menu()
    {
        var run = HostRun.Start();

        int launch = run.Line("=============launch========");
        int loadingPage = run.Line("[scene] loaded LoadingPage");
        int home = run.Line("[scene] loaded HomeScene");
        int removed = run.Line("=============RemoveAnim========0");
        // Each index must be greater than the one before it, which fixes the order launch,
        // LoadingPage, HomeScene, overlay removal.
        Assert.True(launch >= 0, "LaunchPageManager made the loading overlay");
        Assert.True(loadingPage > launch, "the overlay went through LoadingPage");
        Assert.True(home > loadingPage, "then loaded HomeScene");
        Assert.True(removed > home, "HomeScene removed the overlay");
        Assert.Equal("HomeScene", SceneManager.GetActiveScene().name);
        Assert.True(Loading.current == null, "no loading overlay left");
        Assert.Null(run.Find("/[Loading]"));
        foreach (var name in HomeButtons)
        {
            var button = run.Find("/Canvas/GameUILayer/" + name);
            Assert.NotNull(button);
            Assert.True(button.activeInHierarchy, name + " is shown");
            // A scale above 0.99 means the show effect has grown the button back to full size.
            Assert.True(button.transform.localScale.x > 0.99f, name + " has finished its show effect");
        }
    }

    [Fact]
    public void The_saved_audio_value_sets_the_volume_at_launch()
    {
        HostRun.StartIn(HostRun.NewDataDir(), 1f);
        // With no "audio" key the listener volume is 1; a saved "audio" of 0 sets it to 0.
        Assert.Equal(1f, AudioListener.volume);

        var dir = HostRun.NewDataDir();
        HostRun.SavePrefs(dir, ("audio", 0));
        HostRun.StartIn(dir, 1f);
        Assert.Equal(0f, AudioListener.volume);
    }

    [Fact]
    public void The_Delete_key_wipes_the_saved_data()
    {
        var dir = HostRun.NewDataDir();
        HostRun.SavePrefs(dir, ("audio", 0), ("rate_us", 1));
        var run = HostRun.StartIn(dir, Host.StartSeconds, "key Delete");

        Assert.True(run.Printed("[prefs] all deleted"));
        // Reopening the directory makes PlayerPrefs read what the run left behind.
        HostRun.UseDataDir(dir);
        Assert.False(PlayerPrefs.HasKey("audio"));
        Assert.False(PlayerPrefs.HasKey("rate_us"));
    }
}
