// Stand-in for the Unity engine: RenderTexture (a CPU pixel buffer), Graphics and GL as the game calls them.
namespace UnityEngine
{
    public partial class RenderTexture : Texture
    {
        bool m_Created;

        static RenderTexture() { Engine.onReset += () => active = null; }

        public RenderTexture(int width, int height, int depth)
        {
            Allocate(width, height, new Color32(0, 0, 0, 0));
        }

        public static RenderTexture active { get; set; }

        public bool Create() { m_Created = true; return true; }
        public void Release() { m_Created = false; }
    }

    public partial class Graphics
    {
        public static void SetRenderTarget(RenderTexture rt) { RenderTexture.active = rt; }
    }

    public partial class GL
    {
        // Clears the active render texture; the screen is only produced when read, so there it does nothing.
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
            RenderTexture rt = RenderTexture.active;
            if (!clearColor || rt == null) return;
            Color32 c = backgroundColor;
            for (int i = 0; i < rt.m_Pixels.Length; i++) rt.m_Pixels[i] = c;
        }
    }
}
