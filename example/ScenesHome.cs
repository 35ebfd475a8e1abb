using UnityEngine;

namespace GameHost;

// The Home menu (HomeSceneController, GameUIManager).
public static partial class Scenes
{
    [Scene("HomeScene")]
    static void HomeScene()
    {
        var cam = MainCamera();
        var canvas = Canvas(cam);
        // The logo shows itself when enabled (UIEffect.autoShow); its show end opens the envelope.
        var logo = UIImage("logo", canvas, 0, 220, 500, 200).gameObject;
        logo.AddComponent<UIEffect>();

        // The four Home buttons start hidden; GameUIManager.ShowUILayer(HomeUI) shows them.
        var ui = GameUI(canvas, ("Btn_Start", 0, -230, 200, 200), ("Btn_Shop", -420, 290, 120, 120),
            ("Btn_Rateus", 420, 290, 120, 120), ("Btn_Policy", -420, -290, 120, 120));

        var gameLayer = Obj("GameLayer");
        var light = SpriteObj("light", gameLayer, 0, -0.5f).gameObject;
        Off(light);
        var envelope = SpriteObj("envelope", gameLayer, 0, -0.5f).gameObject;
        var anim = envelope.AddComponent<AnimationHelp>();
        anim.m_resourceType = AnimationHelp.ResourceType.Resources;
        anim.m_animationPath = ["Textures/home/envelope1", "Textures/home/envelope2", "Textures/home/envelope3"];

        var home = Obj("SceneController").AddComponent<HomeSceneController>();
        home.m_logo = logo;
        home.m_envelope = envelope;
        home.m_light = light;
        home.m_nextStepLayer = [];
        home.m_gameUI = ui;
        home.m_gameLayer = gameLayer;
    }
}
