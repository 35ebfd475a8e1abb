using UnityEngine;
using UnityEngine.UI;

namespace GameHost;

// The slushy drink (SlushyMakeSceneController): choose a cup, fill it in three bands from the machine
// (the flavours are made in MakeJuiceScene, see ScenesMakeJuice.cs), decorate and lid it, add a straw,
// drink it, then the recipe card.
public static partial class Scenes
{
    [Scene("SlushyMakeScene")]
    static void SlushyMakeScene()
    {
        var cam = MainCamera();
        var canvas = Canvas(cam);
        var gameLayer = Obj("GameLayer");

        // ChooseCupLayer: the cup list (one cell per "slushy_cup" decoration) and the OK mark.
        var cups = CupList(canvas, 120, "slushy_cup", SlushyCupItemAsset);
        var ok = OkMark(canvas);

        var recipe = RecipeCard(canvas);
        var ui = GameUI(canvas, ("Btn_Next", 420, -290, 120, 120), ("Btn_Back", -420, -290, 120, 120),
            ("Btn_DrinkAgain", -280, -290, 120, 120), ("Btn_Home", -420, 290, 120, 120), ("MoreGame", 420, 290, 120, 120));

        var choose = Obj("ChooseCupLayer", gameLayer).AddComponent<SlushyPage.ChooseCupLayer>();
        choose.m_ok = ok;
        choose.m_scrollview = cups;

        // FillCupLayer: the machine (held handle) fills the cup's juice in three bands.
        var fill = Step<SlushPage.FillCupLayer>(gameLayer, "FillCupLayer");
        fill.m_machine = Machine("machine", fill.gameObject, 2, 0.5f);
        fill.m_machine.gameObject.AddComponent<UIEffect>();
        fill.m_drink = SlushyDrink("drink", fill.gameObject, -2, -1.5f);

        // DecorateLayer: the stir stick, then cream (tag 0), five powders (tags 1-5) and the lid (tag 6),
        // each dropped on the drink; the drink with its topping is captured for the next steps.
        var decorate = Step<SlushyPage.DecorateLayer>(gameLayer, "DecorateLayer");
        var decDrink = SlushyDrink("drink", decorate.gameObject, 0, -1.5f);
        decDrink.gameObject.AddComponent<BoxCollider2D>();
        for (int i = 1; i <= 3; i++)
            SpriteObj("Front" + i, decDrink.m_juice);
        Clear(SpriteObj("mix1", decDrink.m_juice));
        Clear(SpriteObj("mix2", decDrink.m_juice));
        decDrink.m_top = Obj("top", decDrink.gameObject, 0, 1.2f);
        Clear(SpriteObj("cream", decDrink.m_top));
        for (int i = 1; i <= 5; i++)
            Clear(SpriteObj("cream_powder" + i, decDrink.m_top));
        decorate.m_drink = decDrink;
        decorate.m_mixStick = DecorTool(SpriteObj("mixStick", decorate.gameObject, -3.8f, 1).gameObject, decDrink);
        decorate.m_mixStick.AddComponent<UIEffect>();
        decorate.m_mixStick.AddComponent<SortLayerManager>();
        decorate.m_ingredients = new GameObject[7];
        for (int i = 0; i < 7; i++)
        {
            var tool = DecorTool(Off(SpriteObj("ingredient" + i, decorate.gameObject, 3.8f, 2.8f - 0.9f * i).gameObject), decDrink);
            tool.AddComponent<BaseObject>().tag = i;
            tool.AddComponent<SortLayerManager>();
            if (i < 6)
                Pourer(tool, decDrink.gameObject, new Vector3(0, 1.5f, 0));
            decorate.m_ingredients[i] = tool;
        }
        var capture = Capture(decorate.gameObject, 0, -1, CaptureCamera(cam.gameObject), new Vector2(3, 4), [decDrink.transform]);
        decorate.m_capture = capture;

        // AddStrawLayer: the captured drink and the five straws (straw1..straw5, tags 0-4).
        var straw = Step<AddStrawLayer>(gameLayer, "AddStrawLayer");
        var strawDrink = SlushyDrink("drink", straw.gameObject, 0, -1.5f);
        strawDrink.gameObject.AddComponent<BoxCollider2D>();
        strawDrink.gameObject.AddComponent<UIEffect>();
        strawDrink.m_straw = SpriteObj("straw", strawDrink.gameObject, 0.3f, 1.2f).gameObject;
        straw.m_drink = strawDrink;
        straw.m_straws = Obj("straws", straw.gameObject, 3.8f, 0);
        straw.m_straws.AddComponent<UIEffect>();
        for (int i = 0; i < 5; i++)
            DecorTool(SpriteObj("straw" + (i + 1), straw.m_straws, 0, 2 - i).gameObject, strawDrink)
                .AddComponent<BaseObject>().tag = i;

        // DrinkLayer: the same drink, its straw held to drink; the tap hint; the recipe card.
        var drinkLayer = Step<DrinkLayer>(gameLayer, "DrinkLayer");
        var drink = SlushyDrink("drink", drinkLayer.gameObject, 0, -1.5f);
        drink.gameObject.AddComponent<UIEffect>();
        drink.m_straw = SpriteObj("straw", drink.gameObject, 0.3f, 1.2f).gameObject;
        drink.m_straw.AddComponent<SpriteTouch>();
        drinkLayer.m_drink = drink;
        drinkLayer.m_tapEat = TapEatHint(drinkLayer.gameObject);
        drinkLayer.m_recipy = recipe;

        // The capture is what the straw and drink steps show as their drink.
        capture.outPutSprites = [SpriteObj("capture", strawDrink.m_juice).GetComponent<SpriteRenderer>(),
            SpriteObj("capture", drink.m_juice).GetComponent<SpriteRenderer>()];

        var controller = Obj("SceneController").AddComponent<SlushyMakeSceneController>();
        controller.m_nextStepLayer = [choose.gameObject, fill.gameObject, decorate.gameObject, straw.gameObject, drinkLayer.gameObject];
        controller.m_nextScene = MySceneManager.ChooseScene;
        controller.m_gameUI = ui;
        controller.m_gameLayer = gameLayer;
    }

