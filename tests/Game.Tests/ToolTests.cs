/*
 * Builds small scenes by hand with Stage instead of running the game. Start resets the engine and
 * creates the tagged orthographic camera and the root canvas. Box and UI add world and UI objects,
 * and Swipe and Pointer move the pointer through Input one frame at a time, so components receive
 * input as they would in play. Each test wires up the components under test, runs frames with
 * Engine.Step or Run, and asserts on positions, callbacks and state. Start makes any "[exception]"
 * line fail the test, and ToolTests.Dispose calls End to send output back to the console.
 */
using GameHost;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests;

/// <summary>
/// A fresh engine with the scene camera and a root canvas, the few objects a test builds on it, and
/// a finger: the pointer is moved through Input and the frames run, as in the game.
/// </summary>
static class Stage
{
    /// <summary>Resets the engine (a script exception fails the test, until End) and returns the root canvas.</summary>
    public static GameObject Start()
    {
        Engine.Reset();
        // Every printed line passes through this assertion, so any script exception fails the test
        // until End replaces it.
        Engine.output = line => Assert.DoesNotContain("[exception]", line);
        // The MainCamera tag is what makes Camera.main, used by Pointer and the captures, find
        // this camera.
        var camGo = new GameObject("Main Camera") { tag = "MainCamera" };
        camGo.transform.position = new Vector3(0, 0, -10);
        var cam = camGo.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = 3.84f;
        var canvas = UI("Canvas", null, 0, 0, 0, 0);
        // The canvas renders through the main camera, which lets UI positions and swipes be given
        // in the same world units as Box.
        canvas.AddComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
        canvas.GetComponent<Canvas>().worldCamera = cam;
        return canvas;
    }

    /// <summary>A world object with a 1x1 collider at x,y (world units).</summary>
    public static GameObject Box(string name, float x, float y)
    {
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, y, 0);
        // A 1x1 collider makes the object a hit or drop target.
        go.AddComponent<BoxCollider2D>().size = Vector2.one;
        return go;
    }

    /// <summary>A UI object at x,y px in its parent, w x h px (the canvas makes 100 px one world unit).</summary>
    public static GameObject UI(string name, GameObject parent, float x, float y, float w, float h, bool image = false)
    {
        var rt = new GameObject(name).AddComponent<RectTransform>();
        if (parent != null)
            rt.SetParent(parent.transform, false);
        rt.anchoredPosition = new Vector2(x, y);
        rt.sizeDelta = new Vector2(w, h);
        if (image)
            rt.gameObject.AddComponent<Image>();
        return rt.gameObject;
    }

    /// <summary>Press at from, move to `to` over `frames` frames, stay `hold` frames, release unless told not to (world units).</summary>
    public static void Swipe(Vector2 from, Vector2 to, int frames = 10, int hold = 0, bool release = true)
    {
        Pointer(from, true);
        // Runs frames + hold move frames after the press frame. Lerp clamps t at 1, so the hold
        // frames stay on `to`: with 10 frames and a hold of 5, frame 10 reaches `to` and frames 11
        // to 15 stay there.
        for (int i = 1; i <= frames + hold; i++)
            Pointer(Vector2.Lerp(from, to, (float)i / frames), true);
        if (release)
            Pointer(to, false);
    }

    public static void Pointer(Vector2 world, bool pressed)
    {
        // Converts through Camera.main, so Start must have run; each call also advances exactly
        // one frame.
        Input.SetPointer(Camera.main.WorldToScreenPoint(world), pressed);
        Engine.Step();
    }

    public static void End() => Engine.output = System.Console.WriteLine;

    /// <summary>
    /// Compares only x and y, to within 0.01, so z is ignored.
    /// </summary>
    public static void Near(float x, float y, Vector3 at) =>
        Assert.True(Vector2.Distance(new Vector2(x, y), at) < 0.01f, $"at {at}, expected ({x}, {y})");
}

/// <summary>The tools the desserts are made with: dragging onto a target, returning, and lists.</summary>
public class ToolTests : System.IDisposable
{
    public void Dispose() => Stage.End();

