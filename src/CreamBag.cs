using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Piping bag dragged over the cake. m_triggle is the nozzle: painting happens at its position.
/// </summary>
public class CreamBag : MonoBehaviour
{
    public GameObject m_triggle;

    /// <summary>
    /// Loads the bag picture from StreamingAssets; path is the full relative file path, ".png"
    /// included. The bag is a UI Image, or a sprite when it has no Image.
    /// </summary>
    public void UpdateFlavor(int index, string path)
    {
        Debug.Log("=====CreamBag UpdateFlavor===" + index + "===" + path);
        Image image = GetComponent<Image>();
        if (image)
        {
            StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, path, image));
        }
        else
        {
            StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, path, gameObject));
        }
    }
}
