using UnityEngine;

namespace GameHost;

// A new yogurt cream flavour, pushed over YogurtMakeScene by a locked machine's "new" button (its
// controller is a plain BasePageManager): mix, pour the mix into the machine, pour the cream into the
// flavour's machine; the last step unloads this scene. While both scenes are loaded a Find of
// "/SceneController" or "/Canvas" meets the yogurt scene's first, so this scene's layers and
// controller have theirs set.
public static partial class Scenes
{
    [Scene("MakeCreamScene")]
    static void MakeCreamScene()
    {
        var canvas = Canvas(MainCamera());
        var ui = GameUI(canvas);
        var gameLayer = Obj("GameLayer");
        var controller = Obj("SceneController").AddComponent<BasePageManager>();

        // MixCreamLayer: cream and yogurt into the bowl, cut the fruit on the board, choose a mixer, mix.
        var mix = Obj("MixCreamLayer", gameLayer).AddComponent<YogurtPage.MixCreamLayer>();
        var m = mix.gameObject;
        mix.m_bowl = SpriteObj("bowl", m, 0, -1.5f).gameObject;
        mix.m_bowl.AddComponent<BoxCollider2D>().size = new Vector2(2, 1.5f);
        mix.m_bowl.AddComponent<Container>();
        mix.m_bowl.AddComponent<UIEffect>();
        mix.m_haveCream = Pourer(DragSprite("haveCream", m, -3.5f, -1f, 1, mix.m_bowl), mix.m_bowl, AboveRight);
        mix.m_yogurt = SpriteObj("yogurt", m, 3.5f, -2).gameObject;
        mix.m_yogurt.AddComponent<UIEffect>();
        mix.m_yogurtSpoon = Pourer(DragSprite("yogurtSpoon", m, 3.5f, -0.5f, 0, mix.m_bowl), mix.m_bowl, AboveRight);
        mix.m_yogurtSpoon.AddComponent<UIEffect>();
        mix.m_board = Off(SpriteObj("board", m, 0, -1).gameObject);
        mix.m_board.AddComponent<UIEffect>();
        mix.m_fruits = Off(Obj("fruits", m, 0, -0.8f));
        mix.m_fruits.AddComponent<BoxCollider2D>().size = new Vector2(3, 1.5f);
        mix.m_knife = Off(DragSprite("knife", m, 3, -0.5f, 3, mix.m_fruits));
        mix.m_knife.AddComponent<UIEffect>();
        mix.m_mixCollider = Off(Obj("mixCollider", m, 0, -1));
        mix.m_mixCollider.AddComponent<BoxCollider2D>().size = new Vector2(2, 1.5f);
        mix.m_mixToolNormalIcon = Off(DragSprite("mixToolNormalIcon", m, -3, 1.5f, 4, mix.m_mixCollider));
        mix.m_mixToolElectricIcon = Off(DragSprite("mixToolElectricIcon", m, 3, 1.5f, 5, mix.m_mixCollider));
        mix.m_mixToolNormal = Off(MixTool("mixToolNormal", m, 0, 0, 4, mix.m_mixCollider, Agitator.AgitatorType.eNormal));
        mix.m_mixToolElectric = Off(MixTool("mixToolElectric", m, 0, 0, 5, mix.m_mixCollider, Agitator.AgitatorType.eElectric));
        foreach (var go in new[] { mix.m_mixToolNormalIcon, mix.m_mixToolElectricIcon, mix.m_mixToolNormal, mix.m_mixToolElectric })
            go.AddComponent<UIEffect>();
        // The bar slides along its own width as the mix goes on.
        var progress = ProgressBar("progress", canvas, 300, barX: -400);
        progress.m_type = Progress.ProgressType.Manual;
        mix.m_progress = progress.gameObject;

        // PourMixLayer: pour the mix into the machine under its cover, then its switch.
        var pourMix = Step<YogurtPage.PourMixLayer>(gameLayer, "PourMixLayer");
        var p = pourMix.gameObject;
        pourMix.m_machine = SpriteObj("machine", p, 0, 1).gameObject;
        pourMix.m_machine.AddComponent<BoxCollider2D>();
        pourMix.m_cover = SpriteObj("cover", pourMix.m_machine, 0, 0.7f).gameObject;
        pourMix.m_syrup = Clear(SpriteObj("syrup", pourMix.m_machine));
        pourMix.m_switch = SpriteObj("switch", p, 2, 0).gameObject;
        pourMix.m_switch.AddComponent<BoxCollider2D>();
        pourMix.m_switch.AddComponent<SpriteTouch>();
        pourMix.m_bowl = Pourer(DragSprite("bowl", p, -3, -2, 0, pourMix.m_machine), pourMix.m_machine, AboveRight);
        pourMix.m_bowl.AddComponent<Container>();

        // PourCreamLayer: the machines on pages again; the cup of cream goes into the flavour's one.
        var creamScroll = CreamPages(canvas, 100);
        var pourCream = Step<YogurtPage.PourCreamLayer>(gameLayer, "PourCreamLayer");
        pourCream.m_scrollView = creamScroll;
        var pourPoint = Obj("pourPoint", pourCream.gameObject, 0, 1);
        pourCream.m_cup = Pourer(DragSprite("cup", pourCream.gameObject, -3, -2, 0, pourPoint), pourPoint, AboveRight);
        pourCream.m_cup.AddComponent<Container>();
        pourCream.m_cup.GetComponent<CollisionSpriteTool>().collidersContainer = creamScroll.transform.Find("content");

        SubSceneSteps(controller, ui.GetComponent<GameUIManager>(), mix, pourMix, pourCream);
        controller.m_gameUI = ui;
        controller.m_gameLayer = gameLayer;
    }

    /// <summary>The milk stream played while the cream carton pours.</summary>
    [Prefab("Prefab/PourMilk")]
    static GameObject PourMilk() => Particles("PourMilk");

    /// <summary>
    /// The fruit CreamCutFruit cuts, for the flavours a locked machine makes (3..9): the whole fruit
    /// with its slices "0".."3" (the cuts pick them by number).
    /// </summary>
    static GameObject CreamFruit(int flavor)
    {
        var fruit = SpriteObj("CreamFruit" + flavor, null).gameObject;
        for (int i = 0; i < 4; i++)
            SpriteObj(i.ToString(), fruit, 0.3f * i - 0.45f, 0);
        return fruit;
    }

    [Prefab("Prefab/CreamFruit3")] static GameObject CreamFruit3() => CreamFruit(3);
    [Prefab("Prefab/CreamFruit4")] static GameObject CreamFruit4() => CreamFruit(4);
    [Prefab("Prefab/CreamFruit5")] static GameObject CreamFruit5() => CreamFruit(5);
    [Prefab("Prefab/CreamFruit6")] static GameObject CreamFruit6() => CreamFruit(6);
    [Prefab("Prefab/CreamFruit7")] static GameObject CreamFruit7() => CreamFruit(7);
    [Prefab("Prefab/CreamFruit8")] static GameObject CreamFruit8() => CreamFruit(8);
    [Prefab("Prefab/CreamFruit9")] static GameObject CreamFruit9() => CreamFruit(9);
}