    [Fact]
    public void A_sprite_tool_tweens_back_from_a_miss_and_fires_once_on_its_target()
    {
        Stage.Start();
        var target = Stage.Box("BigBowl", 2, 0);
        var bowl = Stage.Box("Bowl", -3, 0);
        var drag = bowl.AddComponent<SpriteDrag>();
        var tool = bowl.AddComponent<CollisionSpriteTool>();
        tool.collidersContainer = target.transform;
        Engine.Step();
        int fired = 0, back = 0;
        tool.DragActionTriggerEvent = (d, t) => fired++;
        drag.OnTweenBackAction += d => back++;

        // A swipe that ends away from the BigBowl is a miss: nothing fires and the bowl tweens
        // back to where it started.
        Stage.Swipe(new(-3, 0), new(-1, 2));
        // Half a second gives the tween back time to finish.
        Engine.Run(0.5f);
        Assert.Equal((0, 1), (fired, back));
        Stage.Near(-3, 0, bowl.transform.position);

        // Holding 5 frames over the target before release fires once, and the bowl stays on the
        // target instead of tweening back.
        Stage.Swipe(new(-3, 0), new(2, 0), hold: 5);
        Engine.Run(0.5f);
        Assert.Equal((1, 1), (fired, back));
        Assert.InRange(bowl.transform.position.x, 1.5f, 2.5f);
    }

    [Fact]
    public void A_UI_tool_tweens_back_from_a_miss_and_fires_once_on_its_target()
    {
        var canvas = Stage.Start();
        var target = Stage.Box("Cup", 2, 0);
        var spoon = Stage.UI("Spoon", canvas, -300, 0, 100, 100, image: true);
        var drag = spoon.AddComponent<UGUIDrag>();
        var tool = spoon.AddComponent<DragTool>();
        tool.collidersContainer = target.transform;
        Engine.Step();
        int fired = 0, back = 0;
        // A hit on the target adds 1 and any other collider adds 100, so a call with the wrong
        // collider breaks the expected tuple.
        tool.DragActionTriggerEvent = (d, t, c) => fired += c == target.GetComponent<Collider2D>() ? 1 : 100;
        // UGUIDrag reports its finished tween through OnTweenOverAction, where SpriteDrag uses
        // OnTweenBackAction.
        drag.OnTweenOverAction += d => back++;

        Stage.Swipe(new(-3, 0), new(-1, 2));
        Engine.Run(0.5f);
        Assert.Equal((0, 1), (fired, back));
        Stage.Near(-3, 0, spoon.transform.position);

        Stage.Swipe(new(-3, 0), new(2, 0), hold: 5);
        Engine.Run(0.5f);
        Assert.Equal((1, 1), (fired, back));
        Assert.InRange(spoon.transform.position.x, 1.5f, 2.5f);
    }

    /// <summary>
    /// BaseTool: in a horizontal list an upward swipe drags the tool (which then tweens back to its
    /// place in the list) and a sideways one moves the list, not the tool.
    /// </summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void An_upward_swipe_drags_a_listed_tool_and_a_sideways_one_scrolls_the_list(bool pageView)
    {
        var canvas = Stage.Start();
        // The list sits 200 px down, which is -2 world units; the content is 2000 px wide inside a
        // 400 px list, so there is room to scroll.
        var list = Stage.UI("List", canvas, 0, -200, 400, 200);
        var content = Stage.UI("Content", list, 0, 0, 2000, 200);
        if (pageView)
            list.AddComponent<PageView>().content = (RectTransform)content.transform;
        else
        {
            var scroll = list.AddComponent<ScrollRect>();
            scroll.vertical = false;
            scroll.content = (RectTransform)content.transform;
        }
        var tool = Stage.UI("Tool", content, 0, 0, 100, 100, image: true);
        var drag = tool.AddComponent<UGUIDrag>();
        tool.AddComponent<BaseTool>();
        Engine.Step();

        // An upward swipe, still pressed: the tool follows the pointer to 0,0 while the content
        // stays at -2.
        Stage.Swipe(new(0, -2), new(0, 0), release: false);
        Stage.Near(0, 0, tool.transform.position);
        Stage.Near(0, -2, content.transform.position);
        // After release the tool tweens back to its place in the list within half a second.
        Stage.Pointer(new(0, 0), false);
        Engine.Run(0.5f);
        Stage.Near(0, -2, tool.transform.position);

        Stage.Swipe(new(0, -2), new(-2, -2), release: false);
        Assert.False(drag.isDragging);
        Assert.InRange(content.transform.position.x, -2.01f, -1.7f); // a ScrollRect starts from the drag's begin

        // The tool's localPosition inside the content is unchanged, so it moved only with the
        // list.
        Stage.Near(0, 0, tool.transform.localPosition);
    }

