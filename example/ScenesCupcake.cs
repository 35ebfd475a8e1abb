using UnityEngine;
using UnityEngine.UI;

namespace GameHost;

// The ice-cream cupcake (CupcakeMakeSceneController): MixFlour -> SpreedIcecream -> FreezeCupcake ->
// SliceCup -> Eat (the cone's eat step, on SliceCup's capture), then the recipe card.
// World: x -5.12..5.12, y -3.84..3.84; the UI canvas is 1024x768 px over it.
public static partial class Scenes
{
    [Scene("CupcakeMakeScene")]
    static void CupcakeMakeScene()
    {
        var cam = MainCamera();
        var canvas = Canvas(cam);
        var gameLayer = Obj("GameLayer");
        // Prefab assets the scene's fields point at (not loaded from Resources), kept off.
        var prefabs = Off(Obj("Prefabs"));
        var shotCam = CaptureCamera(cam.gameObject);
        var recipe = RecipeCard(canvas);
        var eat = EatStep(gameLayer, shotCam, recipe, -1, 0);

        var layers = new[]
        {
            MixFlourLayer(gameLayer, canvas),
            Off(SpreedIcecreamLayer(gameLayer)),
            Off(FreezeCupcakeLayer(gameLayer, canvas)),
            Off(SliceCupLayer(gameLayer, canvas, prefabs, shotCam, recipe, eat.m_foodRender)),
            eat.gameObject,
        };
        // Made after the layers' UI, so the buttons lie over the lists.
        var ui = GameUI(canvas, ("Btn_Home", -420, 290, 120, 120), ("MoreGame", 420, 290, 120, 120),
            ("Btn_Reset", 440, 80, 120, 120), ("Btn_Next", 440, -80, 120, 120), ("Btn_EatAgain", -420, -290, 120, 120));

        var page = Obj("SceneController").AddComponent<CupcakeMakeSceneController>();
        page.m_nextScene = MySceneManager.ChooseScene;
        page.m_nextStepLayer = layers;
        page.m_gameUI = ui;
        page.m_gameLayer = gameLayer;
    }

    // ---- MixFlourLayer: milk, salt, sugar; flour through the sieve; flavour; colour; mixer ----

    static GameObject MixFlourLayer(GameObject gameLayer, GameObject canvas)
    {
        var layer = Obj("MixFlourLayer", gameLayer);
        var mix = layer.AddComponent<MixFlourLayer>();
        // Asked before a mixer icon is dragged (it locks nothing here: its list is empty).
        layer.AddComponent<RewardManager>();
        mix.m_bowMat = new Material(Shader.Find("Sprites/Default"));
        var bowl = mix.m_bowl = Solid("bowl", layer, 0, -1, 2.5f, 2);
        bowl.AddComponent<Container>();

        mix.m_milk = Pourer(DragSprite("milk", layer, -4, 1.8f, 0, bowl), bowl, AboveRight);
        mix.m_milk.AddComponent<Container>();
        mix.m_salt = Pourer(DragSprite("salt", layer, -4, 0.3f, 1, bowl), bowl, AboveRight);
        mix.m_powder = Pourer(DragSprite("powder", layer, -4, -1.2f, 2, bowl), bowl, AboveRight);

        // Flour, spoon and sieve come in after the three pours; the sieve is tapped (or shaken).
        var sieve = mix.m_sieve = Off(Solid("sieve", layer, 0, 1.6f, 2.5f, 0.8f));
        sieve.AddComponent<Container>();
        sieve.AddComponent<FlourFall>().powderRect = new Rect(0, 0, 0.8f, 2);
        sieve.AddComponent<UIEffect>();
        sieve.AddComponent<SpriteTouch>().onDownCallback = _ => mix.OnSieveClick();
        mix.m_flour = Off(SpriteObj("flour", layer, 4, 2).gameObject);
        mix.m_flour.AddComponent<UIEffect>();
        // The spoon pours three times, so it stays after each pour.
        var spoon = mix.m_flourSpoon = Off(Pourer(DragSprite("flourSpoon", layer, 4, 0.3f, 3, sieve), sieve, AboveRight, keep: true));
        spoon.AddComponent<Container>().m_foodTexture = Blank().texture;
        spoon.AddComponent<UIEffect>();

        // The colour bottle takes the flavour dropped from the list; tilting or a tap pours it.
        var bottle = mix.m_flavorBottle = Off(Pourer(Solid("flavorBottle", layer, 2.5f, 1.5f), bowl, AboveRight));
        bottle.AddComponent<SpriteTouch>().onDownCallback = _ => mix.OnFlavorBottleClick();
        SpriteObj("cap", bottle, 0, 0.6f);
        Obj("cappos", bottle, 0, 0.6f);
        mix.m_flavorScrollView = ItemList<DragItemScrollViewController>("FlavorScrollView", canvas, bowl,
            "cupcake_flavor", "flavor/", new Vector2(100, 100), new Vector2(10, 10)).gameObject;

        // Mixers: an icon dropped on the bowl brings its tool, which stirs while dragged over the bowl.
        var mixCollider = mix.m_mixCollider = Off(Obj("mixCollider", layer, 0, -1));
        mixCollider.AddComponent<BoxCollider2D>().size = new Vector2(2.5f, 2);
        mix.m_mixToolElectricIcon = Off(DragSprite("mixToolElectricIcon", layer, 4, 1, 5, mixCollider));
        mix.m_mixToolElectricIcon.AddComponent<UIEffect>();
        mix.m_mixToolNormalIcon = Off(DragSprite("mixToolNormalIcon", layer, 4, -1, 4, mixCollider));
        mix.m_mixToolNormalIcon.AddComponent<UIEffect>();
        mix.m_mixToolElectric = Off(MixTool("mixToolElectric", layer, 3, 0, 5, mixCollider, Agitator.AgitatorType.eElectric));
        mix.m_mixToolNormal = Off(MixTool("mixToolNormal", layer, 3, 0, 4, mixCollider, Agitator.AgitatorType.eNormal));

        mix.m_progress = ProgressBar("MixProgress", canvas).gameObject;
        return layer;
    }

