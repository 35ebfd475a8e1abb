// Stand-in for the Unity engine: LayerMask and the project's layer names.
namespace UnityEngine
{
    public partial struct LayerMask
    {
        // Index = layer number; empty slots are unnamed layers.
        static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "ScreenShot" };

        int m_Mask;


        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m = new LayerMask(); m.m_Mask = intVal; return m; }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            // Only names in the fixed table above resolve, unlike Unity, which reads the project's
            // layer settings.
            return System.Array.IndexOf(s_Names, layerName);
        }


        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0) mask |= 1 << l;
            }
            return mask;
        }
    }
}
