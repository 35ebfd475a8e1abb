using UnityEngine;
using UnityEngine.UI;

namespace GameHost;

// The ice-cream cupcake (CupcakeMakeSceneController): MixFlour -> SpreedIcecream -> FreezeCupcake ->
// SliceCup, then m_nextScene. No layer in the game bakes the batter or eats the cupcake, so the scene
// ends after SliceCup. World: x -5.12..5.12, y -3.84..3.84; the UI canvas is 1024x768 px over it.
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

        var layers = new[]
        {
            MixFlourLayer(gameLayer, canvas),
            Off(SpreedIcecreamLayer(gameLayer)),
            Off(FreezeCupcakeLayer(gameLayer, canvas)),
            Off(SliceCupLayer(gameLayer, canvas, prefabs)),
        };
        // Made after the layers' UI, so the buttons lie over the lists.
        var ui = GameUI(canvas, ("Btn_Home", -420, 290, 120, 120), ("MoreGame", 420, 290, 120, 120),
            ("Btn_Reset", 440, 80, 120, 120), ("Btn_Next", 440, -80, 120, 120));

        var controller = Obj("SceneController");
        // Its Awake fills DecorationConfig, which the item lists read.
        controller.AddComponent<LoadDataManager>();
        var page = controller.AddComponent<CupcakeMakeSceneController>();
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

        mix.m_milk = Pourer(DragSprite("milk", layer, -4, 1.8f, 0, bowl), bowl);
        mix.m_milk.AddComponent<Container>();
        mix.m_salt = Pourer(DragSprite("salt", layer, -4, 0.3f, 1, bowl), bowl);
        mix.m_powder = Pourer(DragSprite("powder", layer, -4, -1.2f, 2, bowl), bowl);

        // Flour, spoon and sieve come in after the three pours; the sieve is tapped (or shaken).
        var sieve = mix.m_sieve = Off(Solid("sieve", layer, 0, 1.6f, 2.5f, 0.8f));
        sieve.AddComponent<Container>();
        sieve.AddComponent<FlourFall>().powderRect = new Rect(0, 0, 0.8f, 2);
        sieve.AddComponent<UIEffect>();
        sieve.AddComponent<SpriteTouch>().onDownCallback = _ => mix.OnSieveClick();
        mix.m_flour = Off(SpriteObj("flour", layer, 4, 2).gameObject);
        mix.m_flour.AddComponent<UIEffect>();
        // The spoon pours three times, so it stays after each pour.
        var spoon = mix.m_flourSpoon = Off(Pourer(DragSprite("flourSpoon", layer, 4, 0.3f, 3, sieve), sieve));
        spoon.GetComponent<PourIngredient>().disAppearAffterEffect = false;
        spoon.GetComponent<PourIngredient>().destoryAffterDisppear = false;
        spoon.AddComponent<Container>().m_foodTexture = Blank().texture;
        spoon.AddComponent<UIEffect>();

        // The colour bottle takes the flavour dropped from the list; tilting or a tap pours it.
        var bottle = mix.m_flavorBottle = Off(Pourer(Solid("flavorBottle", layer, 2.5f, 1.5f), bowl));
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
        mix.m_mixToolElectric = MixTool("mixToolElectric", layer, Agitator.AgitatorType.eElectric, mixCollider);
        mix.m_mixToolNormal = MixTool("mixToolNormal", layer, Agitator.AgitatorType.eNormal, mixCollider);

        mix.m_progress = ProgressBar("MixProgress", canvas);
        return layer;
    }

    static GameObject MixTool(string name, GameObject layer, Agitator.AgitatorType type, GameObject mixCollider)
    {
        var tool = Off(DragSprite(name, layer, 3, 0, 0, mixCollider, true));
        var agitator = tool.AddComponent<Agitator>();
        agitator.m_type = type;
        // Left empty in the inspector: Agitator then picks its type's own resting picture.
        agitator.m_originalPath = "";
        agitator.m_inContainerPath = "tool/agitator/agitator1_2.png";
        if (type == Agitator.AgitatorType.eElectric)
        {
            agitator.m_stick = SpriteObj("stick", tool, 0, -0.5f).gameObject;
            agitator.m_stick.AddComponent<AnimationHelp>();
        }
        return tool;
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
        var freezerObj = freeze.m_freezer = Obj("freezer", layer, 0, 0.3f);
        freezerObj.AddComponent<UIEffect>();
        var freezer = freezerObj.AddComponent<Freezer>();
        // The layer opens the door (3 units up) at its start; a tap on it closes it.
        freezer.m_door = Solid("door", freezerObj, 0, 0, 3, 3);
        freezer.m_door.AddComponent<SpriteTouch>().onDownCallback = _ => freezer.OnDoorMoveEnd();
        freezer.m_switch = Solid("switch", freezerObj, 2.3f, -1.2f, 0.6f, 0.6f);
        freezer.m_switch.AddComponent<SpriteTouch>().onDownCallback = _ => freezer.OnSwitchClick();
        freezer.m_glass = Clear(SpriteObj("glass", freezerObj));
        freezer.m_glass2 = Clear(SpriteObj("glass2", freezerObj));
        freezer.m_badIce = Clear(SpriteObj("badIce", freezerObj));

        var tray = TrayObj("tray", layer, 0, 0.3f);
        tray.AddComponent<Container>();
        tray.AddComponent<UIEffect>();
        freeze.m_tray = tray.GetComponent<Tray>();
        freeze.m_cream = SpriteObj("cream", layer, 0, 0.5f).gameObject;
        freeze.m_cream2 = Clear(SpriteObj("cream2", layer, 0, 0.5f));
        freeze.m_progress = ProgressBar("FreezeProgress", canvas);
        return layer;
    }

    // ---- SliceCupLayer: peel, pipe, candy, sprinkles, capture and the recipe card ----

    static GameObject SliceCupLayer(GameObject gameLayer, GameObject canvas, GameObject prefabs)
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

        // Btn_Next's capture: a camera that renders the ScreenShot layer, over the cupcake's place.
        var captureCam = Off(Obj("CaptureCamera", layer));
        captureCam.transform.position = new Vector3(0, 0, -10);
        var cam = captureCam.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = 3.84f;
        cam.cullingMask = LayerMask.GetMask("ScreenShot");
        var capture = slice.m_capture = Obj("capture", layer, -1, 0).AddComponent<ScreenCaptureRect>();
        capture.renderCamera = cam;
        capture.captureList = [cupcake.transform];
        capture.captureSize = new Vector2(3, 4);

        slice.m_recipy = RecipeCard(canvas);
        return layer;
    }

    /// <summary>
    /// The recipe card SliceCup prepares (UpdateRecipe): active, so its loads run, but at scale 0,
    /// hidden as its UIEffect leaves it, for a step that would show it.
    /// </summary>
    static GameObject RecipeCard(GameObject canvas)
    {
        var card = UI("RecipeCard", canvas, 0, 0, 600, 500);
        card.transform.localScale = Vector3.zero;
        card.AddComponent<UIEffect>().autoShow = false;
        var recipe = card.AddComponent<RecipeLayer>();
        recipe.m_foodFrame = UIImage("frame", card, 0, 0, 600, 500).gameObject;
        recipe.m_mask = UI("mask", card, 0, 20, 400, 300);
        recipe.m_food = UIImage("food", recipe.m_mask).gameObject;
        recipe.m_btnNext = UIImage("next", card, 220, -200).gameObject;
        recipe.m_btnPhoto = UIImage("photo", card, -220, -200).gameObject;
        return card;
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

    // ---- shared bits of this scene ----

    /// <summary>A blank sprite scaled to w x h world units with a collider fitted to it.</summary>
    static GameObject Solid(string name, GameObject parent, float x, float y, float w = 1, float h = 1)
    {
        var go = SpriteObj(name, parent, x, y).gameObject;
        go.transform.localScale = new Vector3(w, h, 1);
        go.AddComponent<BoxCollider2D>();
        return go;
    }

    /// <summary>A sprite the player drags (SpriteDrag) over the colliders under target; tag names it to the layer.</summary>
    static GameObject DragSprite(string name, GameObject parent, float x, float y, int tag, GameObject target, bool isMove = false)
    {
        var go = Solid(name, parent, x, y);
        go.AddComponent<SpriteDrag>();
        var tool = go.AddComponent<CollisionSpriteTool>();
        tool.collidersContainer = target != null ? target.transform : null;
        tool.isMove = isMove;
        go.AddComponent<BaseObject>().tag = tag;
        return go;
    }

    /// <summary>Adds a PourIngredient that pours into target from above its right side.</summary>
    static GameObject Pourer(GameObject go, GameObject target)
    {
        var pour = go.AddComponent<PourIngredient>();
        pour.target = target;
        pour.targetOffset = new Vector3(1, 1.2f, 0);
        return go;
    }

    static GameObject Clear(SpriteRenderer sr)
    {
        sr.color = new Color(1, 1, 1, 0);
        return sr.gameObject;
    }

    /// <summary>A progress bar (UI, off until the layer shows it): the bar slides right from its rest place.</summary>
    static GameObject ProgressBar(string name, GameObject canvas)
    {
        var go = Off(UI(name, canvas, 0, 320, 400, 40));
        go.AddComponent<UIEffect>();
        var progress = go.AddComponent<Progress>();
        progress.m_bar = UIImage("bar", go, 0, 0, 400, 40).gameObject;
        progress.m_check = UI("check", go);
        return go;
    }

    /// <summary>
    /// A horizontal item list along the bottom (off until the layer shows it): ScrollRect, UIEffect,
    /// a masked Viewport and its Content, from whose top-left corner the items are laid out. The list
    /// slides its content in while its UIEffect still holds it at scale 0, so the content's top lands
    /// on the list's middle line and the items lie below it.
    /// </summary>
    static T ItemList<T>(string name, GameObject canvas, GameObject target, string decType, string pathPre,
        Vector2 cell, Vector2 spacing) where T : DragItemScrollViewController
    {
        var go = Off(UI(name, canvas, 0, -260, 1024, 200));
        var scroll = go.AddComponent<ScrollRect>();
        scroll.horizontal = true;
        scroll.vertical = false;
        go.AddComponent<UIEffect>();
        // Locks every other item from the second on, behind a reward video.
        go.AddComponent<RewardManager>();
        var viewport = Stretch(UI("Viewport", go));
        viewport.AddComponent<Mask>();
        var content = UI("Content", viewport, 0, 0, 0, cell.y);
        var rt = content.GetComponent<RectTransform>();
        rt.anchorMin = rt.anchorMax = rt.pivot = new Vector2(0, 1);
        rt.anchoredPosition = Vector2.zero;
        scroll.viewport = viewport.GetComponent<RectTransform>();
        scroll.content = rt;
        var list = go.AddComponent<T>();
        list.m_content = content;
        list.m_actionTarget = target;
        list.m_decType = decType;
        list.m_pathPre = pathPre;
        list.m_pathSuf = "";
        list.m_cellSize = cell;
        list.m_spacing = spacing;
        list.m_autoLoad = true;
        return list;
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
