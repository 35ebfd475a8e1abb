using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests;

/// <summary>The ice-cream cupcake from ChooseScene (CupcakeMakeScene, its five layers, back to ChooseScene).</summary>
public class CupcakeTests
{
    const string Mix = "/GameLayer/MixFlourLayer/";
    const string Spreed = "/GameLayer/SpreedIcecreamLayer/";
    const string Freezer = "/GameLayer/FreezeCupcakeLayer/freezer/";
    const string Cupcake = "/GameLayer/SliceCupLayer/cupcake";
    const string Pattern = Cupcake + "/creamPattern";
    const string Next = "tap /Canvas/GameUILayer/Btn_Next";

    // The door closes, the switch starts the freezer, and a second press inside the OK window stops it.
    static readonly string[] Freeze =
        ["tap " + Freezer + "door", "wait 1", "tap " + Freezer + "switch", "wait 8", "tap " + Freezer + "switch", "wait 4"];

    [Fact]
    public void A_cupcake_is_made_through_every_step_eaten_and_counted_and_the_scene_ends_in_ChooseScene()
    {
        // Home -> ChooseScene -> the cupcake; milk, salt and sugar; three spoons of flour on the sieve.
        var run = HostRun.Start([
            .. HostRun.ToChooseScene, "tap /Canvas/Cupcake", "wait 2",
            "drag " + Mix + "milk " + Mix + "bowl", "wait 6", "drag " + Mix + "salt " + Mix + "bowl", "wait 6",
            "drag " + Mix + "powder " + Mix + "bowl", "wait 6",
            .. HostRun.Times(3, "drag " + Mix + "flourSpoon " + Mix + "sieve", "wait 6")]);
        Assert.True(run.Line("[scene] loaded CupcakeMakeScene") > run.Line("[scene] loaded ChooseScene"));
        Assert.True(run.Printed("Ingredient/inbowl/sieve_flour1.png"));   // the third spoonful

        // One pass shaken (40 swings), two tapped; flavour 4 onto the bowl; a tilt pours its colour;
        // the electric mixer stirs 800 ticks.
        run.Then([.. HostRun.Times(20, "tilt 0.4", "tilt -0.4"), "wait 2", .. HostRun.Times(2, "tap " + Mix + "sieve", "wait 2"), "wait 6",
            "drag /Canvas/FlavorScrollView/Viewport/Content/Image4 " + Mix + "bowl", "tilt -0.5", "wait 6",
            "drag " + Mix + "mixToolElectricIcon " + Mix + "mixCollider",
            "drag " + Mix + "mixToolElectric " + Mix + "mixCollider 14", "wait 2"]);
        Assert.True(run.Line("========mix finished") > run.Line("Load Texture  flavor/5_1.png"));
        Assert.Equal(4, GameDatas.Instance.m_flavorIndex);

        // Six scoops from the bowls to the tray, the stick over it; then the freezer.
        var scoops = Enumerable.Range(0, 6).SelectMany(i => new[]
            { "drag " + Spreed + "spoon " + Spreed + "bowls/bowl" + i, "wait 2", "drag " + Spreed + "spoon " + Spreed + "tray", "wait 7" });
        run.Then([.. scoops, "drag " + Spreed + "stick " + Spreed + "tray 16", "wait 3", .. Freeze]);
        Assert.True(run.Line("onStart==SliceCupLayer") > run.Line("onStart==FreezeCupcakeLayer"));
        Assert.True(run.Line("onStart==FreezeCupcakeLayer") > run.Line("> drag " + Spreed + "stick"));

        // Five taps peel the cup. A short stroke on one corner leaves the cream short of its mark;
        // a stroke over the middle reaches it, and the bag makes way for the candies.
        run.Then([.. HostRun.Times(5, "tap " + Cupcake), "wait 1", "drag /Canvas/CreamBag -0.6,0.9 1", "wait 1"]);
        var checker = run.Find(Pattern).GetComponent<PaintCompleteChecker>();
        Assert.InRange(checker.Progress, 0.05f, 0.9f);
        run.Then("drag /Canvas/CreamBag " + Pattern + " 3", "wait 8");
        Assert.True(checker.Progress >= 0.9f);
        Assert.True(run.Find("/Canvas/CandyScrollView").activeInHierarchy);

        // A candy, Next, sprinkles (three pieces a shake), which Btn_Reset clears, sprinkles again.
        var sprinkles = run.Find(Cupcake + "/sprinkle").transform;
        run.Then("drag /Canvas/CandyScrollView/Viewport/Content/CandyBox(Clone)/candy " + Pattern, "wait 2", Next, "wait 7",
            "drag /Canvas/SprinkleScrollView/Viewport/Content/Image2 " + Pattern, "wait 2");
        Assert.True(run.Printed("Load Texture  cupcake/candy/1.png"));
        Assert.Equal(3, sprinkles.childCount);
        run.Then("tap /Canvas/GameUILayer/Btn_Reset");
        Assert.Equal(0, sprinkles.childCount);

        // Next captures the cupcake for the eat step and the recipe card (recipe_cupcake).
        run.Then("drag /Canvas/SprinkleScrollView/Viewport/Content/Image4 " + Pattern, "wait 2", Next, "wait 3");
        Assert.True(run.Line("onStart==EatLayer") > run.Line("Load Texture  recipe/recipe_cupcake.png"));
        Assert.True(run.CardLoaded("recipe_cupcake"));
        Assert.Equal(Screen.width, (int)run.Find("/Canvas/Recipe/mask/food").GetComponent<UnityEngine.UI.Image>().sprite.rect.width);

        // Taps over the captured cupcake eat it, until Btn_Next shows; its card's Next counts the level.
        var bites = from y in new[] { -1.5, -1, -0.5, 0, 0.5, 1 } from x in new[] { -1.5, -1, -0.5 } select $"tap {x},{y}";
        run.Then([.. bites, "wait 1"]);
        Assert.True(float.Parse(run.Output.Last(l => l.StartsWith("========percent=====")).Substring(20)) <= 40);
        Assert.True(run.Find("/Canvas/GameUILayer/Btn_Next").activeSelf);
        run.Then(Next, "wait 2", "tap /Canvas/Recipe/btnNext", "wait 3");
        Assert.True(run.Output.FindLastIndex(l => l.Contains("[scene] loaded ChooseScene")) > run.Line("[prefs] lv_complete_count = 1"));
        Assert.False(run.Printed("[exception]"));
    }

