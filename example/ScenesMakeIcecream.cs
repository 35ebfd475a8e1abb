using UnityEngine;

namespace GameHost;

// The new-flavour sub-scene (MakeIcecreamScene), pushed on top of IcecreamMakeScene by an empty ice
// box and unloaded by its last step. Its controller is a plain BasePageManager; its steps, in order:
// PackageMachine, MixCream, AddFlavor, PourCream, DecCream, FreezeIcecream. While two scenes are
// loaded a lookup of /SceneController or /Canvas may find the other scene's, so every layer here has
// m_sceneManager and m_gameUI set, as the scene serializes them. Its prefabs are built elsewhere:
// Prefab/PourMilk (ScenesMakeCream), Prefab/PourSugar and Prefab/CornDrop (ScenesShared), Prefab/Dec.
public static partial class Scenes
{
    [Scene("MakeIcecreamScene")]
    static void MakeIcecreamScene()
    {
        var canvas = Canvas(MainCamera());
        var ui = GameUI(canvas).GetComponent<GameUIManager>();
        var gameLayer = Obj("GameLayer");
        var controller = Obj("SceneController").AddComponent<BasePageManager>();
        controller.m_gameUI = ui.gameObject;
        controller.m_gameLayer = gameLayer;

        BaseLayer[] steps =
        [
            IcePackageMachineStep(gameLayer),
            IceMixCreamStep(gameLayer, canvas),
            IceAddFlavorStep(gameLayer, canvas),
            IcePourCreamStep(gameLayer),
            IceDecCreamStep(gameLayer),
            IceFreezeStep(gameLayer, canvas),
        ];
        SubSceneSteps(controller, ui, steps);
        steps[0].gameObject.SetActive(true);
    }

