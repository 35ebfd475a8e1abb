using UnityEngine;
using UnityEngine.UI;

namespace GameHost;

// The yogurt swirl (YogurtMakeSceneController): choose a cup, fill it from the cream machines (a locked
// machine's "new" button pushes MakeCreamScene, see ScenesMakeCream.cs), eat it, then the recipe card.
public static partial class Scenes
{
    [Scene("YogurtMakeScene")]
    static void YogurtMakeScene()
    {
        var cam = MainCamera();
        var canvas = Canvas(cam);
        var gameLayer = Obj("GameLayer");

        // ChooseCupLayer: the cup list (one cell per "yogurt_cup" decoration) and the OK mark.
        var cups = CupList(canvas, 120, "yogurt_cup", YogurtCupItemAsset);
        var ok = OkMark(canvas);

        // FillCupLayer's pages: Page1..Page10 one view width apart; the machines are put on them.
        var creamScroll = CreamPages(canvas, 150);

        // EatLayer's recipe card (full screen): its photo button saves the screen it captures, its Next closes it.
        var recipe = RecipeCard(canvas);

        var ui = GameUI(canvas, ("Btn_Next", 420, -290, 120, 120), ("Btn_Back", -420, -290, 120, 120),
            ("Btn_Reset", 280, -290, 120, 120), ("Btn_EatAgain", -280, -290, 120, 120),
            ("Btn_Home", -420, 290, 120, 120), ("MoreGame", 420, 290, 120, 120));

        // The cup both the fill and the eat steps use: the swirls stack in "juice"; the capture of
        // them goes to "food", the picture the spoon eats (its collider is what the spoon hovers).
        var drink = Obj("Drink", gameLayer, 0, -2.5f).AddComponent<Drink>();
        var cup = CupArt("cup", drink.gameObject);
        cup.m_cupPath = "yogurt/cup/";
        cup.m_cupFrontSuf = "_h";
        cup.m_cupIndex = 0;
        drink.m_cup = cup;
        drink.m_juice = Obj("juice", drink.gameObject);
        var capture = Capture(drink.gameObject, 0, 2, CaptureCamera(cam.gameObject), new Vector2(2, 3));
        var food = Off(Obj("food", drink.gameObject, 0, 2)).AddComponent<RenderTexturePainter>();
        food.gameObject.AddComponent<PolygonCollider2D>();
        capture.outPutPainter = food;

        var choose = Obj("ChooseCupLayer", gameLayer).AddComponent<YogurtPage.ChooseCupLayer>();
        choose.m_ok = ok;
        choose.m_scrollview = cups;

        var fill = Step<YogurtPage.FillCupLayer>(gameLayer, "FillCupLayer");
        fill.m_scrollView = creamScroll;
        fill.m_drink = drink;
        fill.m_capture = capture;
        fill.m_table = SpriteObj("table", fill.gameObject, 0, -3).gameObject;
        fill.m_tableBanner = SpriteObj("tableBanner", fill.gameObject, 0, -3.5f).gameObject;

        var eat = Step<YogurtPage.EatLayer>(gameLayer, "EatLayer");
        eat.m_spoon = EatSpoon(eat.gameObject, null, out eat.m_spoonIn);
        eat.m_tapEat = TapEatHint(eat.gameObject);
        eat.m_drink = drink;
        eat.m_foodRender = food;
        eat.m_recipy = recipe;

        var controller = Obj("SceneController").AddComponent<YogurtMakeSceneController>();
        controller.m_nextStepLayer = [choose.gameObject, fill.gameObject, eat.gameObject];
        controller.m_gameUI = ui;
        controller.m_gameLayer = gameLayer;
    }

    /// <summary>The chosen cup sliding in (UICup, its back and front art).</summary>
    [Prefab("Prefab/YogurtCup")]
    static GameObject YogurtCup() => CupArt("YogurtCup", null).gameObject;

    /// <summary>
    /// A cream machine: its own renderer is the locked look, the handle (pressed: a swirl) and the
    /// "new" button (locked: make the flavour) are SpriteTouch sprites, the stream runs down from it.
    /// Its collider is what the MakeCreamScene cup is poured into.
    /// </summary>
    [Prefab("Prefab/CreamMachine")]
    static GameObject CreamMachine()
    {
        var root = SpriteObj("CreamMachine", null).gameObject;
        root.AddComponent<BoxCollider2D>();
        var machine = root.AddComponent<CreamMachine>();
        machine.m_Body = SpriteObj("body", root).gameObject;
        machine.m_stream = SpriteObj("stream", root, 0, -0.3f).gameObject;
        machine.m_handleButton = Touch(SpriteObj("handle", root, 0.8f, 0.8f).gameObject, machine.OnHandleDown);
        machine.m_handleDown = Off(SpriteObj("handleDown", root, 0.8f, 0.6f).gameObject);
        machine.m_newButton = Touch(SpriteObj("new", root, 0, -0.9f).gameObject, machine.OnNewButtonClick);
        return root;
    }

    /// <summary>One swirl of cream, stacked in the cup.</summary>
    [Prefab("Prefab/Cream")]
    static GameObject Cream() => SpriteObj("Cream", null).gameObject;

    /// <summary>The crumbs played at the spoon's tip after each bite.</summary>
    [Prefab("Prefab/Bit")]
    static GameObject Bit() => Particles("Bit");
}
