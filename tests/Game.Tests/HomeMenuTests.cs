using Xunit;

namespace Game.Tests;

/// <summary>The Home menu answers the host's typed commands.</summary>
public class HomeMenuTests
{
    [Fact]
    public void Btn_Policy_opens_the_privacy_page()
    {
        var run = HostRun.Start("tap /Canvas/GameUILayer/Btn_Policy");
        Assert.True(run.Line("[url] https://") > run.Line("> tap /Canvas/GameUILayer/Btn_Policy"));
    }

    [Fact]
    public void A_wrong_path_prints_an_error_and_the_game_goes_on()
    {
        var run = HostRun.Start("tap /Canvas/GameUILayer/Btn_Nothing", "tap Btn_Policy");
        Assert.True(run.Printed("error: no object at /Canvas/GameUILayer/Btn_Nothing"));
        Assert.True(run.Printed("[url] https://"));
    }

    [Fact]
    public void Back_on_Home_asks_before_quitting()
    {
        var run = HostRun.Start("key Escape");
        var popup = run.Find("/Canvas/PopupLayer(Clone)");
        Assert.NotNull(popup);
        Assert.True(popup.activeInHierarchy);

        run.Then("tap /Canvas/PopupLayer(Clone)/root/btnNo");
        Assert.False(popup.activeInHierarchy);
        Assert.False(run.Printed("[quit]"));

        run.Then("key Escape", "tap /Canvas/PopupLayer(Clone)/root/btnYES");
        Assert.True(run.Printed("[quit]"));
    }
}
