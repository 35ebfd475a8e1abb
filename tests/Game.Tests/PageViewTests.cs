/*
 * Builds a PageView over a 500-wide view whose content holds three 500-wide pages side by side.
 * Each test swipes it with Stage's pointer and runs the engine so the snap can settle. Page n
 * rests with the content at x = -500 × n, and Dispose ends the stage after each test.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests;

/// <summary>PageView: a 500 px wide view over Page1..Page3, swiped with the pointer.</summary>
public class PageViewTests : System.IDisposable
{
    public void Dispose() => Stage.End();

    static PageView Build(bool active = true)
    {
        var view = Stage.UI("PageView", Stage.Start(), 0, 0, 500, 300, image: true);
        view.SetActive(active);
        var content = Stage.UI("Content", view, 0, 0, 0, 0);
        for (int i = 0; i < 3; i++)
            Stage.UI("Page" + (i + 1), content, i * 500, 0, 500, 300);
        var pv = view.AddComponent<PageView>();
        pv.content = (RectTransform)content.transform;
        Engine.Step();
        return pv;
    }

    [Fact]
    public void A_swipe_past_a_fifth_of_a_page_turns_it_a_shorter_one_snaps_back_and_the_lock_stops_swipes()
    {
        var pv = Build();
        Stage.Swipe(new(1, 0), new(0.1f, 0));
        Engine.Run(0.5f);
        Assert.Equal((0, 0f), (pv.currentPage, pv.content.localPosition.x));

        Stage.Swipe(new(1, 0), new(-1, 0));
        Engine.Run(0.5f);
        Assert.Equal((1, -500f), (pv.currentPage, pv.content.localPosition.x));

        pv.horizontal = false;
        // The pointer stays down so the position is read mid-drag; with horizontal off, the
        // content does not follow it.
        Stage.Swipe(new(-1, 0), new(1, 0), release: false);
        Assert.Equal(-500f, pv.content.localPosition.x);
        Stage.Pointer(new(1, 0), false);
        Engine.Run(0.5f);
        Assert.Equal((1, -500f), (pv.currentPage, pv.content.localPosition.x));
    }

    [Fact]
    public void GotoPage_on_an_inactive_view_places_the_page_and_paging_goes_on_from_there()
    {
        var pv = Build(active: false);
        pv.GotoPage(2, true);
        Assert.Equal((2, -1000f), (pv.currentPage, pv.content.localPosition.x));

        pv.gameObject.SetActive(true);
        // Page 2 is the last page, so a leftward swipe has nowhere to go and the view stays there
        // rather than restarting from page 0.
        Stage.Swipe(new(1, 0), new(0.5f, 0));
        Engine.Run(0.5f);
        Assert.Equal((2, -1000f), (pv.currentPage, pv.content.localPosition.x));
    }
}
