using UnityEngine;
using UnityEngine.UI;

namespace GameHost;

// The start: boot scene -> LaunchPage (additive) -> Loading overlay -> LoadingPage -> HomeScene.
public static partial class Scenes
{
    /// <summary>The first build scene: only EmptySceneManager, which loads LaunchPage on top of it.</summary>
    [Scene(Boot)]
    static void BootScene()
    {
        Obj("EmptySceneManager").AddComponent<EmptySceneManager>();
    }

    /// <summary>
    /// The launch page: its camera (the Loading overlay's Awake reads Camera.main) and LaunchPageManager.
    /// The launch page also holds the game's data singletons, which keep themselves across scenes:
    /// GameDatas (its Update holds the Delete-key wipe) and LoadDataManager (builds the decoration catalogue).
    /// </summary>
    [Scene("LaunchPage")]
    static void LaunchPage()
    {
        MainCamera();
        Obj("LaunchPageManager").AddComponent<LaunchPageManager>();
        Obj("GameDatas").AddComponent<GameDatas>();
        Obj("LoadDataManager").AddComponent<LoadDataManager>();
    }

    /// <summary>The page between the launch and the target scene: only a camera (the overlay rebinds its canvas to it).</summary>
    [Scene("LoadingPage")]
    static void LoadingPage()
    {
        MainCamera();
    }

    /// <summary>
    /// The loading overlay (class Loading): its canvas, the black block that fades over everything,
    /// the content behind it (background image and the studio animation, switched on by Loading).
    /// </summary>
    [Prefab("Prefab/Loading2")]
    static GameObject Loading2()
    {
        var root = UI("Loading2", null);
        var canvas = root.AddComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.sortingOrder = 100;

        var content = Stretch(UI("content", root));
        var bg = UIImage("bg", content);
        Stretch(bg.gameObject);
        bg.color = new Color(1, 1, 1, 0);
        var studioAnim = Off(Obj("studioAnim", content));
        studioAnim.AddComponent<Bone2D.Armature>();

        var block = UIImage("block", root);
        Stretch(block.gameObject);
        block.color = new Color(0, 0, 0, 0);

        var loading = root.AddComponent<Loading>();
        loading.canvas = canvas;
        loading.block = block;
        loading.content = content;
        loading.bgImage = bg;
        loading.studioAnim = studioAnim;
        loading.delay = 0.5f;
        loading.isLaunchLoading = true;
        return root;
    }
}
