using UnityEngine;
using UnityEngine.UI;

namespace GameHost;

// The ice-cream cone (IcecreamMakeScene, IcecreamMakeSceneController), its steps in StepTag order
// (ChooseCone, CookSugar, MixSyrup, AddCream), then IcecreamPage's Decorate and Eat; and the prefabs
// these steps instantiate. The flavour sub-scene it pushes is in ScenesMakeIcecream.cs.
//
// Prefabs built elsewhere and used here: Prefab/Finish, Prefab/Sprite (ScenesShared), Prefab/Dec
// (ScenesStory), Prefab/Bit (ScenesYogurt).
//
// World layout (1 unit = 100 px): the steps use the middle of the screen; the lists the steps bring
// in are UI under /Canvas (candy list at the top, ice boxes on the right, decoration lists at the
// top and bottom). Layer objects sit under their layer, so a step's objects go with it.
public static partial class Scenes
{
    [Scene("IcecreamMakeScene")]
    static void IcecreamMakeScene()
    {
        var cam = MainCamera();
        var canvas = Canvas(cam);
        var ui = GameUI(canvas, ("Btn_Next", 420, -300, 120, 120), ("Btn_Back", -420, -300, 120, 120),
            ("Btn_Reset", -420, -150, 120, 120), ("Btn_EatAgain", 420, -150, 120, 120),
            ("Btn_Home", -420, 290, 120, 120), ("MoreGame", 420, 290, 120, 120));
        var gameLayer = Obj("GameLayer");
        var shotCam = CaptureCamera(null);
        shotCam.transform.position = new Vector3(0, 0, -10);

        var recipe = RecipeCard(canvas);
        var eat = EatStep(gameLayer, shotCam, recipe, 0, 0.2f);
        var decorate = IceDecorateStep(gameLayer, canvas, shotCam, recipe, eat.m_foodRender);

        var steps = new GameObject[]
        {
            IceChooseConeStep(gameLayer),
            IceCookSugarStep(gameLayer, canvas),
            IceMixSyrupStep(gameLayer),
            IceAddCreamStep(gameLayer, canvas, shotCam, decorate.m_food.GetComponent<SpriteRenderer>()),
            decorate.gameObject,
            eat.gameObject,
        };
        steps[0].SetActive(true);

        var controller = Obj("SceneController").AddComponent<IcecreamMakeSceneController>();
        controller.m_nextStepLayer = steps;
        controller.m_gameUI = ui;
        controller.m_gameLayer = gameLayer;
    }

    /// <summary>A progress bar (UI, no graphic): m_bar slides along its own 400 px width.</summary>
    static GameObject IceProgressBar(GameObject canvas, float x, float y)
    {
        var root = Off(UI("Progress", canvas, x, y, 400, 40));
        var progress = root.AddComponent<Progress>();
        progress.m_bar = UI("bar", root, 0, 0, 400, 40);
        progress.m_check = UI("check", root);
        root.AddComponent<UIEffect>();
        return root;
    }

