using UnityEngine;

namespace GameHost;

// The dessert chooser (ChooseSceneController): the story leads here, and every dessert ends here.
public static partial class Scenes
{
    [Scene("ChooseScene")]
    static void ChooseScene()
    {
        var canvas = Canvas(MainCamera());
        // One choice per dessert: its make scene and the recipe card (RecipeLayer.m_contentName
        // {recipe_cupcake, recipe_icecream, recipe_cottoncandy, recipe_milkshake}) that names it.
        // The slushy's machines use the milkshake art, the sundae is topped with cotton candy; no
        // card names the yogurt (its way never shows the card), so it keeps the ice-cream one.
        (string name, string scene, int card)[] desserts =
        [
            ("Icecream", MySceneManager.IcecreamMakeScene, 1),
            ("Slushy", MySceneManager.SlushyMakeScene, 3),
            ("Sundae", MySceneManager.SundaeMakeScene, 2),
            ("Yogurt", MySceneManager.YogurtMakeScene, 1),
            ("Cupcake", MySceneManager.CupcakeMakeScene, 0),
        ];
        var choices = new GameObject[desserts.Length];
        for (int i = 0; i < desserts.Length; i++)
            choices[i] = UIImage(desserts[i].name, canvas, -400 + 200 * i, 0, 160, 160).gameObject;

        // Btn_Home and MoreGame start hidden; BasePageManager shows them (m_showHomeBtn).
        var ui = GameUI(canvas, ("Btn_Home", -420, 290, 120, 120), ("MoreGame", 420, 290, 120, 120));

        var choose = Obj("SceneController").AddComponent<ChooseSceneController>();
        choose.m_choices = choices;
        choose.m_scenes = System.Array.ConvertAll(desserts, d => d.scene);
        choose.m_packageIndex = System.Array.ConvertAll(desserts, d => d.card);
        choose.m_nextStepLayer = [];
        choose.m_gameUI = ui;
    }
}
