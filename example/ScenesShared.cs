using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace GameHost;

// Prefabs instantiated from more than one scene, and the pieces several scenes build alike.
public static partial class Scenes
{
    /// <summary>The step-finished particle, played by BasePageManager as /GameLayer/FinishParticle.</summary>
    [Prefab("Prefab/Finish")]
    static GameObject Finish() => Particles("Finish");

    /// <summary>The star particle GameUIManager puts on Btn_Start when it is pressed.</summary>
    [Prefab("Prefab/Win")]
    static GameObject Win() => Particles("Win");

    /// <summary>Salt/sugar poured from a shaker (MixFlourLayer, MixCreamLayer).</summary>
    [Prefab("Prefab/PourSugar")]
    static GameObject PourSugar() => Particles("PourSugar");

    /// <summary>Colour drops poured from a bottle (MixFlourLayer, AddFlavorLayer).</summary>
    [Prefab("Prefab/CornDrop")]
    static GameObject CornDrop() => Particles("CornDrop");

    /// <summary>A bare sprite whose picture the caller loads (sprinkles, toppings).</summary>
    [Prefab("Prefab/Sprite")]
    static GameObject SpritePrefab()
    {
        var go = new GameObject("Sprite");
        go.AddComponent<SpriteRenderer>();
        return go;
    }

    static GameObject Particles(string name)
    {
        var go = new GameObject(name);
        go.AddComponent<Particle2DSystem>();
        return go;
    }

    // ---- pieces of the drink and dessert scenes (slushy, sundae, yogurt and their sub-scenes) ----

    /// <summary>
    /// The recipe card (RecipeLayer, full screen): active from load, so the loads UpdateRecipe starts
    /// run, but hidden until a step shows it. The frame shows the recipe's art, the mask the captured
    /// dessert; Next closes it, Photo saves the screen.
    /// </summary>
    static GameObject RecipeCard(GameObject canvas)
    {
        var card = Stretch(UI("Recipe", canvas));
        card.AddComponent<UIEffect>().autoShow = false;
        Hidden(card);
        var recipe = card.AddComponent<RecipeLayer>();
        recipe.m_foodFrame = UIImage("frame", card, 0, 0, 700, 600).gameObject;
        recipe.m_mask = UI("mask", card, 0, 40, 500, 400);
        recipe.m_food = UIImage("food", recipe.m_mask).gameObject;
        recipe.m_btnNext = UIImage("btnNext", card, 420, -290, 120, 120).gameObject;
        recipe.m_btnPhoto = UIImage("btnPhoto", card, 280, -290, 120, 120).gameObject;
        return card;
    }

    /// <summary>
    /// Binds a pushed sub-scene's steps to its own controller and GameUIManager, as the scene serializes
    /// them (while two scenes are loaded a lookup of /SceneController or /Canvas may find the other
    /// scene's), and makes them the controller's steps, in order.
    /// </summary>
    static void SubSceneSteps(BasePageManager controller, GameUIManager ui, params BaseLayer[] steps)
    {
        foreach (var step in steps)
        {
            step.m_sceneManager = controller;
            step.m_gameUI = ui;
        }
        controller.m_nextStepLayer = System.Array.ConvertAll(steps, s => s.gameObject);
    }

    /// <summary>The eat step's spoon (dragged; its Triggle hovers target, the food, if given) and the scoop on it.</summary>
    static GameObject EatSpoon(GameObject layer, GameObject target, out GameObject spoonIn)
    {
        var spoon = SpriteObj("spoon", layer, 1.26f, 1.38f).gameObject;
        spoon.AddComponent<BoxCollider2D>();
        SpriteTool(spoon, target, isMove: true);
        spoon.AddComponent<UIEffect>();
        spoon.AddComponent<SortLayerManager>();
        Obj("Triggle", spoon, -0.3f, -0.4f);
        spoonIn = SpriteObj("spoonIn", spoon, -0.3f, -0.4f).gameObject;
        return spoon;
    }

    /// <summary>The "tap to eat" hint of an eat or drink step, off until the step shows it.</summary>
    static GameObject TapEatHint(GameObject layer)
    {
        var hint = Off(SpriteObj("tapEat", layer, -2.5f, 0).gameObject);
        hint.AddComponent<UIEffect>();
        return hint;
    }