    [Fact]
    public void Only_a_stop_in_the_OK_window_ends_the_freeze_else_it_spoils_and_starts_over()
    {
        var run = HostRun.Start([.. HostRun.ToChooseScene, "tap /Canvas/Cupcake", "wait 2"]);
        // On to the freezer as the layer before it does (OnNextStep), without making the ice cream.
        Object.FindObjectOfType<CupcakeMakeSceneController>().FinishByStep(0, 2);

        // OK 7 s after the switch; 4 s later the switch is dead, 5 s after that the freeze spoils.
        run.Then("wait 2", "tap " + Freezer + "door", "wait 1", "tap " + Freezer + "switch", "wait 12", "tap " + Freezer + "switch");
        Assert.True(run.Find("/GameLayer/FreezeCupcakeLayer/tray").GetComponent<Tray>().getBatterBaked());   // its cups hold cakes
        Assert.False(run.Printed("[sound] play well_done"));
        run.Then("wait 6");
        Assert.True(run.Find(Freezer + "door").activeInHierarchy);
        Assert.Equal(3f, run.Find(Freezer + "door").transform.localPosition.y, 3);   // open again

        run.Then(Freeze);
        Assert.True(run.Printed("[sound] play well_done"));
        Assert.True(run.Find("/GameLayer/SliceCupLayer").activeInHierarchy);
    }
}