    /// <summary>
    /// CollisionTriggerTool: a collider that is not one of the tool's targets is no hover (no
    /// hover-in call; a replace tool is not sent back), its target is.
    /// </summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void A_tool_over_a_collider_not_its_target_hovers_nothing(bool replace)
    {
        var canvas = Stage.Start();
        var target = Stage.Box("Cup", 2, 0);
        // The Plate is not under collidersContainer, so it is not one of the tool's targets.
        Stage.Box("Plate", 0, 0);
        var spoon = Stage.UI("Spoon", canvas, -300, 0, 100, 100, image: true);
        var drag = spoon.AddComponent<UGUIDrag>();
        var tool = replace ? spoon.AddComponent<CollisionReplaceTool>() : spoon.AddComponent<CollisionTriggerTool>();
        tool.collidersContainer = target.transform;
        Engine.Step();
        int hovered = 0;
        tool.m_onHoverCollisions = go => hovered++;

        // Three frames held over the Plate give no hover and the drag goes on.
        Stage.Swipe(new(-3, 0), new(0, 0), hold: 3, release: false);
        Assert.Equal((0, true), (hovered, drag.isDragging));
        // Over the Cup the hover fires; a replace tool's drag then ends, while a trigger tool
        // keeps dragging.
        Stage.Swipe(new(0, 0), new(2, 0), release: false);
        Assert.True(hovered > 0);
        Assert.Equal(!replace, drag.isDragging);
    }

    [Fact]
    public void A_locked_tool_ignores_a_click_until_it_is_unlocked()
    {
        var canvas = Stage.Start();
        var tool = Stage.UI("Tool", canvas, 0, 0, 100, 100, image: true).AddComponent<BaseTool>();
        Engine.Step();
        int clicks = 0;
        tool.onToolClick.AddListener(() => clicks++);

        tool.SetLocked();
        // One frame of movement from a point to the same point is a tap: press, one frame,
        // release.
        Stage.Swipe(new(0, 0), new(0, 0), frames: 1);
        Assert.Equal(0, clicks);
        tool.SetUnlocked();
        Stage.Swipe(new(0, 0), new(0, 0), frames: 1);
        Assert.Equal(1, clicks);
    }

    /// <summary>The mixer's progress callback counts the quarters of a mix: 3 steps of 100 calls report 1 to 4.</summary>
    [Fact]
    public void The_mixer_reports_each_quarter_of_a_mix_in_order()
    {
        Stage.Start();
        var mixer = MixMananger.Instance;
        // Reset comes before the assignments below, so the mix runs with them.
        mixer.Reset();
        mixer.m_mixNumbs = 3;
        var steps = new System.Collections.Generic.List<int>();
        mixer.onScheduleCallbackEvent = steps.Add;
        // DoMix runs 300 times with no frames stepped, so every report comes from the calls
        // themselves.
        for (int i = 0; i < 300; i++)
            mixer.DoMix(false);
        Assert.Equal([1, 2, 3, 4], steps);
    }

    /// <summary>Container.showShadow on a container whose m_parent is its own parent hides the shadow and keeps the container.</summary>
    [Fact]
    public void Hiding_a_containers_shadow_keeps_the_container()
    {
        Stage.Start();
        var table = new GameObject("Table");
        var bowl = Stage.Box("Bowl", 0, 0);
        bowl.transform.SetParent(table.transform);
        var container = bowl.AddComponent<Container>();
        // m_parent is the same Table the bowl is parented to.
        container.m_parent = table;
        container.AddShadow(new Texture2D(100, 100));
        Engine.Step();

        container.showShadow(false);
        Engine.Step();
        // Unity's overloaded != is false for a destroyed object, so this proves the bowl still
        // exists.
        Assert.True(bowl != null);
        // The shadow is found as a child of the Table, present but inactive.
        Assert.False(table.transform.Find("shadow").gameObject.activeSelf);
    }

    [Fact]
    public void A_pressed_button_comes_back_to_its_own_width_and_height()
    {
        var button = Stage.UI("Btn", Stage.Start(), 0, 0, 100, 100, image: true);
        button.AddComponent<EventTriggerListener>();
        // An uneven scale checks that the press effect returns to 1,2,1 rather than to a uniform
        // size.
        button.transform.localScale = new Vector3(1, 2, 1);
        Engine.Step();
        Stage.Pointer(new(0, 0), true);
        // The press is held 0.3 s, then a second is given for the release effect to finish.
        Engine.Run(0.3f);
        Stage.Pointer(new(0, 0), false);
        Engine.Run(1);
        Assert.Equal(new Vector3(1, 2, 1), button.transform.localScale);
    }

