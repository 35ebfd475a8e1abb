/*
 * Swaps the sprites of a cone and its syrup layers by building file names under m_pathPre. Each
 * texture is loaded from StreamingAssets in a coroutine, so it arrives after the call returns.
 */
using UnityEngine;
using DG.Tweening;

public class Cone : MonoBehaviour
{
    public GameObject[] m_syrups;
    public GameObject m_cone;
    public GameObject m_coneFront;

    public string m_pathPre;


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void UpdateCone(int index)
    {
        // Index is zero-based while file names start at 1: index 0 gives m_pathPre + "cone1_1.png"
        // for m_cone and "cone1_0.png" for m_coneFront.
        string path = m_pathPre + "cone" + (index + 1) + "_1" + ".png";
        string frontPath = m_pathPre + "cone" + (index + 1) + "_0" + ".png";
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, path, m_cone));

        if (m_coneFront != null)
        {
            StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, frontPath, m_coneFront));
        }
    }

    public void UpdateCone(string path)
    {
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, path, m_cone));
    }

    public void AddSyrup(int index, int flavorIndex, float duration = 0)
    {
        // index picks the syrup slot, and flavorIndex 2 loads m_pathPre + "3.png" into it.
        GameObject syrup = m_syrups[index];
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathPre + (flavorIndex + 1) + ".png", syrup));

        // Any positive duration triggers the fade, which runs for that many seconds.
        if (duration > 0)
        {
            syrup.GetComponent<SpriteRenderer>().DOFade(1, duration);
        }
    }
}
