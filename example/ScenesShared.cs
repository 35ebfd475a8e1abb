using UnityEngine;

namespace GameHost;

// Prefabs instantiated from more than one scene.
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
}
