using UnityEngine;

/// <summary>
/// The dessert chooser: each choice loads its make scene and picks the recipe card that names it.
/// </summary>
public class ChooseSceneController : BasePageManager {
    public GameObject[] m_choices;
    public string[] m_scenes;
    /// <summary>Index into RecipeLayer.m_contentName for each choice.</summary>
    public int[] m_packageIndex;

    protected override void Start() {
        base.Start();
        for (int i = 0; i < m_choices.Length; i++) {
            int index = i;
            EventTriggerListener.Get(m_choices[i]).OnClick += (go, eventData) => {
                GameDatas.Instance.m_packageIndex = m_packageIndex[index];
                MySceneManager.Instance.ReplaceScene(m_scenes[index]);
            };
        }
    }
}
