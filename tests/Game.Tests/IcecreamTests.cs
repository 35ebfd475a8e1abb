using UnityEngine;
using Xunit;

namespace Game.Tests;

/// <summary>
/// The ice-cream cone (IcecreamMakeScene) with a new flavour made on the way (MakeIcecreamScene),
/// played from ChooseScene as a player types it.
/// </summary>
public class IcecreamTests
{
    /// <summary>From ChooseScene to AddCreamLayer (points are world x,y).</summary>
    static readonly string[] ToAddCream =
    [
        "tap /Canvas/Icecream", "wait 2",
        // ChooseConeLayer
        "tap /GameLayer/ChooseConeLayer/cone2", "tap /Canvas/GameUILayer/Btn_Next", "wait 8",
        // CookSugarLayer: three rounds of candy 0, 1 and 7 (top list; candy 7 lies under the hidden box
        // list) onto the pot, then stirring
        "drag -4.52,2.2 0,-1", "wait 6", "drag /GameLayer/CookSugarLayer/spoon 0,-1 14", "wait 3",
        "drag -3.32,2.2 0,-1", "wait 6", "drag /GameLayer/CookSugarLayer/spoon 0,-1 14", "wait 3",
        "drag 2.68,2.2 0,-1", "wait 6", "drag /GameLayer/CookSugarLayer/spoon 0,-1 14", "wait 4",
        // MixSyrupLayer
        "drag /GameLayer/MixSyrupLayer/bowl0 0,-1.5", "wait 5", "drag /GameLayer/MixSyrupLayer/bowl1 0,-1.5", "wait 5",
        "drag /GameLayer/MixSyrupLayer/bowl2 0,-1.5", "wait 5", "drag /GameLayer/MixSyrupLayer/cone 0,-1.5 3", "wait 3",
    ];

    /// <summary>AddCreamLayer's empty box of flavour 4 pushes MakeIcecreamScene, which makes it (the electric mixer stirs).</summary>
    static readonly string[] NewFlavour =
    [
        "tap 2.25,0.9", "wait 2",
        "drag /GameLayer/PackageMachineLayer/part0 -1.5,0.5", "wait 2", "drag /GameLayer/PackageMachineLayer/part1 0,0.5", "wait 2",
        "drag /GameLayer/PackageMachineLayer/part2 1.5,0.5", "wait 3",
        "drag /GameLayer/MixCreamLayer/milk 0,-1", "wait 5.5", "drag /GameLayer/MixCreamLayer/sugar 0,-1", "wait 5.5",
        "drag /GameLayer/MixCreamLayer/egg0 0,-1", "wait 3.5", "drag /GameLayer/MixCreamLayer/egg1 0,-1", "wait 3.5",
        "drag /GameLayer/MixCreamLayer/butter 0,-1", "wait 5.5", "drag /GameLayer/MixCreamLayer/salt 0,-1", "wait 5.5",
        "drag /GameLayer/MixCreamLayer/electricIcon 0,-1", "wait 1", "drag /GameLayer/MixCreamLayer/electricTool 0,-1 18", "wait 3",
        "drag /GameLayer/AddFlavorLayer/bigBowl -3,-2", "wait 5", "drag /GameLayer/AddFlavorLayer/bigBowl -1,-2", "wait 5",
        "drag /GameLayer/AddFlavorLayer/bigBowl 1,-2", "wait 5", "drag /GameLayer/AddFlavorLayer/bigBowl 3,-2", "wait 5",
        "tilt -0.5", "wait 1", "tilt 0", "wait 5", "drag /GameLayer/AddFlavorLayer/spoon 0,-1 8", "wait 2",
        "tap 0,1.2", "wait 5", "drag /GameLayer/AddFlavorLayer/spoon 0,-1 8", "wait 2",
        "tap 0,1.2", "wait 5", "drag /GameLayer/AddFlavorLayer/spoon 0,-1 8", "wait 2",
        "tap 0,1.2", "wait 5", "drag /GameLayer/AddFlavorLayer/spoon 0,-1 8", "wait 3",
        "drag /GameLayer/PourCreamLayer/bowl0 0,-1.5", "wait 5", "drag /GameLayer/PourCreamLayer/bowl1 0,-1.5", "wait 5",
        "drag /GameLayer/PourCreamLayer/bowl2 0,-1.5", "wait 5", "drag /GameLayer/PourCreamLayer/bowl3 0,-1.5", "wait 9",
        "drag /GameLayer/DecCreamLayer/sprinkle 0,-1.5", "wait 5", "drag /GameLayer/DecCreamLayer/spice 0,-1.5", "wait 7",
        "tap 0,3", "wait 1.5", "tap 2.5,-1.5", "wait 7.5", "tap 2.5,-1.5", "wait 4",
    ];

