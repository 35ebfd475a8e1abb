using UnityEngine;
using UnityEngine.UI;

namespace GameHost;

// The unicorn sundae (SundaeMakeSceneController): choose a cup, fill it at the juice machines (a locked
// machine's "new" button pushes MakeJuiceScene, see ScenesMakeJuice.cs), top it at a cream machine,
// pour cotton candy on it, eat it, then the recipe card and ChooseScene.
// World: x -5.12..5.12, y -3.84..3.84; the UI canvas is 1024x768 px over it.
public static partial class Scenes
{
    [Scene("SundaeMakeScene")]
    static void SundaeMakeScene()
    {
        var cam = MainCamera();
        var canvas = Canvas(cam);
        var gameLayer = Obj("GameLayer");
        // Prefab assets the scene's fields point at (not loaded from Resources), kept off.
        var prefabs = Off(Obj("Prefabs"));

        // The cup every step shows: the juice rises in "juice" (from m_minY to 0), the toppings are
        // m_top's "cream" and "candy" (faded in), the capture of the juice goes to "food", the picture
        // the spoon eats. Its collider is where the candy is dropped.
        var drink = Obj("Drink", gameLayer, 0, -2.5f).AddComponent<Drink>();
        drink.gameObject.AddComponent<UIEffect>();
        var drop = drink.gameObject.AddComponent<BoxCollider2D>();
        drop.offset = new Vector2(0, 2);
        drop.size = new Vector2(2, 4);
        var cup = CupArt("cup", drink.gameObject);
        cup.m_cupPath = "sundae/cup/cup";
        cup.m_cupFrontSuf = "_1";
        cup.m_cupBackSuf = "_0";
        cup.m_cupIndex = 0;
        drink.m_cup = cup;
        // The juice art fills the cup: 2 x 3 units, over the spots EatLayer bites.
        drink.m_juice = Obj("juice", drink.gameObject, 0, 0.8f);
        drink.m_juice.transform.localScale = new Vector3(2, 3, 1);
        drink.m_pathPre = "sundae/juice/";
        drink.m_minY = -1;
        drink.m_top = Obj("top", drink.gameObject, 0, 3);
        Clear(SpriteObj("cream", drink.m_top));
        Clear(SpriteObj("candy", drink.m_top));
        var capture = Capture(drink.gameObject, 0, 0.8f, CaptureCamera(cam.gameObject), new Vector2(2, 3));
        var food = Off(Obj("food", drink.gameObject, 0, 0.8f)).AddComponent<RenderTexturePainter>();
        food.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(2, 3);
        capture.outPutPainter = food;

        // ChooseCupLayer: the cup list (one cell per "sundae_cup" decoration) and the OK mark.
        var cups = CupList(canvas, 120, "sundae_cup", YogurtCupItemAsset);
        var ok = OkMark(canvas);

        var juiceScroll = Pages("JuiceScroll", canvas, 12, 200);
        var creamScroll = CreamPages(canvas, 200);
        var candies = ItemList<CandyBoxScrollViewController>("CandyScroll", canvas, drink.gameObject,
            "sundae_cotton", "sundae/cottoncandy/candy", new Vector2(120, 140), new Vector2(10, -10));
        candies.prefab = SundaeCandyCell(prefabs);
        var recipe = RecipeCard(canvas);

        // Made after the lists, so the buttons lie over them.
        var ui = GameUI(canvas, ("Btn_Next", 420, -290, 120, 120), ("Btn_Back", -420, -290, 120, 120),
            ("Btn_Reset", 280, -290, 120, 120), ("Btn_EatAgain", -280, -290, 120, 120),
            ("Btn_Home", -420, 290, 120, 120), ("MoreGame", 420, 290, 120, 120));

        var choose = Obj("ChooseCupLayer", gameLayer).AddComponent<Sundae.ChooseCupLayer>();
        choose.m_ok = ok;
        choose.m_scrollview = cups;

        var fill = Step<FillCupLayer>(gameLayer, "FillCupLayer");
        fill.m_scrollView = juiceScroll;
        fill.m_drink = drink;
        fill.m_capture = capture;

        var cream = Step<SundaePage.AddCreamLayer>(gameLayer, "AddCreamLayer");
        cream.m_scrollView = creamScroll;
        cream.m_drink = drink;

        // The bowl the chosen candy is poured from, over the drink's top.
        var candy = Step<AddCottoncandyLayer>(gameLayer, "AddCottoncandyLayer");
        var sugarBox = Off(SpriteObj("SugarBox", candy.gameObject).gameObject);
        sugarBox.AddComponent<BoxCollider2D>();
        sugarBox.AddComponent<Container>();
        Pourer(sugarBox, drink.m_top);
        candy.SugarScrollView = candies;
        candy.m_sugarBox = sugarBox;
        candy.m_drink = drink;

        // EatLayer: the spoon (dragged; its Triggle hovers the food), the scoop on it, the hint.
        var eat = Step<SundaePage.EatLayer>(gameLayer, "EatLayer");
        eat.m_spoon = EatSpoon(eat.gameObject, food.gameObject, out eat.m_spoonIn);
        eat.m_tapEat = TapEatHint(eat.gameObject);
        eat.m_drink = drink;
        eat.m_foodRender = food;
        eat.m_recipy = recipe;

        var controller = Obj("SceneController").AddComponent<SundaeMakeSceneController>();
        controller.m_nextScene = MySceneManager.ChooseScene;
        controller.m_nextStepLayer = [choose.gameObject, fill.gameObject, cream.gameObject, candy.gameObject, eat.gameObject];
        controller.m_gameUI = ui;
        controller.m_gameLayer = gameLayer;
    }

