// Stand-in for the Unity engine: Texture and Texture2D, CPU pixel buffers (row 0 is the bottom row).
using System;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

    public partial class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;
        // The pixels, m_Width * m_Height, bottom row first.
        internal Color32[] m_Pixels;

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

        internal void Allocate(int w, int h, Color32 fill)
        {
            m_Width = Math.Max(w, 0);
            m_Height = Math.Max(h, 0);
            m_Pixels = new Color32[m_Width * m_Height];
            if (fill.r != 0 || fill.g != 0 || fill.b != 0 || fill.a != 0)
                for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = fill;
        }

        internal Color32 Texel(int x, int y)
        {
            x = x < 0 ? 0 : (x >= m_Width ? m_Width - 1 : x);
            y = y < 0 ? 0 : (y >= m_Height ? m_Height - 1 : y);
            return m_Pixels[y * m_Width + x];
        }
    }

    public partial class Texture2D : Texture
    {
        TextureFormat m_Format;

        // A new texture is opaque white: the placeholder art.
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Format = textureFormat;
            Allocate(width, height, new Color32(255, 255, 255, 255));
        }

        public TextureFormat format { get { return m_Format; } }

        Color32 Store(Color32 c)
        {
            if (m_Format == TextureFormat.RGB24) c.a = 255;
            return c;
        }

        /// <summary>
        /// Coordinates outside the texture are always clamped to the edge here, whatever wrapMode
        /// holds, unlike Unity, where GetPixel clamps or repeats them by the wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) { return Texel(x, y); }

        public Color[] GetPixels()
        {
            Color[] result = new Color[m_Pixels.Length];
            for (int i = 0; i < result.Length; i++) result[i] = m_Pixels[i];
            return result;
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    result[j * blockWidth + i] = Texel(x + i, y + j);
            return result;
        }

        public Color32[] GetPixels32() { return (Color32[])m_Pixels.Clone(); }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            m_Pixels[y * m_Width + x] = Store(color);
        }

        public void SetPixels(Color[] colors)
        {
            // A shorter or longer array copies only the overlapping part, unlike Unity, which
            // throws when the array is smaller than width times height.
            for (int i = 0; i < m_Pixels.Length && i < colors.Length; i++) m_Pixels[i] = Store(colors[i]);
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }

        public void SetPixels32(Color32[] colors)
        {
            for (int i = 0; i < m_Pixels.Length && i < colors.Length; i++) m_Pixels[i] = Store(colors[i]);
        }

        // Pixels are kept on the CPU only, so there is nothing to upload.
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        /// <summary>
        /// Compress does nothing here and format stays as it was, unlike Unity, which compresses
        /// the pixels and changes the format.
        /// </summary>
        public void Compress(bool highQuality) { }


        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }

        // Copies from RenderTexture.active, or from the screen (every camera rendered now) when it is null.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            RenderTexture rt = RenderTexture.active;
            Color32[] src;
            int sw, sh;
            if (rt != null)
            {
                src = rt.m_Pixels; sw = rt.m_Width; sh = rt.m_Height;
            }
            else
            {
                sw = Screen.width; sh = Screen.height;
                src = Camera.RenderScreen(sw, sh);
            }
            int sx0 = (int)source.x, sy0 = (int)source.y, w = (int)source.width, h = (int)source.height;
            for (int j = 0; j < h; j++)
            {
                int sy = sy0 + j, dy = destY + j;
                if (sy < 0 || sy >= sh || dy < 0 || dy >= m_Height) continue;
                for (int i = 0; i < w; i++)
                {
                    int sx = sx0 + i, dx = destX + i;
                    if (sx < 0 || sx >= sw || dx < 0 || dx >= m_Width) continue;
                    m_Pixels[dy * m_Width + dx] = Store(src[sy * sw + sx]);
                }
            }
        }

        public byte[] EncodeToJPG() { return EncodeToJPG(75); }
        public byte[] EncodeToJPG(int quality) { return ImageCodec.EncodeJpg(m_Width, m_Height, m_Pixels, quality); }

        // Decodes a PNG; anything else leaves the 100x100 white placeholder and returns false.
        public bool LoadImage(byte[] data)
        {
            int w, h;
            Color32[] px = ImageCodec.DecodePng(data, out w, out h);
            if (px == null)
            {
                Allocate(100, 100, new Color32(255, 255, 255, 255));
                return false;
            }
            m_Width = w;
            m_Height = h;
            m_Pixels = px;
            return true;
        }

        public bool LoadImage(byte[] data, bool markNonReadable) { return LoadImage(data); }
    }
}