    [Fact]
    public void A_delayed_BlockLayer_removal_takes_its_own_layer_even_twice_and_not_a_newer_one()
    {
        Stage.Start();
        Host.Setup();
        BlockLayer.Show();
        Engine.Step();
        // Two delayed removals target the first layer; the Show made before they fire must survive
        // them.
        BlockLayer.Remove(0.5f);
        BlockLayer.Remove(0.5f);
        BlockLayer.Show();
        Engine.Run(1);
        Assert.Single(Object.FindObjectsOfType<BlockLayer>());
        // An immediate Remove destroys the remaining layer by the next frame.
        BlockLayer.Remove();
        Engine.Step();
        Assert.Empty(Object.FindObjectsOfType<BlockLayer>());
    }

    static Progress Bar(GameObject canvas, Progress.ProgressType type)
    {
        var go = Stage.UI("Progress", canvas, 0, 0, 400, 40);
        // The object stays inactive while the fields are set, so Progress's start-up on activation
        // sees them filled in.
        go.SetActive(false);
        var progress = go.AddComponent<Progress>();
        progress.m_bar = Stage.UI("bar", go, 0, 0, 400, 40);
        progress.m_check = Stage.UI("check", go, 0, 0, 0, 0);
        progress.m_type = type;
        go.SetActive(true);
        return progress;
    }

    [Fact]
    public void A_progress_bar_marks_a_milestone_stepped_over_and_sizes_the_ok_mark_by_its_own_texture()
    {
        var canvas = Stage.Start();
        var manual = Bar(canvas, Progress.ProgressType.Manual);
        int section = 0;
        manual.onProgressSectionCallback = s => section = s;
        // Going from 20 to 30 reports section 1, and 60 reports section 2; m_check then holds two
        // children.
        manual.UpdateManualPercent(20);
        manual.UpdateManualPercent(30);
        Assert.Equal(1, section);
        manual.UpdateManualPercent(60);
        Assert.Equal(2, section);
        Assert.Equal(2, manual.m_check.transform.childCount);

        var bad = Bar(canvas, Progress.ProgressType.BadTime);
        // A BadTime bar with an ok percent of 50, updated to 80; after 1.5 s its "ok" child has
        // the 30x20 size of m_okTexture.
        bad.m_okPercent = 50;
        bad.m_okTexture = new Texture2D(30, 20);
        bad.UpdatePercent(80, 1);
        Engine.Run(1.5f);
        Assert.Equal(new Vector2(30, 20), ((RectTransform)bad.m_check.transform.Find("ok")).sizeDelta);
    }

    [Fact]
    public void A_capture_gives_each_object_its_layer_back_and_a_new_target_does_not_grow_the_output_again()
    {
        Stage.Start();
        Camera.main.orthographicSize = 7.68f;   // twice the screen's height: the output is scaled by 2
        var cam = new GameObject("CaptureCamera").AddComponent<Camera>();
        cam.orthographic = true;
        // The capture camera renders only the ScreenShot layer.
        cam.cullingMask = LayerMask.GetMask("ScreenShot");
        var target = Stage.Box("cup", 0, 0);
        var straw = Stage.Box("straw", 0, 1);
        straw.transform.SetParent(target.transform);
        // The straw starts on UI and the cup on layer 0; both must be back on these layers after
        // Capture.
        straw.layer = LayerMask.NameToLayer("UI");
        var capture = new GameObject("capture").AddComponent<ScreenCaptureRect>();
        capture.renderCamera = cam;
        capture.outPutSprite = new GameObject("output").AddComponent<SpriteRenderer>();
        capture.SetCaptureList([target.transform]);

        capture.Capture();
        Assert.Equal((0, LayerMask.NameToLayer("UI")), (target.layer, straw.layer));
        // A new target after clearing must leave the output scale at 2,2 rather than scaling it up
        // a second time.
        capture.ClearAllCaptureTarget();
        capture.AddCaptureTarget(straw.transform);
        capture.Capture();
        Stage.Near(2, 2, capture.outPutSprite.transform.localScale);
    }

    [Fact]
    public void A_hint_shown_again_turns_to_its_new_direction_and_bounces_only_at_its_new_place()
    {
        Stage.Start();
        var tip = new GameObject("tip").AddComponent<ToolTips>();
        tip.showIndicator(new Vector3(2, 2, 0), ToolTips.Direction.FACE_LEFT, "a");
        Engine.Run(0.3f);
        // Shown again at -2,0 while the first hint is still moving: the rotation becomes 270 and
        // for 60 frames x stays near -2, so the bounce happens only at the new place.
        tip.showIndicator(new Vector3(-2, 0, 0), ToolTips.Direction.FACE_LEFT, "b");
        Assert.Equal(270, tip.transform.eulerAngles.z, 2);
        for (int i = 0; i < 60; i++)
        {
            Engine.Step();
            Assert.InRange(tip.transform.position.x, -2.01f, -1.89f);
        }
        tip.transform.rotation = Quaternion.Euler(0, 0, 90);
        // FACE_DEFAULT leaves the 90-degree rotation set by hand unchanged.
        tip.showIndicator(new Vector3(-2, 0, 0), ToolTips.Direction.FACE_DEFAULT, "c");
        Assert.Equal(90, tip.transform.eulerAngles.z, 2);
    }