    /// <summary>
    /// Six machine parts (tags 0-5) at the bottom; parts 0-2 go in tag order onto the three outlines
    /// (hover targets under "machine", blinking one at a time), parts 3-5 leave at the end.
    /// </summary>
    static BaseLayer IcePackageMachineStep(GameObject gameLayer)
    {
        var layer = Step<PackageMachineLayer>(gameLayer, "PackageMachineLayer");
        var machine = Obj("machine", layer.gameObject);
        layer.m_utilsPos = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            layer.m_utilsPos[i] = BoxSprite("pos" + i, machine, -1.5f + 1.5f * i, 0.5f);
            layer.m_utilsPos[i].GetComponent<SpriteRenderer>().enabled = false;
        }
        layer.m_utils = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            var part = DragSprite(BoxSprite("part" + i, layer.gameObject, -3.75f + 1.5f * i, -2.5f), machine, tag: i, isMove: true);
            part.AddComponent<SortLayerManager>();
            part.AddComponent<UIEffect>();
            layer.m_utils[i] = part;
        }
        return layer;
    }

    /// <summary>
    /// The bowl; milk, sugar and two eggs, then butter and salt, dropped on it; the two mixer icons
    /// dropped on the mixing spot, the mixers they bring, the stirring progress bar. The layer
    /// carries the RewardManager that can lock the mixers.
    /// </summary>
    static BaseLayer IceMixCreamStep(GameObject gameLayer, GameObject canvas)
    {
        var layer = Step<MixCreamLayer>(gameLayer, "MixCreamLayer");
        var go = layer.gameObject;
        go.AddComponent<RewardManager>();
        layer.m_bowl = BoxSprite("bowl", go, 0, -1, 2, 1);
        layer.m_bowl.AddComponent<Container>();
        layer.bowlMat = new Material(Shader.Find("Sprites/Default"));

        GameObject Ingredient(string name, float x, float y, int tag)
        {
            var item = DragSprite(BoxSprite(name, go, x, y), layer.m_bowl, tag: tag);
            item.AddComponent<Container>();
            return item;
        }
        layer.m_milk = Ingredient("milk", -4, 1.5f, 0);
        Pourer(layer.m_milk, layer.m_bowl);
        layer.m_sugar = Ingredient("sugar", -2.5f, 2, 1);
        Pourer(layer.m_sugar, layer.m_bowl);
        layer.m_egg0 = Ingredient("egg0", 2.5f, 2, 2);
        layer.m_egg1 = Ingredient("egg1", 4, 1.5f, 2);
        foreach (var egg in new[] { layer.m_egg0, layer.m_egg1 })
        {
            var crack = egg.AddComponent<CrackEgg>();
            crack.target = layer.m_bowl;
            crack.crackAnimationPath = "Ingredient/egg";
        }
        layer.m_butter = Ingredient("butter", -4, -2, 3);
        Pourer(layer.m_butter, layer.m_bowl);
        layer.m_salt = Ingredient("salt", 4, -2, 4);
        Pourer(layer.m_salt, layer.m_bowl);
        layer.m_butter.AddComponent<UIEffect>();
        layer.m_salt.AddComponent<UIEffect>();

        layer.m_mixCollider = BoxSprite("mixCollider", go, 0, -1, 2, 1);
        layer.m_mixCollider.GetComponent<SpriteRenderer>().enabled = false;
        layer.m_mixCollider.AddComponent<UIEffect>();
        layer.m_mixToolNormalIcon = DragSprite(BoxSprite("normalIcon", go, -3, 0.5f), layer.m_mixCollider, 7);
        layer.m_mixToolElectricIcon = DragSprite(BoxSprite("electricIcon", go, 3, 0.5f), layer.m_mixCollider, 8);
        layer.m_mixToolNormal = MixTool("normalTool", go, 0, 0, 7, layer.m_mixCollider, Agitator.AgitatorType.eNormal);
        layer.m_mixToolElectric = MixTool("electricTool", go, 0, 0, 8, layer.m_mixCollider, Agitator.AgitatorType.eElectric);
        foreach (var mixer in new[] { layer.m_mixToolNormalIcon, layer.m_mixToolElectricIcon, layer.m_mixToolNormal, layer.m_mixToolElectric })
            mixer.AddComponent<UIEffect>();
        layer.m_progress = IceProgressBar(canvas, 0, 300);
        return layer;
    }

    /// <summary>
    /// The big batter bowl dragged over four small bowls (hover targets under "bowls"), the flavour
    /// bottle (poured by tilting or tapping, SpriteTouch; it pours over the middle and stays there
    /// for the next bowl), the spoon and the stirring progress bar.
    /// </summary>
    static BaseLayer IceAddFlavorStep(GameObject gameLayer, GameObject canvas)
    {
        var layer = Step<AddFlavorLayer>(gameLayer, "AddFlavorLayer");
        var go = layer.gameObject;
        var bowls = Obj("bowls", go);
        layer.m_bowls = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            var bowl = BoxSprite("bowl" + i, bowls, -3 + 2 * i, -2);
            bowl.AddComponent<Container>();
            bowl.AddComponent<UIEffect>();
            layer.m_bowls[i] = bowl;
        }
        // Off: the layer switches it on as it starts.
        layer.m_bigBowl = Off(DragSprite(BoxSprite("bigBowl", go, 0, 1.5f), bowls, isMove: true));
        layer.m_bigBowl.AddComponent<Container>();
        layer.m_bigBowl.AddComponent<UIEffect>();
        Pourer(layer.m_bigBowl, null, keep: true);

        layer.m_flavorBottle = Off(BoxSprite("bottle", go, 3.5f, 1.5f));
        layer.m_flavorBottle.AddComponent<UIEffect>();
        var touch = layer.m_flavorBottle.AddComponent<SpriteTouch>();
        touch.onUpCallback = _ => layer.OnFlavorBottleClick();
        touch.enabled = false;
        Pourer(layer.m_flavorBottle, Obj("pourPos", go, 0, 1.2f), keep: true);

        layer.m_spoon = Off(DragSprite(BoxSprite("spoon", go, -3.5f, 1), bowls, isMove: true));
        layer.m_spoon.AddComponent<UIEffect>();
        layer.m_spoon.AddComponent<SpriteTouch>();
        layer.m_progress = IceProgressBar(canvas, 0, 300);
        return layer;
    }

    /// <summary>Four small bowls (tags 0-3, one per flavour of m_flavorsIndex) poured into the box.</summary>
    static BaseLayer IcePourCreamStep(GameObject gameLayer)
    {
        var layer = Step<PourCreamLayer>(gameLayer, "PourCreamLayer");
        var go = layer.gameObject;
        layer.m_box = BoxSprite("box", go, 0, -1.5f, 3, 1);
        layer.m_box.AddComponent<Container>();
        layer.m_bowls = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            var bowl = DragSprite(BoxSprite("bowl" + i, go, -3 + 2 * i, 1.5f), layer.m_box, tag: i);
            bowl.AddComponent<Container>();
            bowl.AddComponent<SortLayerManager>();
            bowl.AddComponent<UIEffect>();
            Pourer(bowl, layer.m_box);
            layer.m_bowls[i] = bowl;
        }
        layer.m_boxMats = [];
        return layer;
    }

    /// <summary>The box and the two toppings poured on it: sprinkles (tag 0) and spice (tag 1).</summary>
    static BaseLayer IceDecCreamStep(GameObject gameLayer)
    {
        var layer = Step<DecCreamLayer>(gameLayer, "DecCreamLayer");
        var go = layer.gameObject;
        layer.m_box = BoxSprite("box", go, 0, -1.5f, 3, 1);
        layer.m_box.AddComponent<Container>();
        GameObject Topping(string name, float x, int tag)
        {
            var topping = DragSprite(BoxSprite(name, go, x, 1.5f), layer.m_box, tag: tag);
            topping.AddComponent<SortLayerManager>();
            topping.AddComponent<UIEffect>();
            Pourer(topping, layer.m_box);
            return topping;
        }
        layer.m_sprinkle = Topping("sprinkle", -3, 0);
        layer.m_spice = Topping("spice", 3, 1);
        return layer;
    }

    /// <summary>
    /// The freezer (door and switch tapped through SpriteTouch, frost glass, bad ice), the box in
    /// it, and the freezing progress bar.
    /// </summary>
    static BaseLayer IceFreezeStep(GameObject gameLayer, GameObject canvas)
    {
        var layer = Step<FreezeIcecreamLayer>(gameLayer, "FreezeIcecreamLayer");
        var go = layer.gameObject;
        layer.m_freezer = FreezerObj(go, 0, 0);

        layer.m_box = BoxSprite("box", go, 0, -1, 2, 1);
        layer.m_box.AddComponent<Container>();
        layer.m_box.AddComponent<UIEffect>();
        layer.m_progress = IceProgressBar(canvas, 0, 300);
        return layer;
    }
}