    /// <summary>
    /// A mixing tool at x,y (tag: its IngredientTag) stirring while dragged over mixCollider: its Agitator
    /// swaps its picture in the bowl, or, electric, turns its stick (AnimationHelp).
    /// </summary>
    static GameObject MixTool(string name, GameObject parent, float x, float y, int tag, GameObject mixCollider,
        Agitator.AgitatorType type)
    {
        var tool = DragSprite(name, parent, x, y, tag, mixCollider, true);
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

    /// <summary>
    /// The freezer at x,y (Freezer, shown by its UIEffect): the frost glass and bad ice the game fades
    /// in, and its door and switch, which fire on press (SpriteTouch).
    /// </summary>
    static GameObject FreezerObj(GameObject parent, float x, float y)
    {
        var go = SpriteObj("freezer", parent, x, y).gameObject;
        go.AddComponent<UIEffect>();
        var freezer = go.AddComponent<Freezer>();
        freezer.m_glass = Clear(SpriteObj("glass", go));
        freezer.m_glass2 = Clear(SpriteObj("glass2", go));
        freezer.m_badIce = Clear(SpriteObj("badIce", go));
        freezer.m_door = Touch(SpriteObj("door", go).gameObject, freezer.OnDoorMoveEnd);
        freezer.m_switch = Touch(SpriteObj("switch", go, 2.5f, -1.5f).gameObject, freezer.OnSwitchClick);
        return go;
    }

    /// <summary>The cream machines' page view at y px (Page1..Page10), in the yogurt and MakeCreamScene.</summary>
    static GameObject CreamPages(GameObject canvas, float y) => Pages("CreamScroll", canvas, 10, y);

    /// <summary>A cup (UICup) with its back and front art.</summary>
    static UICup CupArt(string name, GameObject parent)
    {
        var cup = Obj(name, parent).AddComponent<UICup>();
        // No picture yet: the cup loads its back art into it.
        cup.m_body = Obj("body", cup.gameObject);
        cup.m_body.AddComponent<SpriteRenderer>();
        cup.m_bodyFront = SpriteObj("front", cup.gameObject).gameObject;
        return cup;
    }

    /// <summary>The slushy's cup list cell asset (CupScrollView.m_itemPrefab).</summary>
    const string SlushyCupItemAsset = "Assets/SlushyCupItem";

    /// <summary>The yogurt's and the sundae's cup list cell asset (CupScrollView.m_itemPrefab).</summary>
    const string YogurtCupItemAsset = "Assets/YogurtCupItem";

    /// <summary>A cup list's cell, a prefab asset bound to CupScrollView.m_itemPrefab; a tap calls UICup.OnCupClick.</summary>
    [Prefab(SlushyCupItemAsset)]
    [Prefab(YogurtCupItemAsset)]
    static GameObject CupItem()
    {
        var item = UIImage("Cup", null, 0, 0, 140, 140).gameObject;
        item.AddComponent<BaseObject>();
        var cup = item.AddComponent<UICup>();
        item.AddComponent<Calls>().onPress.AddListener(cup.OnCupClick);
        return item;
    }
}

/// <summary>
/// What a scene's inspector wires to a press (a persistent call, kept by Instantiate): a UI click on
/// this object, or the press its SpriteTouch reports.
/// </summary>
public sealed class Calls : MonoBehaviour, IPointerClickHandler
{
    public UnityEvent onPress = new UnityEvent();

    void Awake()
    {
        var touch = GetComponent<SpriteTouch>();
        if (touch)
            touch.onDownCallback = _ => onPress.Invoke();
    }

    public void OnPointerClick(PointerEventData eventData) => onPress.Invoke();
}

/// <summary>
/// What a scene's inspector wires to the release of a SpriteTouch press (a persistent call, kept by
/// Instantiate); the press itself goes through Calls.
/// </summary>
public sealed class Releases : MonoBehaviour
{
    public UnityEvent onRelease = new UnityEvent();

    void Awake()
    {
        var touch = GetComponent<SpriteTouch>();
        if (touch)
            touch.onUpCallback = _ => onRelease.Invoke();
    }
}