    /// <summary>
    /// A slushy cup as the steps show it: its cup art (UICup, loaded for the chosen cup; the scene's
    /// cup is the first) and the juice, full at y 0 and empty at m_minY.
    /// </summary>
    static Drink SlushyDrink(string name, GameObject parent, float x, float y)
    {
        var drink = Obj(name, parent, x, y).AddComponent<Drink>();
        var cup = SlushyCupArt("cup", drink.gameObject);
        cup.m_cupPath = "slushy/cup/cup";
        cup.m_cupIndex = 0;
        drink.m_cup = cup;
        drink.m_juice = Obj("juice", drink.gameObject);
        drink.m_pathPre = "slushy/cup/";
        drink.m_pathStrawPre = "decoration/straw/";
        drink.m_minY = -1.8f;
        return drink;
    }

    /// <summary>A tool dragged onto the drink (it acts when it is over the drink's collider).</summary>
    static GameObject DecorTool(GameObject go, Drink drink)
    {
        go.AddComponent<BoxCollider2D>();
        return SpriteTool(go, drink.gameObject);
    }

    /// <summary>The chosen cup sliding in (UICup and its art).</summary>
    [Prefab("Prefab/SlushyCup")]
    static GameObject SlushyCup() => SlushyCupArt("SlushyCup", null).gameObject;

    /// <summary>
    /// A slushy cup's art (UICup): a body renderer whose picture the cup loads, and the lid's halves,
    /// off until the cup is covered (CoverLid).
    /// </summary>
    static UICup SlushyCupArt(string name, GameObject parent)
    {
        var cup = Obj(name, parent).AddComponent<UICup>();
        cup.m_body = Obj("body", cup.gameObject);
        cup.m_body.AddComponent<SpriteRenderer>();
        cup.m_lidBack = Off(Obj("lidBack", cup.gameObject, 0, 1.5f));
        cup.m_lidBack.AddComponent<SpriteRenderer>();
        cup.m_lidFront = Off(Obj("lidFront", cup.gameObject, 0, 1.5f));
        cup.m_lidFront.AddComponent<SpriteRenderer>();
        cup.m_lidBackSuf = "_lid0";
        cup.m_lidFrontSuf = "_lid1";
        return cup;
    }
}
