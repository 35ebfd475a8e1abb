using UnityEngine;

namespace GameHost;

// The juice flavour maker (MakeJuiceSceneController), pushed on top of a make scene by its fill step
// (the slushy's SlushPage.FillCupLayer, the sundae's FillCupLayer) and unloaded by its last step:
// pour water into the mould, freeze it, put ice and fruit in a blender cup, pour it into the machine.
// The machine group (GameDatas.m_juiceMachineGroup: 0 sundae, 1 slushy) picks the art and the pages used.
public static partial class Scenes
{
    [Scene("MakeJuiceScene")]
    static void MakeJuiceScene()
    {
        var canvas = Canvas(MainCamera());
        var ui = GameUI(canvas);
        var gameLayer = Obj("GameLayer");
        var controller = Obj("SceneController").AddComponent<MakeJuiceSceneController>();
        controller.m_gameUI = ui;
        controller.m_gameLayer = gameLayer;

        // PourWaterLayer: the jug is dragged onto the mould four times; it pours and comes back.
        var pour = Obj("PourWaterLayer", gameLayer).AddComponent<PourWaterLayer>();
        pour.m_model = Mould("model", pour.gameObject, 1.5f, -1.5f);
        pour.m_model.AddComponent<UIEffect>();
        pour.m_water = SpriteObj("water", pour.gameObject, -3, -1).gameObject;
        pour.m_water.AddComponent<BoxCollider2D>();
        Pourer(SpriteTool(pour.m_water, pour.m_model), pour.m_model, keep: true);
        pour.m_water.AddComponent<UIEffect>();

        // FreezeWaterLayer: the freezer (door and switch are SpriteTouch sprites), the mould in it,
        // and the freezing bar (the ok mark at 70%, then the countdown to spoiling).
        var freeze = Step<FreezeWaterLayer>(gameLayer, "FreezeWaterLayer");
        freeze.m_freezer = FreezerObj(freeze.gameObject, 0, 0.3f);
        freeze.m_model = Mould("model", freeze.gameObject, 0, 0.3f);
        freeze.m_model.AddComponent<UIEffect>();
        freeze.m_model.transform.localScale = Vector3.one * 0.8f;
        var progress = ProgressBar("progress", canvas, 320, barX: -200, barW: 40);
        freeze.m_progress = progress.gameObject;
        progress.m_type = Progress.ProgressType.BadTime;
        progress.m_okPercent = 70;

        // AddBlenderLayer: a blender is picked on the canvas, then the ice mould and the fruit bowl
        // (tags IngredientTag.eIce, eFruit) are dragged into its cup.
        var blender = Step<AddBlenderLayer>(gameLayer, "AddBlenderLayer");
        var choose = Off(Stretch(UI("ChooseBlenderLayer", canvas)));
        GameObject[] blenders =
            [UIImage("blender0", choose, -200, 0, 200, 300).gameObject, UIImage("blender1", choose, 200, 0, 200, 300).gameObject];
        for (int i = 0; i < blenders.Length; i++)
            blenders[i].AddComponent<BaseObject>().tag = i;
        choose.AddComponent<ChooseBlenderLayer>().m_blenders = blenders;
        blender.m_chooseBlenderLayer = choose;
        blender.m_bowlFruit = Obj("bowlFruit", blender.gameObject);
        blender.m_bowlFruit.AddComponent<PolygonCollider2D>();
        blender.m_iceModel = Ingredient(Off(Mould("iceModel", blender.gameObject, -3, 1.5f)), 0);
        var bowl = SpriteObj("bowl", blender.gameObject, 3, 1.5f);
        bowl.sortingOrder = 1;
        bowl.gameObject.AddComponent<BoxCollider2D>();
        bowl.gameObject.AddComponent<Container>();
        blender.m_bowl = Ingredient(Off(bowl.gameObject), 1);

        // PourJuiceLayer: one machine per page (Page1..Page12), the new cup is dragged onto the chosen one.
        var pourJuice = Step<PourJuiceLayer>(gameLayer, "PourJuiceLayer");
        var pages = Off(UI("MachinePages", canvas, 0, 0, 1024, 768));
        var content = UI("content", pages);
        for (int i = 0; i < 12; i++)
            UI("Page" + (i + 1), content, 1024 * i, 0, 1024, 768);
        pages.AddComponent<PageView>().content = content.GetComponent<RectTransform>();
        pourJuice.m_scrollView = pages;
        pourJuice.m_cup = Obj("cup", pourJuice.gameObject, -3.5f, -2);
        pourJuice.m_cup.AddComponent<UIEffect>();

        SubSceneSteps(controller, ui.GetComponent<GameUIManager>(), pour, freeze, blender, pourJuice);
    }

