using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests;

/// <summary>The recipe card at the end of a dessert (the yogurt, the shortest way there): save its photo, then Next.</summary>
public class RecipeTests
{
    const string Machine1 = "/Canvas/CreamScroll/content/Page1/Machine/handle";
    const string Spoon = "drag /GameLayer/EatLayer/spoon /GameLayer/Drink/food";

    [Fact]
    public void The_photo_saves_a_jpg_of_the_dessert_on_screen_and_next_counts_the_level()
    {
        // Home -> story -> ChooseScene -> yogurt: a cup, two swirls, five bites, Next shows the card.
        var run = HostRun.Start([.. HostRun.ThroughStory, "tap /Canvas/Yogurt", "wait 3",
            "tap /Canvas/CupScroll/content/item2/Cup(Clone)", "wait 1", "tap /Canvas/GameUILayer/Btn_Next", "wait 3",
            .. HostRun.Times(2, "tap " + Machine1, "wait 2"), "tap /Canvas/GameUILayer/Btn_Next", "wait 3",
            .. HostRun.Times(5, Spoon, "wait 3"),
            "tap /Canvas/GameUILayer/Btn_Next", "wait 2", "tap /Canvas/Recipe/btnPhoto", "wait 1"]);

        // The share plug-in got the card's capture of the screen: a JPG whose pixels show the cup
        // where it stands, over the camera's background in a corner.
        Assert.True(run.Line("[alert] Saved succesfully.") > run.Line("[share] image saved"));
        var bytes = File.ReadAllBytes(Directory.GetFiles(Path.Combine(run.DataDir, "Pictures"), "*.jpg").Single());
        Assert.True(run.Printed($"[share] image saved {bytes.Length} bytes"));
        // The share buttons send the same capture, from the card's file.
        Assert.Equal(bytes, File.ReadAllBytes(Path.Combine(run.DataDir, "screenshot.jpg")));
        var photo = StbImageSharp.ImageResult.FromMemory(bytes, StbImageSharp.ColorComponents.RedGreenBlue);
        Assert.Equal((Screen.width, Screen.height), (photo.Width, photo.Height));
        var cup = Camera.main.WorldToScreenPoint(run.Find("/GameLayer/Drink/cup").transform.position);
        int at = ((photo.Height - 1 - (int)cup.y) * photo.Width + (int)cup.x) * 3;
        Assert.True(photo.Data[at] - photo.Data[0] > 100, $"cup {photo.Data[at]}, background {photo.Data[0]}");
        Assert.True(run.Find("/Canvas/GameUILayer").activeSelf);

        // Next closes the card: one more level completed, then ChooseScene.
        run.Then("tap /Canvas/Recipe/btnNext", "wait 3");
        Assert.Equal(1, PlayerPrefs.GetInt("lv_complete_count"));
        Assert.True(run.Output.FindLastIndex(l => l.Contains("[scene] loaded ChooseScene")) > run.Line("[prefs] lv_complete_count = 1"));
        Assert.False(run.Printed("[exception]"));
    }
}
