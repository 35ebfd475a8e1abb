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

    static GameObject Particles(string name)
    {
        var go = new GameObject(name);
        go.AddComponent<Particle2DSystem>();
        return go;
    }
}
