// Stand-in for the Unity engine: the camera's sorting-layer order, shared with 2D raycasts (H3).
namespace UnityEngine
{
    public partial class Camera
    {
        internal static int SortingLayerRank(string layer) { return SortingRank(layer); }
    }
}
