using UnityEngine;

namespace GameHost;

// The story intro (StorySceneController, layers Story1 and Story2), reached from Home's Btn_Start.
public static partial class Scenes
{
    [Scene("StoryScene")]
    static void StoryScene()
    {
        var canvas = Canvas(MainCamera());
        // Btn_Next is hidden until a story layer has played its part; BasePageManager shows Btn_Home
        // and MoreGame (m_showHomeBtn).
        var ui = GameUI(canvas, ("Btn_Next", 420, -290, 120, 120), ("Btn_Home", -420, 290, 120, 120),
            ("MoreGame", 420, 290, 120, 120));
        var gameLayer = Obj("GameLayer");

        // Story1: the mail shows itself (UIEffect), its cover opens, the closed mail swaps for the
        // open one and the card flies out.
        var story1 = Obj("Story1", gameLayer).AddComponent<Story1>();
        story1.m_mail = SpriteObj("mail", story1.gameObject).gameObject;
        story1.m_mail.AddComponent<UIEffect>();
        story1.m_cover = SpriteObj("cover", story1.m_mail, 0, 0.5f).gameObject;
        story1.m_close = SpriteObj("close", story1.m_mail).gameObject;
        story1.m_open = Off(SpriteObj("open", story1.m_mail).gameObject);
        story1.m_card = SpriteObj("card", story1.gameObject).gameObject;

        // Story2 (off until Story1 is done): the background flies in, then the items pop in.
        var story2 = Off(Obj("Story2", gameLayer)).AddComponent<Story2>();
        story2.m_bg = SpriteObj("bg", story2.gameObject).gameObject;
        story2.m_items = [StoryItem(story2.gameObject, "item0", -2), StoryItem(story2.gameObject, "item1", 2)];

        var story = Obj("SceneController").AddComponent<StorySceneController>();
        story.m_nextStepLayer = [story1.gameObject, story2.gameObject];
        story.m_nextScene = "ChooseScene";
        story.m_gameUI = ui;
        story.m_gameLayer = gameLayer;
    }

    /// <summary>A Story2 item: transparent and scaled to zero until it pops in.</summary>
    static GameObject StoryItem(GameObject parent, string name, float x)
    {
        var sr = SpriteObj(name, parent, x, -1);
        sr.color = new Color(1, 1, 1, 0);
        sr.transform.localScale = Vector3.zero;
        return sr.gameObject;
    }

    /// <summary>The sparkle Story2 plays on each item as it lands.</summary>
    [Prefab("Prefab/Dec")]
    static GameObject Dec() => Particles("Dec");
}