    // ---- SpreedIcecreamLayer: six scoops from the bowls onto the tray, then the stick ----

    static GameObject SpreedIcecreamLayer(GameObject gameLayer)
    {
        var layer = Obj("SpreedIcecreamLayer", gameLayer);
        var spreed = layer.AddComponent<SpreedIcecreamLayer>();
        // The layer lines the bowls up itself; the current one always stands at x = -1.8.
        var bowls = spreed.m_bowls = Obj("bowls", layer, 0, 1.8f);
        bowls.AddComponent<UIEffect>();
        for (int i = 0; i < 6; i++)
        {
            var bowl = Solid("bowl" + i, bowls, 0, 0, 1.2f, 1.2f);
            bowl.AddComponent<Container>();
            bowl.AddComponent<BaseObject>();
        }
        var tray = spreed.m_tray = TrayObj("tray", layer, 0.5f, -2);
        spreed.m_cream = SpriteObj("cream", layer, 0.5f, -2).gameObject;
        spreed.m_cream.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);

        var spoon = spreed.m_spoon = DragSprite("spoon", layer, 3, 1, 0, null, true);
        Obj("Triggle", spoon, 0, -0.3f);
        spoon.AddComponent<UIEffect>();
        spreed.m_stick = Off(DragSprite("stick", layer, 3.5f, -0.5f, 0, tray, true));
        spreed.m_stick.AddComponent<UIEffect>();
        return layer;
    }

    /// <summary>A Tray of three cups (each with its batter as child 0) on a collider of w x h units.</summary>
    static GameObject TrayObj(string name, GameObject parent, float x, float y, float w = 4, float h = 1.5f)
    {
        var tray = Obj(name, parent, x, y);
        tray.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        var cups = new GameObject[3];
        for (int i = 0; i < cups.Length; i++)
        {
            cups[i] = SpriteObj("cup" + i, tray, -1.2f + 1.2f * i, 0).gameObject;
            SpriteObj("batter", cups[i], 0, 0.3f).gameObject.AddComponent<BaseObject>();
        }
        tray.AddComponent<Tray>().m_cups = cups;
        return tray;
    }

    // ---- FreezeCupcakeLayer: close the door, switch on, switch off in the OK window ----

    static GameObject FreezeCupcakeLayer(GameObject gameLayer, GameObject canvas)
    {
        var layer = Obj("FreezeCupcakeLayer", gameLayer);
        var freeze = layer.AddComponent<FreezeCupcakeLayer>();
        // The layer opens the door (3 units up) at its start; a tap on it closes it.
        freeze.m_freezer = FreezerObj(layer, 0, 0.3f);

        var tray = TrayObj("tray", layer, 0, 0.3f);
        tray.AddComponent<Container>();
        tray.AddComponent<UIEffect>();
        freeze.m_tray = tray.GetComponent<Tray>();
        freeze.m_cream = SpriteObj("cream", layer, 0, 0.5f).gameObject;
        freeze.m_cream2 = Clear(SpriteObj("cream2", layer, 0, 0.5f));
        freeze.m_progress = ProgressBar("FreezeProgress", canvas).gameObject;
        return layer;
    }

    // ---- SliceCupLayer: peel, pipe, candy, sprinkles, the capture for the eat step and the recipe card ----

    static GameObject SliceCupLayer(GameObject gameLayer, GameObject canvas, GameObject prefabs, Camera shotCam,
        GameObject recipe, RenderTexturePainter output)
    {
        var layer = Obj("SliceCupLayer", gameLayer);
        var slice = layer.AddComponent<SliceCupLayer>();
        // Tapped to peel the cup: its collider covers the cupcake.
        var cupcake = slice.m_cupcake = Obj("cupcake", layer, -1, -0.5f);
        cupcake.AddComponent<BoxCollider2D>().size = new Vector2(2, 3);
        cupcake.AddComponent<SpriteTouch>();
        cupcake.AddComponent<UIEffect>();
        slice.m_cupBack = SpriteObj("cupBack", cupcake, 0, -0.7f).gameObject;
        slice.m_cake = SpriteObj("cake", cupcake, 0, 0).gameObject;
        slice.m_icecream = SpriteObj("icecream", cupcake, 0, 0.5f).gameObject;
        slice.m_slices = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            slice.m_slices[i] = Obj("slice" + i, cupcake, -0.8f + 0.4f * i, -0.7f);
            SpriteObj("Cup", slice.m_slices[i]);
        }
        // The cream is piped into this picture; the checker measures how much of it is in.
        var pattern = slice.m_creamPattern = Obj("creamPattern", cupcake, 0, 1);
        pattern.AddComponent<SpriteRenderer>();
        pattern.AddComponent<RenderTexturePainter>().paintMode = RenderTexturePainter.PaintMode.Draw;
        pattern.AddComponent<PaintCompleteChecker>();
        pattern.AddComponent<BoxCollider2D>();
        slice.m_candy = SpriteObj("candy", cupcake, 0, 1.5f).gameObject;
        slice.m_sprinkle = Obj("sprinkle", cupcake);

        // The piping bag (UI): its nozzle paints where it hovers over the pattern.
        var bag = Off(UIImage("CreamBag", canvas, 300, 0, 100, 160).gameObject);
        bag.AddComponent<CreamBag>().m_triggle = UI("nozzle", bag);
        bag.AddComponent<UGUIDrag>();
        var bagTool = bag.AddComponent<DragTool>();
        bagTool.isMove = true;
        bagTool.collidersContainer = pattern.transform;
        bag.AddComponent<UIEffect>();
        slice.m_bag = bag.GetComponent<CreamBag>();

        var candies = ItemList<UnicornCandyBoxScrollViewController>("CandyScrollView", canvas, pattern,
            "cupcake_candy", "cupcake/candy/", new Vector2(120, 140), new Vector2(10, 10));
        candies.prefab = CandyBoxPrefab(prefabs);
        slice.m_candyScrollview = candies;
        slice.m_sprinkleScrollview = ItemList<DragItemScrollViewController>("SprinkleScrollView", canvas, pattern,
            "cupcake_sprinkle", "cupcake/sprinkle/icon/", new Vector2(100, 100), new Vector2(10, 10));

        // Btn_Next's capture of the cupcake's place, shown by the eat step's painter.
        slice.m_capture = Capture(layer, -1, 0, shotCam, new Vector2(3, 4), [cupcake.transform]);
        slice.m_capture.outPutPainter = output;
        slice.m_recipy = recipe;
        return layer;
    }

    /// <summary>The candy list's cell prefab: a CandyBox whose candy (UGUIDrag, DragTool) is dragged.</summary>
    static GameObject CandyBoxPrefab(GameObject prefabs)
    {
        var cell = UI("CandyBox", prefabs, 0, 0, 120, 140);
        var box = cell.AddComponent<CandyBox>();
        box.m_box = UIImage("box", cell, 0, -20, 120, 100).gameObject;
        box.m_candy = UIImage("candy", cell).gameObject;
        box.m_candy.AddComponent<UGUIDrag>();
        box.m_candy.AddComponent<DragTool>();
        box.m_candies = [];
        box.m_triggle = UI("triggle", cell);
        return cell;
    }

    [Prefab("Prefab/PourFlour")]
    static GameObject PourFlour() => Particles("PourFlour");

    [Prefab("Prefab/Dip")]
    static GameObject Dip() => Particles("Dip");

    /// <summary>One falling flake of the sieve's flour (FlourFall).</summary>
    [Prefab("Prefab/FlourFall")]
    static GameObject FlourFallFlake()
    {
        var go = new GameObject("FlourFall");
        go.AddComponent<SpriteRenderer>().sprite = Blank();
        return go;
    }
}
