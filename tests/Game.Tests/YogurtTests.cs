using Xunit;

namespace Game.Tests;

/// <summary>The yogurt swirl from ChooseScene, with a new cream flavour made on the way (MakeCreamScene).</summary>
public class YogurtTests
{
    const string Mix = "/GameLayer/MixCreamLayer/";
    const string Machine4 = "/Canvas/CreamScroll/content/Page4/Machine";

    [Fact]
    public void A_swirl_with_a_new_flavour_is_made_eaten_and_counted()
    {
        // Home -> story -> ChooseScene -> the yogurt; a cup; three pages on, the locked machine's "new".
        var run = HostRun.Start([.. HostRun.ThroughStory, "tap /Canvas/Yogurt", "wait 3",
            "tap /Canvas/CupScroll/content/item2/Cup(Clone)", "wait 1", "tap /Canvas/GameUILayer/Btn_Next", "wait 3",
            .. HostRun.Times(3, "drag /Canvas/CreamScroll -4,1.5"), "tap " + Machine4 + "/new", "wait 3"]);
        Assert.True(run.Line("[scene] loaded MakeCreamScene") > run.Line("[scene] loaded YogurtMakeScene"));
        Assert.Equal(2, GameDatas.Instance.m_cupIndex);
        Assert.Equal(3, GameDatas.Instance.m_flavorIndex);

        // MakeCreamScene: cream and yogurt, two cuts, the electric mixer, pour, switch, pour the cream.
        run.Then("drag " + Mix + "haveCream " + Mix + "bowl", "wait 5", "drag " + Mix + "yogurtSpoon " + Mix + "bowl", "wait 6",
            "drag " + Mix + "knife " + Mix + "fruits/Fruit0", "wait 2", "drag " + Mix + "knife " + Mix + "fruits/Fruit1", "wait 5",
            "drag " + Mix + "mixToolElectricIcon " + Mix + "mixCollider", "wait 1",
            "drag " + Mix + "mixToolElectric " + Mix + "mixCollider 8", "wait 3",
            "drag /GameLayer/PourMixLayer/bowl /GameLayer/PourMixLayer/machine", "wait 6",
            "tap /GameLayer/PourMixLayer/switch", "wait 6",
            "drag /GameLayer/PourCreamLayer/cup " + Machine4, "wait 8");
        Assert.True(run.Printed("[scene] unloaded MakeCreamScene"));
        Assert.Contains(3, GameDatas.Instance.m_juiceUnlock);
        Assert.True(run.Find("/GameLayer/FillCupLayer").activeInHierarchy);
        // The drink's cup, first shown as cup 1, has the chosen cup's back art too.
        Assert.Equal("3", run.Find("/GameLayer/Drink/cup/body").GetComponent<UnityEngine.SpriteRenderer>().sprite.texture.name);

        // Each press of the new machine's handle is a swirl; after five, Btn_Reset clears them.
        var juice = run.Find("/GameLayer/Drink/juice").transform;
        run.Then(HostRun.Times(5, "tap " + Machine4 + "/handle", "wait 2"));
        Assert.Equal(5, juice.childCount);
        run.Then("tap /Canvas/GameUILayer/Btn_Reset", "wait 1");
        Assert.Equal(0, juice.childCount);

        // Two swirls from the first machine give 2*2+1 bites; the last one brings Btn_Next back.
        run.Then(HostRun.Times(2, "tap /Canvas/CreamScroll/content/Page1/Machine/handle", "wait 2"));
        run.Then("tap /Canvas/GameUILayer/Btn_Next", "wait 3");
        run.Then(HostRun.Times(4, "drag /GameLayer/EatLayer/spoon /GameLayer/Drink/food", "wait 3"));
        Assert.False(run.Find("/Canvas/GameUILayer/Btn_EatAgain").activeSelf);
        run.Then("drag /GameLayer/EatLayer/spoon /GameLayer/Drink/food", "wait 3");
        Assert.True(run.Find("/Canvas/GameUILayer/Btn_EatAgain").activeSelf);

        // The recipe card; closing it counts the level and goes to ChooseScene.
        run.Then("tap /Canvas/GameUILayer/Btn_Next", "wait 2", "tap /Canvas/Recipe/btnNext", "wait 3");
        int counted = run.Line("[prefs] lv_complete_count = 1");
        Assert.True(counted > 0);
        Assert.True(run.Output.FindLastIndex(l => l.Contains("[scene] loaded ChooseScene")) > counted);
        Assert.False(run.Printed("[exception]"));
    }
}
