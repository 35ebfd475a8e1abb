// Stand-in for the legacy sprite-mask component (the pre-2017 asset, not UnityEngine.SpriteMask):
// a component that clips the sprites drawn with its materials to a rectangle centred on its origin
// (maskSize, local units) or to a texture's alpha (isTextureMask). Nothing is drawn here, so it
// only holds what the game sets; with no materials it does nothing.
using UnityEngine;

public class SpriteMask : MonoBehaviour
{
    public Rect maskSize = new Rect(-0.5f, -0.5f, 1f, 1f);
    public Material[] maskMaterials = new Material[0];
    public bool isTextureMask;
}
