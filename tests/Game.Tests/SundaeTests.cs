/*
 * Makes one sundae in a single long scripted run. It picks cup 2, pages to a locked juice machine,
 * makes a new flavour in MakeJuiceScene, then fills, adds cream and candy, eats, and finishes.
 * Each stage is checked through printed lines, found objects and GameDatas.
 */
using System.Linq;
using Xunit;

namespace Game.Tests;

/// <summary>The unicorn sundae from ChooseScene, with a new juice flavour made in MakeJuiceScene on the way.</summary>
public class SundaeTests
{
    const string Next = "tap /Canvas/GameUILayer/Btn_Next";
    const string Swipe = "drag /Canvas/JuiceScroll -3,2";
    const string Machine5 = "/Canvas/JuiceScroll/content/Page5/Machine";
    const string Bite = "drag /GameLayer/EatLayer/spoon /GameLayer/Drink/food";

    [Fact]
    public void A_sundae_is_filled_with_a_new_flavour_topped_eaten_and_counted()
    {
        var run = HostRun.Start([.. HostRun.ToChooseScene,
            "tap /Canvas/Sundae", "wait 3", "tap /Canvas/CupScroll/content/item2/Cup(Clone)", "wait 1", Next, "wait 3",
            .. HostRun.Times(4, Swipe), "hold " + Machine5 + "/handle 2"]);
        Assert.Equal(2, GameDatas.Instance.m_cupIndex);
        Assert.True(run.Printed("Load Texture  sundae/cup/cup3_0.png"));   // the cup's back art
        // Machine 4 is locked: its handle pours nothing.
        Assert.Equal(0, run.Find("/GameLayer/Drink/juice").transform.childCount);

        // The new flavour is made through the juice-making steps and poured back onto the Page5
        // machine.
        run.Then(["tap " + Machine5 + "/new", "wait 3", .. HostRun.PourJuiceWater, .. HostRun.FreezeJuiceWater,
            "tap /Canvas/ChooseBlenderLayer/blender0", "wait 1",
            "drag /GameLayer/AddBlenderLayer/iceModel /GameLayer/AddBlenderLayer/BlenderCup0(Clone)", "wait 6",
            "drag /GameLayer/AddBlenderLayer/bowl /GameLayer/AddBlenderLayer/BlenderCup0(Clone)", "wait 7",
            "drag /GameLayer/PourJuiceLayer/cup/Cup /Canvas/MachinePages/content/Page5/Machine", "wait 9"]);
        Assert.True(run.Line("[scene] unloaded MakeJuiceScene") > run.Line("[scene] loaded MakeJuiceScene"));
        // Once MakeJuiceScene has unloaded, m_juiceUnlock holds just 4.
        Assert.Equal([4], GameDatas.Instance.m_juiceUnlock);

        // Back on machine 4's page: the cup fills only while the handle is held, until it is full.
        run.Then("hold " + Machine5 + "/handle 4");
        // After 4 seconds of holding, the cup is not yet full, so Next stays hidden; the further 7
        // seconds fill it and show Next.
        Assert.False(run.Find("/Canvas/GameUILayer/Btn_Next").activeSelf);
        run.Then("hold " + Machine5 + "/handle 7");
        Assert.True(run.Line("sundae/juice/juice5.png") > run.Line("[scene] unloaded MakeJuiceScene"));
        Assert.True(run.Find("/Canvas/GameUILayer/Btn_Next").activeSelf);

        run.Then(Next, "wait 3", "tap /Canvas/CreamScroll/content/Page1/Machine/handle", "wait 11",
            "drag /Canvas/CandyScroll/Viewport/Content/CandyBox(Clone) 0,1", "wait 8");
        // The candy art loads after the cream art, which keeps the toppings in order.
        Assert.True(run.Line("marshmallow1.png") > run.Line("cream_machine/cream2/1.png"));
        Assert.True(run.Find("/GameLayer/EatLayer").activeSelf);

        // Every bite takes juice out of the eaten picture.
        var food = run.Find("/GameLayer/Drink/food").GetComponent<UnityEngine.SpriteRenderer>();
        // Counts the pixels of the food texture with alpha above 0; each bite must lower this
        // count.
        int Left() => food.sprite.texture.GetPixels32().Count(p => p.a > 0);
        for (int i = 0; i < 7; i++)
        {
            int before = Left();
            run.Then(Bite, "wait 3");
            Assert.True(Left() < before, "bite " + (i + 1));
        }
        // Seven eat sounds, one per bite.
        Assert.Equal(7, run.Output.Count(l => l == "[sound] play eat_cream"));
        run.Then(Next, "wait 2", "tap /Canvas/Recipe/btnNext", "wait 2");
        // The completion count is saved before the final return to ChooseScene.
        Assert.True(run.Output.FindLastIndex(l => l == "[scene] loaded ChooseScene") > run.Line("[prefs] lv_complete_count = 1"));
    }
}