    [Fact]
    public void A_fading_type_picker_with_a_highlight_suffix_lights_its_pick_and_picks_it_again_after_a_deselect()
    {
        var canvas = Stage.Start();
        new GameObject("config").AddComponent<DecorationConfig>().Init();
        var cell = Stage.UI("cell", new GameObject("prefabs"), 0, 0, 100, 100);
        // Deactivating the parent keeps the template cell inactive, so only the cells the picker
        // creates in content are live.
        cell.transform.parent.gameObject.SetActive(false);
        var item = cell.AddComponent<ItemCell>();
        (item.m_Bg, item.m_Btn) = (Stage.UI("bg", cell, 0, 0, 100, 100, true), Stage.UI("btn", cell, 0, 0, 100, 100, true));
        item.m_Bg_h = Stage.UI("bg_h", cell, 0, 0, 100, 100, true);
        item.m_Bg_h.SetActive(false);
        var view = Stage.UI("TypeScrollView", canvas, 0, 0, 600, 120);
        var scroll = view.AddComponent<ScrollRect>();
        scroll.vertical = false;
        var content = Stage.UI("content", view, 0, 0, 600, 120);
        content.AddComponent<GridLayoutGroup>();
        scroll.content = (RectTransform)content.transform;
        var picker = view.AddComponent<TypeScrollViewController>();
        (picker.m_content, picker.m_itemPrefab, picker.m_decType) = (content, cell, DecorationConfig.m_packageIcecream);
        (picker.m_autoLoad, picker.m_allowFade, picker.m_hightLight) = (true, true, "_h");
        // -2 is neither a pick nor the -1 deselect, so any change shows the callback ran.
        int picked = -2;
        picker.onItemSelected = (i, unit) => picked = i;
        Engine.Run(0.5f);

        var first = content.transform.GetChild(0);
        var highlight = first.GetComponent<ItemCell>().m_Bg_h;
        // Three taps on the first cell: pick 0 and light it, deselect to -1 and darken it, then
        // pick 0 and light it again.
        foreach (var (index, lit) in new[] { (0, true), (-1, false), (0, true) })
        {
            // Press and release on consecutive frames make a tap.
            Stage.Pointer(first.position, true);
            Stage.Pointer(first.position, false);
            Assert.Equal((index, lit), (picked, highlight.activeSelf));
        }
    }

    [Fact]
    public void A_popup_keeps_what_it_preloads_and_its_close_frees_that_but_not_the_shared_Resources_art()
    {
        var canvas = Stage.Start();
        Host.Setup();
        // The test loads and holds the shared Resources texture itself before the popup loads it.
        var shared = Resources.Load<Texture2D>("popup/bg");
        var go = Stage.UI("PopUp", canvas, 0, 0, 400, 400);
        var pop = go.AddComponent<BasePopUp>();
        pop.mask = Stage.UI("mask", go, 0, 0, 400, 400, true).GetComponent<Image>();
        pop.container = (RectTransform)Stage.UI("container", go, 0, 0, 300, 300).transform;
        (pop.animDisables, pop.onStartEvent, pop.onShowEvent, pop.onCloseEvent) = ([], new UnityEvent(), new UnityEvent(), new UnityEvent());
        pop.preLoadTextures =
        [
            new() { path = "popup/bg", folder = BasePageManager.AssetPath.Resources, type = BasePageManager.AssetType.Texture2D },
            new() { path = "popup/photo.png", folder = BasePageManager.AssetPath.StreamingAssets, type = BasePageManager.AssetType.Sprite },
        ];
        // Three seconds let the preloads finish; the photo sprite and the entry in loadedTexture2D
        // must be the same texture.
        Engine.Run(3);
        var photo = pop.loadedSprite["popup/photo.png"];
        Assert.Same(photo.texture, pop.loadedTexture2D["popup/photo.png"]);

        // After the close and 3 seconds, the popup and the photo sprite are destroyed, while the
        // shared Resources texture survives.
        pop.Close();
        Engine.Run(3);
        Assert.True(go == null && photo == null);
        Assert.True(shared != null);
    }
}
