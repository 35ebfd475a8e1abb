using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests;

/// <summary>The slushy drink from ChooseScene, with its two juice flavours made in MakeJuiceScene on the way.</summary>
public class SlushyTests
{
    const string Next = "tap /Canvas/GameUILayer/Btn_Next";
    const string Door = "tap /GameLayer/FreezeWaterLayer/freezer/door";
    const string Switch = "tap /GameLayer/FreezeWaterLayer/freezer/switch";
    const string Handle = "hold /GameLayer/FillCupLayer/machine/handle ";

    static readonly string[] ToSlushy =
        [.. HostRun.ToChooseScene, "tap /Canvas/Slushy", "wait 2",
         "tap /Canvas/CupScroll/content/item2/Cup(Clone)", "wait 1", Next, "wait 3"];

    static readonly string[] ToFreezer = [.. ToSlushy, .. HostRun.PourJuiceWater];

    /// <summary>MakeJuiceScene after the freezer: blender b, ice and fruit in, poured into the machine on page p.</summary>
    static string[] Blend(int b, int page) =>
        [$"tap /Canvas/ChooseBlenderLayer/blender{b}", "wait 1",
         $"drag /GameLayer/AddBlenderLayer/iceModel /GameLayer/AddBlenderLayer/BlenderCup{b}(Clone)", "wait 6",
         $"drag /GameLayer/AddBlenderLayer/bowl /GameLayer/AddBlenderLayer/BlenderCup{b}(Clone)", "wait 7",
         $"drag /GameLayer/PourJuiceLayer/cup/Cup /Canvas/MachinePages/content/Page{page}/Machine", "wait 6"];

    static string Drop(string layer, string tool) => $"drag /GameLayer/{layer}/{tool} /GameLayer/{layer}/drink";

    [Fact]
    public void A_slushy_is_filled_with_two_new_flavours_decorated_drunk_and_counted()
    {
        var run = HostRun.Start([.. ToFreezer, .. HostRun.FreezeJuiceWater, .. Blend(0, 2)[..^1], "wait 1"]);
        // The cup pours from beside the chosen machine, wherever its holder stands.
        var spout = run.Find("/Canvas/MachinePages/content/Page2/Machine").transform.position + new Vector3(1.2f, 1.8f, 0);
        Assert.True((run.Find("/GameLayer/PourJuiceLayer/cup/Cup").transform.position - spout).magnitude < 0.01f);
        run.Then(["wait 5", .. HostRun.PourJuiceWater, .. HostRun.FreezeJuiceWater, .. Blend(1, 3)]);
        Assert.Equal(2, run.Output.Count(l => l == "[scene] unloaded MakeJuiceScene"));
        Assert.Equal([1, 2], GameDatas.Instance.m_juiceUnlock);

        run.Then("wait 1", Handle + 11, "wait 1", Handle + 7, "wait 1", Handle + 3);
        Assert.Equal(2, run.Output.Count(l => l == "=====OnFinishAdd====="));
        // Each band's machine comes back with the next flavour's art.
        Assert.False(run.Printed("'machine' is inactive"));
        Assert.True(run.Printed("=============finish AddJuice"));
        Assert.True(run.Find("/Canvas/GameUILayer/Btn_Next").activeSelf);

        run.Then(Next, "wait 2", Drop("DecorateLayer", "mixStick"), "wait 5");
        for (int i = 0; i < 6; i++)
            run.Then(Drop("DecorateLayer", "ingredient" + i), "wait 6");
        // The last one is the lid: it closes the cup.
        var lid = run.Find("/GameLayer/DecorateLayer/drink/cup/lidFront");
        Assert.False(lid.activeSelf);
        run.Then(Drop("DecorateLayer", "ingredient6"), "wait 2");
        Assert.True(lid.activeSelf);
        // The cream's drag begins once: one bottle sound.
        Assert.Single(run.Output, l => l == "[sound] play bottle_open");
        Assert.Null(run.Find("/GameLayer/DecorateLayer"));

        run.Then(Drop("AddStrawLayer", "straws/straw3"), "wait 2", Next, "wait 2", "hold /GameLayer/DrinkLayer/drink/straw 55",
            Next, "wait 1", "tap /Canvas/Recipe/btnNext", "wait 1");
        Assert.Equal(2, GameDatas.Instance.m_strawIndex);
        Assert.True(run.CardLoaded("recipe_milkshake"));
        Assert.True(run.Output.FindLastIndex(l => l == "[scene] loaded ChooseScene") > run.Line("[prefs] lv_complete_count = 1"));
    }

    [Fact]
    public void Switching_the_freezer_off_too_late_spoils_the_ice_and_the_round_starts_again()
    {
        var run = HostRun.Start([.. ToFreezer, Door, "wait 1", Switch, "wait 18"]);
        Assert.True(run.Line("==============DoFreezeBad===") > 0);
        Assert.False(run.Printed("=============FreezeStop"));
        // The freezer comes back open, its door touchable, its switch reloaded.
        Assert.False(run.Printed("'freezer' is inactive"));

        run.Then(HostRun.FreezeJuiceWater);
        Assert.True(run.Printed("=============FreezeStop"));
        Assert.True(run.Find("/GameLayer/AddBlenderLayer").activeSelf);
    }
}