    /// <summary>A mould or bowl whose layers Container stacks (its collider sizes the food mask).</summary>
    static GameObject Mould(string name, GameObject parent, float x, float y)
    {
        var go = SpriteObj(name, parent, x, y).gameObject;
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<Container>();
        return go;
    }

    /// <summary>A blender ingredient: dragged (its tag says which), poured into the cup, then it leaves.</summary>
    static GameObject Ingredient(GameObject go, int tag)
    {
        SpriteTool(go, null);
        go.AddComponent<PourIngredient>();
        go.AddComponent<BaseObject>().tag = tag;
        return go;
    }

    /// <summary>
    /// A juice machine: its own renderer is the locked look; the juice sits behind the mask, the tag
    /// slides up when it opens; held, the handle pours; the "new" button makes a locked flavour.
    /// Its collider is what the blender cup is poured into.
    /// </summary>
    [Prefab("Prefab/JuiceMachine")]
    static GameObject JuiceMachinePrefab() => Machine("JuiceMachine", null, 0, 0).gameObject;

    static JuiceMachine Machine(string name, GameObject parent, float x, float y)
    {
        var root = SpriteObj(name, parent, x, y).gameObject;
        root.AddComponent<BoxCollider2D>();
        root.AddComponent<SpriteMask>();
        var machine = root.AddComponent<JuiceMachine>();
        machine.m_juice = SpriteObj("juice", root, 0, -0.2f).gameObject;
        machine.m_Tag = SpriteObj("tag", root, 0, 0.8f).gameObject;
        machine.m_handleButton = Touch(SpriteObj("handle", root, 1.2f, 0.5f).gameObject, machine.OnHandleDown);
        machine.m_handleButton.transform.localScale = Vector3.one * 0.5f;
        machine.m_handleButton.AddComponent<Releases>().onRelease.AddListener(machine.OnHandleUp);
        machine.m_newButton = Touch(SpriteObj("new", root, 0, -1.2f).gameObject, machine.OnNewButtonClick);
        machine.m_newButton.transform.localScale = Vector3.one * 0.5f;
        machine.m_particle = Obj("particle", root, 0, -0.6f);
        machine.m_particle.AddComponent<Particle2DSystem>();
        return machine;
    }

    /// <summary>A blender cup: lid, juice, and the spout the juice runs from; dragged whole onto a machine.</summary>
    [Prefab("Prefab/BlenderCup0")]
    static GameObject BlenderCup0() => BlenderCup("BlenderCup0");

    [Prefab("Prefab/BlenderCup1")]
    static GameObject BlenderCup1() => BlenderCup("BlenderCup1");

    static GameObject BlenderCup(string name)
    {
        var root = SpriteObj(name, null).gameObject;
        root.AddComponent<BoxCollider2D>();
        SpriteTool(root, null);
        var cup = root.AddComponent<BlenderCup>();
        cup.m_lid = SpriteObj("lid", root, 0, 0.6f).gameObject;
        cup.m_juice = Obj("juice", root);
        cup.m_juice.AddComponent<SpriteRenderer>();
        cup.m_triggle = Obj("triggle", root, -0.5f, 0.5f);
        return root;
    }

    /// <summary>An ice cube out of the mould (its collider comes with its art).</summary>
    [Prefab("Prefab/ice")]
    static GameObject Ice() => SpriteObj("ice", null).gameObject;

    // The slushy's fruit pieces (machine group 1): flavour 2 alternates two kinds, flavour 3 has one.
    [Prefab("Prefab/2fruit2_0")]
    static GameObject Fruit2a() => SpriteObj("2fruit2_0", null).gameObject;

    [Prefab("Prefab/2fruit2_1")]
    static GameObject Fruit2b() => SpriteObj("2fruit2_1", null).gameObject;

    [Prefab("Prefab/2fruit3_0")]
    static GameObject Fruit3() => SpriteObj("2fruit3_0", null).gameObject;

    [Prefab("Prefab/Water")]
    static GameObject Water() => Particles("Water");

    [Prefab("Prefab/WaterDrop")]
    static GameObject WaterDrop() => Particles("WaterDrop");

    /// <summary>The juice stream of a machine or a blender cup.</summary>
    [Prefab("Prefab/PourJuice")]
    static GameObject PourJuice() => Particles("PourJuice");
}