    /// <summary>The cotton-candy list's cell (CandyBoxScrollViewController.prefab): the box itself is dragged.</summary>
    static GameObject SundaeCandyCell(GameObject prefabs)
    {
        var cell = UI("CandyBox", prefabs, 0, 0, 120, 140);
        var box = cell.AddComponent<CandyBox>();
        box.m_candy = UIImage("candy", cell).gameObject;
        box.m_candies = [];
        cell.AddComponent<UGUIDrag>();
        cell.AddComponent<DragTool>();
        return cell;
    }

    /// <summary>The chosen cup sliding in (UICup, its back and front art).</summary>
    [Prefab("Prefab/UISundaeCup")]
    static GameObject UISundaeCup() => CupArt("UISundaeCup", null).gameObject;

    /// <summary>The candy in the bowl, poured out (its body is frozen before it is removed).</summary>
    [Prefab("Prefab/CandyInBowl")]
    static GameObject CandyInBowl()
    {
        var go = SpriteObj("CandyInBowl", null).gameObject;
        go.AddComponent<Rigidbody2D>();
        return go;
    }

    // The fruit pieces MakeJuiceScene puts in the bowl for a sundae flavour (machine group 0, flavours
    // 4..11 can be made): flavours 4 and 10 alternate two kinds.
    [Prefab("Prefab/fruit5_0")] static GameObject SundaeFruit5a() => SpriteObj("fruit5_0", null).gameObject;
    [Prefab("Prefab/fruit5_1")] static GameObject SundaeFruit5b() => SpriteObj("fruit5_1", null).gameObject;
    [Prefab("Prefab/fruit6_0")] static GameObject SundaeFruit6() => SpriteObj("fruit6_0", null).gameObject;
    [Prefab("Prefab/fruit7_0")] static GameObject SundaeFruit7() => SpriteObj("fruit7_0", null).gameObject;
    [Prefab("Prefab/fruit8_0")] static GameObject SundaeFruit8() => SpriteObj("fruit8_0", null).gameObject;
    [Prefab("Prefab/fruit9_0")] static GameObject SundaeFruit9() => SpriteObj("fruit9_0", null).gameObject;
    [Prefab("Prefab/fruit10_0")] static GameObject SundaeFruit10() => SpriteObj("fruit10_0", null).gameObject;
    [Prefab("Prefab/fruit11_0")] static GameObject SundaeFruit11a() => SpriteObj("fruit11_0", null).gameObject;
    [Prefab("Prefab/fruit11_1")] static GameObject SundaeFruit11b() => SpriteObj("fruit11_1", null).gameObject;
    [Prefab("Prefab/fruit12_0")] static GameObject SundaeFruit12() => SpriteObj("fruit12_0", null).gameObject;
}
