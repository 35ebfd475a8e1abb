/*
 * Follows the flow past Home with command lists built from Start and Next. Scene order is checked
 * through run.Line indices, and Quarters steps frames by hand to sample rotations.
 */
using System.Collections.Generic;
using GameHost;
using UnityEngine;
using Xunit;

namespace Game.Tests;

/// <summary>From Home's Btn_Start: the story, the dessert chooser, and the buttons and back key of a scene past Home.</summary>
public class StoryTests
{
    const string Start = "tap /Canvas/GameUILayer/Btn_Start";
    const string Next = "tap /Canvas/GameUILayer/Btn_Next";
    static readonly string[] ToStory2 = [Start, "wait 5", Next, "wait 3"];
    /// <summary>
    /// ToChooseScene is ToStory2 with one more Next.
    /// </summary>
    static readonly string[] ToChooseScene = [.. ToStory2, Next, "wait 1"];

    [Fact]
    public void The_story_plays_both_layers_then_leads_to_ChooseScene()
    {
        var run = HostRun.Start(ToStory2);
        Assert.True(run.Line("==========onStart==Story2") > run.Line("==========onStart==Story1"));
        Assert.True(run.Line("==========onStart==Story1") > run.Line("[scene] loaded StoryScene"));
        // Story1 is deactivated by the time Story2 has started.
        Assert.False(run.Find("/GameLayer/Story1").activeSelf);
        // Story2 reuses one sparkle for all its items.
        Assert.Single(run.Find("/GameLayer/Story2").GetComponentsInChildren<Particle2DSystem>());

        run.Then(Next, "wait 1");
        Assert.True(run.Line("[scene] loaded ChooseScene") > run.Line("==========onStart==Story2"));
    }

    [Fact]
    public void The_card_and_the_background_spin_in_full_turns()
    {
        var run = HostRun.Start(Start);
        // Over 5 seconds the card passes through all four quarter turns.
        Assert.Equal([0, 1, 2, 3], Quarters(run.Find("/GameLayer/Story1/card").transform, 5));
        // Btn_Next pressed and released by hand: the background's spin is over before a tap's settle ends.
        var next = Host.ScreenPoint(run.Find("/Canvas/GameUILayer/Btn_Next"));
        Input.SetPointer(next, true);
        Engine.Step();
        Input.SetPointer(next, false);
        Assert.Equal([0, 1, 2, 3], Quarters(run.Find("/GameLayer/Story2/bg").transform, 1));
    }

    /// <summary>The quarter turns (0..3) the z angle is seen in, frame by frame for the given seconds.</summary>
    static int[] Quarters(Transform t, float seconds)
    {
        var seen = new SortedSet<int>();
        // Loops seconds times 60 frames, so 1 second samples 60 frames and 5 seconds samples 300.
        for (int i = 0; i < seconds * 60; i++)
        {
            Engine.Step();
            // localEulerAngles.z lies in 0 to 360, so dividing by 90 gives the quarter: 135 gives
            // 1, 359 gives 3. The SortedSet keeps each quarter once, in order, so a full turn
            // yields 0, 1, 2, 3.
            seen.Add((int)(t.localEulerAngles.z / 90) % 4);
        }
        return [.. seen];
    }

    [Fact]
    public void A_choice_loads_its_make_scene_and_picks_its_recipe_card()
    {
        var run = HostRun.Start([.. ToChooseScene, "tap /Canvas/Slushy"]);
        Assert.True(run.Line("[scene] loaded SlushyMakeScene") > run.Line("> tap /Canvas/Slushy"));
        Assert.Equal(3, GameDatas.Instance.m_packageIndex); // recipe_milkshake
    }

    [Fact]
    public void Btn_Home_leads_to_ChooseScene()
    {
        var run = HostRun.Start(Start, "wait 2", "tap /Canvas/GameUILayer/Btn_Home");
        Assert.True(run.Line("[scene] loaded ChooseScene") > run.Line("> tap /Canvas/GameUILayer/Btn_Home"));
    }

    [Fact]
    public void MoreGame_opens_the_more_games_page()
    {
        var run = HostRun.Start(Start, "wait 2", "tap /Canvas/GameUILayer/MoreGame");
        Assert.True(run.Line("[moregame] more games page") > run.Line("> tap /Canvas/GameUILayer/MoreGame"));
    }

    [Fact]
    public void MoreGame_and_Btn_Home_answer_in_every_make_scene()
    {
        var run = HostRun.Start(HostRun.ToChooseScene);
        foreach (var dessert in new[] { "Icecream", "Slushy", "Sundae", "Yogurt", "Cupcake" })
        {
            // Searching from the output count taken before this dessert looks only at lines
            // printed during its own steps.
            int from = run.Output.Count;
            run.Then("tap /Canvas/" + dessert, "wait 2", "tap /Canvas/GameUILayer/MoreGame", "tap /Canvas/GameUILayer/Btn_Home", "wait 1");
            Assert.True(run.Output.FindIndex(from, l => l.StartsWith("[moregame] more games page")) > 0, dessert);
            Assert.True(run.Output.FindIndex(from, l => l == "[scene] loaded ChooseScene") > 0, dessert);
        }
    }

    [Fact]
    public void Back_past_Home_goes_back_to_HomeScene()
    {
        var run = HostRun.Start(Start, "wait 2", "key Escape");
        // FindLastIndex is needed because HomeScene already loaded at launch; only a later load
        // proves the Escape went back.
        Assert.True(run.Output.FindLastIndex(l => l.Contains("[scene] loaded HomeScene")) > run.Line("> key Escape"));
        Assert.Null(run.Find("/Canvas/PopupLayer(Clone)"));
    }
}