    /// <summary>AddCreamLayer, with flavour 4 made: two scoops of it onto the cone (the list is scrolled to the last candy's tag, 6).</summary>
    static readonly string[] Scoop =
        ["drag 2.25,1.1 -1.5,-0.3", "wait 1", "drag 2.25,1.1 -1.5,0.3", "wait 1", "tap /Canvas/GameUILayer/Btn_Next", "wait 3"];

    /// <summary>From DecorateLayer back to ChooseScene.</summary>
    static readonly string[] Finish =
    [
        // DecorateLayer: candy, its first item, two taps on the cone
        "tap /Canvas/TypeScrollView/content/0", "wait 6", "tap /Canvas/DecorationScrollView/content/0", "wait 1",
        "tap 0,0.5", "tap 0.3,-0.5", "tap /Canvas/GameUILayer/Btn_Next", "wait 3",
        // EatLayer: bites down the cone until Btn_Next shows, then the recipe card's Next
        "tap -0.2,-0.6", "tap 0.3,-0.6", "tap -0.2,-0.1", "tap 0.3,-0.1", "tap -0.2,0.4", "tap 0.3,0.4",
        "tap -0.2,0.9", "tap 0.3,0.9", "wait 1", "tap /Canvas/GameUILayer/Btn_Next", "wait 3",
        "tap /Canvas/Recipe/btnNext", "wait 2",
    ];

    [Fact]
    public void A_cone_with_a_new_flavour_then_one_scooped_from_it_and_a_yogurt_play_through_from_ChooseScene()
    {
        var run = HostRun.Start([.. HostRun.ToChooseScene, .. ToAddCream, .. NewFlavour, .. Scoop, .. Finish]);

        string[] steps =
        [
            "[scene] loaded IcecreamMakeScene", "====choose====2", "onStart==MixSyrupLayer", "onStart==AddCreamLayer",
            "[scene] loaded MakeIcecreamScene", "onStart==MixCreamLayer", "m_count=====1000", "onStart==AddFlavorLayer",
            "onStart==PourCreamLayer", "onStart==DecCreamLayer", "onStart==FreezeIcecreamLayer", "FreezeStop",
            "[scene] unloaded MakeIcecreamScene", "onStart==DecorateLayer", "onStart==EatLayer",
            "show button Btn_EatAgain====True", "[prefs] lv_complete_count = 1", "[scene] loaded ChooseScene",
        ];
        int at = 0;
        foreach (var step in steps)
        {
            at = run.Output.FindIndex(at, l => l.Contains(step));
            Assert.True(at >= 0, "reached: " + step);
        }
        Assert.Contains(4, GameDatas.Instance.m_icecreamUnlock);
        Assert.True(run.CardLoaded("recipe_icecream"));

        // A second cone scoops the flavour made in the first. A tap on it before any item places nothing;
        // sprinkle item 5 puts its two extra pieces by each tap (0.3,0), not shifted by the cone's place.
        run.Then([.. ToAddCream, .. Scoop, "tap 0.3,0", "tap /Canvas/TypeScrollView/content/1", "wait 6"]);
        var decorations = run.Find("/GameLayer/DecorateLayer/food/decorations").transform;
        Assert.Equal(0, decorations.childCount);
        run.Then(["tap /Canvas/DecorationScrollView/content/5", "wait 1", .. HostRun.Times(10, "tap 0.3,0")]);
        Assert.Equal(30, decorations.childCount);
        foreach (Transform piece in decorations)
            Assert.InRange(piece.position.y, -0.26f, 0.16f);
        run.Then(Finish);
        Assert.Equal(2, PlayerPrefs.GetInt("lv_complete_count"));
        // Then a yogurt, after the cone's flavour.
        run.Then(["tap /Canvas/Yogurt", "wait 3", "tap /Canvas/CupScroll/content/item2/Cup(Clone)", "wait 1",
            "tap /Canvas/GameUILayer/Btn_Next", "wait 3", .. HostRun.Times(2, "tap /Canvas/CreamScroll/content/Page1/Machine/handle", "wait 2"),
            "tap /Canvas/GameUILayer/Btn_Next", "wait 3", .. HostRun.Times(5, "drag /GameLayer/EatLayer/spoon /GameLayer/Drink/food", "wait 3"),
            "tap /Canvas/GameUILayer/Btn_Next", "wait 2", "tap /Canvas/Recipe/btnNext", "wait 3"]);
        Assert.Equal(3, PlayerPrefs.GetInt("lv_complete_count"));
        Assert.False(run.Printed("[exception]"));
    }
}