    /// <summary>A cone: its body sprite and three syrup bands (Cone.m_pathPre is the cone art folder).</summary>
    static Cone IceCone(GameObject parent, float x, float y, float syrupAlpha)
    {
        var go = SpriteObj("cone", parent, x, y).gameObject;
        var cone = go.AddComponent<Cone>();
        cone.m_cone = go;
        cone.m_pathPre = "icecream/cone1/";
        cone.m_syrups = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            var syrup = SpriteObj("syrup" + i, go, 0, 0.3f - 0.2f * i);
            syrup.color = new Color(1, 1, 1, syrupAlpha);
            cone.m_syrups[i] = syrup.gameObject;
        }
        return cone;
    }

    // ---- the steps ----

    /// <summary>Three cones (tags 1-3 are the cone art numbers), each tapped through SpriteTouch; the OK mark.</summary>
    static GameObject IceChooseConeStep(GameObject gameLayer)
    {
        var layer = Step<ChooseConeLayer>(gameLayer, "ChooseConeLayer");
        for (int i = 1; i <= 3; i++)
        {
            var cone = BoxSprite("cone" + i, layer.gameObject, -5 + 2.5f * i, -0.5f);
            cone.AddComponent<BaseObject>().tag = i;
            cone.AddComponent<SpriteTouch>().onUpCallback = layer.OnConeClick;
        }
        layer.m_ok = Off(SpriteObj("ok", layer.gameObject).gameObject);
        layer.m_ok.AddComponent<ScaleEffect>().scaleType = ScaleEffect.ScaleType.Enter;
        return layer.gameObject;
    }

    /// <summary>
    /// The candy list (UI, CandyBoxScrollViewController over Prefab/CandyBox, dropping on the pot),
    /// the stove, the pot, the sugar box that pours the candy (kept for the next round), the spoon
    /// that stirs over the pot, and the stirring progress bar.
    /// </summary>
    static GameObject IceCookSugarStep(GameObject gameLayer, GameObject canvas)
    {
        var layer = Step<CookSugarLayer>(gameLayer, "CookSugarLayer");
        var go = layer.gameObject;

        var stove = SpriteObj("stove", go, 0, -2.2f).gameObject;
        layer.m_stove = stove.AddComponent<Stove>();
        layer.m_stove.m_switch = SpriteObj("switch", stove, 1.5f, 0).gameObject;
        layer.m_stove.m_fire = SpriteObj("fire", stove, 0, 0.5f).gameObject;
        stove.AddComponent<UIEffect>();

        layer.m_pot = BoxSprite("pot", go, 0, -1, 2, 1);
        layer.m_pot.AddComponent<Container>();
        layer.m_pot.AddComponent<UIEffect>();
        layer.m_potMat = new Material(Shader.Find("Sprites/Default"));

        layer.m_sugarBox = Off(BoxSprite("sugarBox", go, 0, 1));
        layer.m_sugarBox.AddComponent<Container>();
        Pourer(layer.m_sugarBox, layer.m_pot, keep: true);

        layer.m_spoon = Off(DragSprite(BoxSprite("spoon", go, 3, -1), layer.m_pot, isMove: true));
        layer.m_spoon.AddComponent<UIEffect>();
        // On the tool layer, above the pot and the candy, so a press on it picks it up where it was left.
        layer.m_spoon.GetComponent<SpriteRenderer>().sortingLayerName = "Tool";
        layer.m_progress = IceProgressBar(canvas, 0, 130);

        var (candy, candyContent) = ScrollList<CandyBoxScrollViewController>("SugarScrollView", canvas, 0, 280, 1024, 160);
        candy.m_content = candyContent.gameObject;
        candy.prefab = Resources.Load<GameObject>("Prefab/CandyBox");
        candy.m_actionTarget = layer.m_pot;
        candy.m_decType = "icecream_syrup";
        candy.m_pathPre = "icecream/syrup/candy";
        candy.m_cellSize = new Vector2(120, 120);
        candy.m_autoLoad = true;
        layer.SugarScrollView = candy;
        return go;
    }

    /// <summary>
    /// Three syrup bowls (tags 0-2) that pour into the big bowl, its masks, and the cone that is
    /// then stirred in the big bowl.
    /// </summary>
    static GameObject IceMixSyrupStep(GameObject gameLayer)
    {
        var layer = Step<MixSyrupLayer>(gameLayer, "MixSyrupLayer");
        var go = layer.gameObject;
        layer.m_bigBowl = BoxSprite("bigBowl", go, 0, -1.5f, 2, 1);
        layer.m_bigBowl.AddComponent<Container>();
        layer.m_syrupBowlMask = [new Material(Shader.Find("Sprites/Default")), new Material(Shader.Find("Sprites/Default")), new Material(Shader.Find("Sprites/Default"))];
        layer.m_bowls = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            var bowl = DragSprite(BoxSprite("bowl" + i, go, -3 + 3 * i, 1.5f), layer.m_bigBowl, tag: i);
            bowl.AddComponent<Container>();
            bowl.AddComponent<SortLayerManager>();
            Pourer(bowl, layer.m_bigBowl);
            layer.m_bowls[i] = bowl;
        }
        var cone = IceCone(go, 3.5f, -1.5f, 0).gameObject;
        cone.AddComponent<BoxCollider2D>();
        layer.m_cone = Off(SpriteTool(cone, layer.m_bigBowl, isMove: true));
        return go;
    }

    /// <summary>
    /// The ice boxes (UI, IcecreamScrollView over Prefab/IceBox, one per icecream_flavor), the cone
    /// the scoops land on (Icecream) and the capture of the finished cone for the decorate step.
    /// </summary>
    static GameObject IceAddCreamStep(GameObject gameLayer, GameObject canvas, Camera shotCam, SpriteRenderer output)
    {
        var layer = Step<AddCreamLayer>(gameLayer, "AddCreamLayer");
        var go = layer.gameObject;

        var icecreamObj = Obj("icecream", go, -1.5f, -2);
        var icecream = icecreamObj.AddComponent<Icecream>();
        icecream.m_cone = IceCone(icecreamObj, 0, 0, 1);
        icecream.m_cream = Obj("cream", icecreamObj, 0, 1.2f);
        icecream.m_rect = Obj("rect", icecreamObj, 0, 1.5f);
        icecream.m_rect.AddComponent<BoxCollider2D>().size = new Vector2(2.6f, 3);
        layer.m_icecream = icecream;

        layer.m_capture = Capture(go, 0, 0.2f, shotCam, new Vector2(4, 6.5f), [icecreamObj.transform]);
        layer.m_capture.outPutSprite = output;

        // A vertical list on the right; the boxes hang from the content's top-left corner.
        var (boxes, content) = ScrollList<IcecreamScrollView>("IcecreamScrollView", canvas, 250, 150, 200, 768, vertical: true);
        boxes.m_content = content.gameObject;
        content.anchorMin = content.anchorMax = content.pivot = new Vector2(0, 1);
        content.anchoredPosition = Vector2.zero;
        boxes.m_decType = "icecream_flavor";
        boxes.m_cellSize = new Vector2(150, 150);
        boxes.m_spacing = new Vector2(0, 10);
        boxes.m_autoLoadItem = true;
        // Active from load, so its boxes are made before the layer marks the flavours made earlier,
        // and hidden until AddCreamLayer shows it.
        boxes.GetComponent<UIEffect>().autoShow = false;
        layer.m_creamScrollview = Hidden(boxes.gameObject).GetComponent<IcecreamScrollView>();
        return go;
    }

    /// <summary>
    /// The decorate step: the captured cone (m_food, also the tap shape, with the decorations under
    /// it), the type list (icecream types) and the item list (UI, ItemCell cells), the banner, and
    /// the capture of the decorated cone for the eat step.
    /// </summary>
    static IcecreamPage.DecorateLayer IceDecorateStep(GameObject gameLayer, GameObject canvas, Camera shotCam, GameObject recipe, RenderTexturePainter output)
    {
        var layer = Step<IcecreamPage.DecorateLayer>(gameLayer, "DecorateLayer");
        var go = layer.gameObject;
        layer.m_food = SpriteObj("food", go, 0, 0.2f).gameObject;
        layer.m_foodShapCol = layer.m_food;
        layer.m_decorations = Obj("decorations", layer.m_food).transform;
        layer.m_capture = Capture(go, 0, 0.2f, shotCam, new Vector2(4, 6.5f), [layer.m_food.transform]);
        layer.m_capture.outPutPainter = output;
        layer.m_recipy = recipe;

        var cell = IceItemCell();
        var (typeList, typeContent) = ScrollList<TypeScrollViewController>("TypeScrollView", canvas, 0, -320, 600, 120);
        typeList.m_content = typeContent.gameObject;
        typeList.m_content.AddComponent<GridLayoutGroup>().spacing = new Vector2(20, 0);
        typeList.m_decType = DecorationConfig.m_packageIcecream;
        typeList.m_itemPrefab = cell;
        typeList.m_autoLoad = true;
        layer.m_typeScrollView = typeList.gameObject;

        layer.m_banner = Off(UIImage("banner", canvas, 0, 300, 1024, 140).gameObject);
        layer.m_banner.AddComponent<UIEffect>();
        var (itemList, itemContent) = ScrollList<ScrollViewController>("DecorationScrollView", canvas, 0, 300, 1024, 120);
        itemList.m_content = itemContent.gameObject;
        // The list slides its content's pivot to the screen's left edge, so the pivot is on the left.
        itemContent.anchorMin = itemContent.anchorMax = itemContent.pivot = new Vector2(0, 0.5f);
        itemContent.anchoredPosition = Vector2.zero;
        itemList.m_content.AddComponent<GridLayoutGroup>().spacing = new Vector2(20, 0);
        itemList.m_itemPrefab = cell;
        itemList.m_autoLoad = false;
        layer.m_decorateionScrollView = itemList.gameObject;
        return layer;
    }

    /// <summary>
    /// The eat step of the cone and the cupcake (IcecreamPage.EatLayer): the painter at x,y showing the
    /// captured dessert (erased by taps), its capture (how much is left), the tap hint, and the recipe card.
    /// </summary>
    static IcecreamPage.EatLayer EatStep(GameObject gameLayer, Camera shotCam, GameObject recipe, float x, float y)
    {
        var layer = Step<IcecreamPage.EatLayer>(gameLayer, "EatLayer");
        var go = layer.gameObject;
        var food = Obj("food", go, x, y);
        food.AddComponent<SpriteRenderer>();
        layer.m_foodRender = food.AddComponent<RenderTexturePainter>();
        layer.m_capture = Capture(go, x, y, shotCam, new Vector2(4, 6.5f), [food.transform]);
        layer.m_tapEat = SpriteObj("tapEat", go, 3.5f, -2.5f).gameObject;
        layer.m_tapEat.AddComponent<UIEffect>();
        layer.m_recipy = recipe;
        return layer;
    }

    /// <summary>
    /// The list cell the type and item lists copy (ItemCell: background, button art, highlight). It
    /// is an asset the scene refers to, kept under an inactive holder so it never runs itself.
    /// </summary>
    static GameObject IceItemCell()
    {
        var cell = UI("ItemCell", Off(Obj("prefab ItemCell")), 0, 0, 100, 100);
        var item = cell.AddComponent<ItemCell>();
        item.m_Bg = UIImage("bg", cell).gameObject;
        item.m_Btn = UIImage("btn", cell).gameObject;
        item.m_Bg_h = Off(UIImage("bg_h", cell).gameObject);
        return cell;
    }

    // ---- prefabs ----

    /// <summary>A candy box cell of the candy list (and the guide box): dragged out of the list onto the pot.</summary>
    [Prefab("Prefab/CandyBox")]
    static GameObject IceCandyBox()
    {
        var root = UIImage("CandyBox", null, 0, 0, 100, 120).gameObject;
        var box = root.AddComponent<CandyBox>();
        box.m_box = root;
        box.m_candy = UIImage("candy", root, 0, 20, 60, 60).gameObject;
        box.m_candies = [];
        root.AddComponent<UGUIDrag>();
        root.AddComponent<DragTool>();
        return root;
    }

    /// <summary>
    /// An ice box: the box art, the grey overlay tapped while it is empty, the cream dragged onto
    /// the cone while it is full, and the decoration shown once its flavour is made.
    /// </summary>
    [Prefab("Prefab/IceBox")]
    static GameObject IceBox()
    {
        var root = UI("IceBox", null, 0, 0, 150, 150);
        var box = root.AddComponent<IcecreamBox>();
        box.m_box = UIImage("box", root, 0, 0, 150, 150).gameObject;
        box.m_boxGray = UIImage("gray", root, 0, 0, 150, 150).gameObject;
        box.m_boxGray.AddComponent<PointerClickListener>();
        box.m_cream = UIImage("cream", root, 0, 20, 100, 100).gameObject;
        box.m_cream.AddComponent<UGUIDrag>();
        box.m_decoration = Off(UIImage("decoration", root, 0, -50, 100, 40).gameObject);
        return root;
    }

    /// <summary>The first scoop on the cone.</summary>
    [Prefab("Prefab/CreamBottom")]
    static GameObject CreamBottom() => SpriteObj("CreamBottom", null).gameObject;

    /// <summary>A scoop stacked on the others.</summary>
    [Prefab("Prefab/CreamAdd")]
    static GameObject CreamAdd() => SpriteObj("CreamAdd", null).gameObject;
}
