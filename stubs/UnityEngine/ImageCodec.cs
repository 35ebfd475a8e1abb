// Stand-in for the Unity engine: the image file formats behind Texture2D (PNG read, baseline JPEG write).
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    internal static class ImageCodec
    {
        // ---- PNG ----

        static int ReadBE(byte[] d, int o) { return (d[o] << 24) | (d[o + 1] << 16) | (d[o + 2] << 8) | d[o + 3]; }

        // 8-bit, non-interlaced PNGs of any colour type; null for anything else.
        public static Color32[] DecodePng(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 33 || d[0] != 137 || d[1] != 80 || d[2] != 78 || d[3] != 71) return null;
            int colorType = 0, depth = 0, interlace = 0;
            byte[] palette = null, trns = null;
            MemoryStream idat = new MemoryStream();
            int p = 8;
            while (p + 8 <= d.Length)
            {
                int len = ReadBE(d, p);
                string type = Encoding.ASCII.GetString(d, p + 4, 4);
                int data = p + 8;
                if (len < 0 || data + len > d.Length) return null;
                if (type == "IHDR")
                {
                    w = ReadBE(d, data); h = ReadBE(d, data + 4);
                    depth = d[data + 8]; colorType = d[data + 9]; interlace = d[data + 12];
                }
                else if (type == "PLTE") { palette = new byte[len]; Array.Copy(d, data, palette, 0, len); }
                else if (type == "tRNS") { trns = new byte[len]; Array.Copy(d, data, trns, 0, len); }
                else if (type == "IDAT") idat.Write(d, data, len);
                else if (type == "IEND") break;
                p = data + len + 4;
            }
            // Only 8-bit, non-interlaced images get past this check; Unity's own PNG loading also
            // reads other bit depths and interlaced files, which here make the decode return null.
            if (depth != 8 || interlace != 0 || w <= 0 || h <= 0) return null;
            int channels;
            switch (colorType)
            {
                case 0: channels = 1; break;
                case 2: channels = 3; break;
                case 3: channels = 1; if (palette == null) return null; break;
                case 4: channels = 2; break;
                case 6: channels = 4; break;
                default: return null;
            }
            int stride = w * channels;
            byte[] img = new byte[stride * h];
            try
            {
                idat.Position = 0;
                using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress))
                {
                    byte[] prev = new byte[stride], cur = new byte[stride];
                    for (int y = 0; y < h; y++)
                    {
                        int f = z.ReadByte();
                        z.ReadExactly(cur, 0, stride);
                        for (int i = 0; i < stride; i++)
                        {
                            int a = i >= channels ? cur[i - channels] : 0, b = prev[i], c = i >= channels ? prev[i - channels] : 0;
                            int v = cur[i];
                            switch (f)
                            {
                                case 1: v += a; break;
                                case 2: v += b; break;
                                case 3: v += (a + b) >> 1; break;
                                case 4:
                                    int pp = a + b - c, pa = Math.Abs(pp - a), pb = Math.Abs(pp - b), pc = Math.Abs(pp - c);
                                    v += pa <= pb && pa <= pc ? a : (pb <= pc ? b : c);
                                    break;
                            }
                            cur[i] = (byte)v;
                        }
                        Array.Copy(cur, 0, img, y * stride, stride);
                        byte[] t = prev; prev = cur; cur = t;
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
            Color32[] px = new Color32[w * h];
            for (int y = 0; y < h; y++)
            {
                int dst = (h - 1 - y) * w;
                for (int x = 0; x < w; x++)
                {
                    int o = y * stride + x * channels;
                    Color32 c;
                    switch (colorType)
                    {
                        case 0: c = new Color32(img[o], img[o], img[o], 255); break;
                        case 2: c = new Color32(img[o], img[o + 1], img[o + 2], 255); break;
                        case 3:
                            int idx = img[o];
                            c = new Color32(palette[idx * 3], palette[idx * 3 + 1], palette[idx * 3 + 2], trns != null && idx < trns.Length ? trns[idx] : (byte)255);
                            break;
                        case 4: c = new Color32(img[o], img[o], img[o], img[o + 1]); break;
                        default: c = new Color32(img[o], img[o + 1], img[o + 2], img[o + 3]); break;
                    }
                    px[dst + x] = c;
                }
            }
            return px;
        }

        // ---- JPEG (baseline, YCbCr 4:4:4, one fixed-length Huffman table pair) ----

        static readonly byte[] s_LumaQ = {
            16, 11, 10, 16, 24, 40, 51, 61, 12, 12, 14, 19, 26, 58, 60, 55,
            14, 13, 16, 24, 40, 57, 69, 56, 14, 17, 22, 29, 51, 87, 80, 62,
            18, 22, 37, 56, 68, 109, 103, 77, 24, 35, 55, 64, 81, 104, 113, 92,
            49, 64, 78, 87, 103, 121, 120, 101, 72, 92, 95, 98, 112, 100, 103, 99 };
        static readonly byte[] s_ChromaQ = {
            17, 18, 24, 47, 99, 99, 99, 99, 18, 21, 26, 66, 99, 99, 99, 99,
            24, 26, 56, 99, 99, 99, 99, 99, 47, 66, 99, 99, 99, 99, 99, 99,
            99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99,
            99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99 };

        sealed class BitWriter
        {
            public MemoryStream s = new MemoryStream();
            int m_Acc, m_Count;
            public void Put(int bits, int n)
            {
                for (int i = n - 1; i >= 0; i--)
                {
                    m_Acc = (m_Acc << 1) | ((bits >> i) & 1);
                    if (++m_Count == 8)
                    {
                        s.WriteByte((byte)m_Acc);
                        if (m_Acc == 0xFF) s.WriteByte(0);
                        m_Acc = 0; m_Count = 0;
                    }
                }
            }
            public void Flush() { while (m_Count != 0) Put(1, 1); }
        }

        static int Category(int v)
        {
            v = Math.Abs(v);
            int n = 0;
            while (v > 0) { n++; v >>= 1; }
            return n;
        }

        static void PutValue(BitWriter bw, int v, int size)
        {
            if (size > 0) bw.Put(v >= 0 ? v : v + (1 << size) - 1, size);
        }

        /// <summary>
        /// The output is a valid baseline JPEG, but with fixed-length codes in place of the usual
        /// Huffman tables it is larger than Unity's encoder would produce, and its bytes differ
        /// from Unity's for the same pixels and quality.
        /// </summary>
        public static byte[] EncodeJpg(int w, int h, Color32[] px, int quality)
        {
            quality = Math.Max(1, Math.Min(100, quality));
            int scale = quality < 50 ? 5000 / quality : 200 - quality * 2;
            int[][] q = new int[2][];
            for (int t = 0; t < 2; t++)
            {
                byte[] baseQ = t == 0 ? s_LumaQ : s_ChromaQ;
                q[t] = new int[64];
                for (int i = 0; i < 64; i++) q[t][i] = Math.Max(1, Math.Min(255, (baseQ[i] * scale + 50) / 100));
            }
            // Zigzag order: zz[k] = natural index of the k-th coefficient.
            int[] zz = new int[64];
            int k = 0;
            for (int s = 0; s < 15; s++)
                for (int i = 0; i <= s; i++)
                {
                    int r = s % 2 == 0 ? s - i : i, c = s - r;
                    if (r < 8 && c < 8) zz[k++] = r * 8 + c;
                }

            MemoryStream ms = new MemoryStream();
            Action<int> u16 = v => { ms.WriteByte((byte)(v >> 8)); ms.WriteByte((byte)v); };
            ms.WriteByte(0xFF); ms.WriteByte(0xD8);
            ms.Write(new byte[] { 0xFF, 0xE0, 0, 16, (byte)'J', (byte)'F', (byte)'I', (byte)'F', 0, 1, 1, 0, 0, 1, 0, 1, 0, 0 }, 0, 18);
            for (int t = 0; t < 2; t++)
            {
                ms.WriteByte(0xFF); ms.WriteByte(0xDB); u16(67); ms.WriteByte((byte)t);
                for (int i = 0; i < 64; i++) ms.WriteByte((byte)q[t][zz[i]]);
            }
            ms.WriteByte(0xFF); ms.WriteByte(0xC0); u16(17); ms.WriteByte(8); u16(h); u16(w); ms.WriteByte(3);
            for (int c = 0; c < 3; c++) { ms.WriteByte((byte)(c + 1)); ms.WriteByte(0x11); ms.WriteByte((byte)(c == 0 ? 0 : 1)); }
            // DC: symbols 0..11, all 4-bit codes. AC: EOB, ZRL and run/size 0..15 x 1..10, all 8-bit codes.
            byte[] acSyms = new byte[162];
            acSyms[0] = 0x00; acSyms[1] = 0xF0;
            for (int run = 0, n = 2; run < 16; run++)
                for (int size = 1; size <= 10; size++) acSyms[n++] = (byte)((run << 4) | size);
            int[] acCode = new int[256];
            for (int i = 0; i < 162; i++) acCode[acSyms[i]] = i;
            ms.WriteByte(0xFF); ms.WriteByte(0xC4); u16(2 + 17 + 12 + 17 + 162);
            ms.WriteByte(0x00);
            for (int i = 1; i <= 16; i++) ms.WriteByte((byte)(i == 4 ? 12 : 0));
            for (int i = 0; i < 12; i++) ms.WriteByte((byte)i);
            ms.WriteByte(0x10);
            for (int i = 1; i <= 16; i++) ms.WriteByte((byte)(i == 8 ? 162 : 0));
            ms.Write(acSyms, 0, 162);
            ms.WriteByte(0xFF); ms.WriteByte(0xDA); u16(12); ms.WriteByte(3);
            for (int c = 0; c < 3; c++) { ms.WriteByte((byte)(c + 1)); ms.WriteByte(0x00); }
            ms.WriteByte(0); ms.WriteByte(63); ms.WriteByte(0);

            double[,] cos = new double[8, 8];
            for (int x = 0; x < 8; x++)
                for (int u = 0; u < 8; u++)
                    cos[x, u] = Math.Cos((2 * x + 1) * u * Math.PI / 16) * (u == 0 ? Math.Sqrt(0.5) : 1.0) / 2.0;

            BitWriter bw = new BitWriter();
            int[] prevDc = new int[3];
            double[] blk = new double[64], tmp = new double[64];
            int[] coef = new int[64];
            for (int by = 0; by < h; by += 8)
                for (int bx = 0; bx < w; bx += 8)
                    for (int comp = 0; comp < 3; comp++)
                    {
                        for (int y = 0; y < 8; y++)
                            for (int x = 0; x < 8; x++)
                            {
                                int sx = Math.Min(bx + x, w - 1), sy = Math.Min(by + y, h - 1);
                                Color32 c = px[(h - 1 - sy) * w + sx];
                                double v = comp == 0 ? 0.299 * c.r + 0.587 * c.g + 0.114 * c.b
                                    : comp == 1 ? -0.168736 * c.r - 0.331264 * c.g + 0.5 * c.b + 128
                                    : 0.5 * c.r - 0.418688 * c.g - 0.081312 * c.b + 128;
                                blk[y * 8 + x] = v - 128;
                            }
                        for (int y = 0; y < 8; y++)
                            for (int u = 0; u < 8; u++)
                            {
                                double s = 0;
                                for (int x = 0; x < 8; x++) s += blk[y * 8 + x] * cos[x, u];
                                tmp[y * 8 + u] = s;
                            }
                        int[] qt = q[comp == 0 ? 0 : 1];
                        for (int v = 0; v < 8; v++)
                            for (int u = 0; u < 8; u++)
                            {
                                double s = 0;
                                for (int y = 0; y < 8; y++) s += tmp[y * 8 + u] * cos[y, v];
                                coef[v * 8 + u] = (int)Math.Round(s / qt[v * 8 + u]);
                            }
                        int dc = coef[0], diff = dc - prevDc[comp];
                        prevDc[comp] = dc;
                        int cat = Category(diff);
                        bw.Put(cat, 4);
                        PutValue(bw, diff, cat);
                        int zeros = 0;
                        for (int i = 1; i < 64; i++)
                        {
                            int a = coef[zz[i]];
                            if (a == 0) { zeros++; continue; }
                            while (zeros > 15) { bw.Put(acCode[0xF0], 8); zeros -= 16; }
                            int size = Category(a);
                            bw.Put(acCode[(zeros << 4) | size], 8);
                            PutValue(bw, a, size);
                            zeros = 0;
                        }
                        if (zeros > 0) bw.Put(acCode[0x00], 8);
                    }
            bw.Flush();
            bw.s.WriteTo(ms);
            ms.WriteByte(0xFF); ms.WriteByte(0xD9);
            return ms.ToArray();
        }
    }
}
