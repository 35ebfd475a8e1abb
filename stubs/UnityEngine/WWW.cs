// Stand-in for the Unity engine: WWW for local files (file:// or plain paths). Done one frame after it is made.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public partial class WWW : CustomYieldInstruction, IDisposable
    {
        readonly string m_Url;
        readonly int m_Frame;
        byte[] m_Bytes;
        string m_Error;
        bool m_IsImage;

        public WWW(string url)
        {
            m_Url = url;
            m_Frame = Time.frameCount;
            string path = url;
            if (path.StartsWith("file://")) path = path.Substring(7);
            string ext = Path.GetExtension(path).ToLowerInvariant();
            m_IsImage = ext == ".png" || ext == ".jpg" || ext == ".jpeg";
            if (url.StartsWith("http://") || url.StartsWith("https://"))
            {
                m_Bytes = new byte[0];
                m_Error = "Cannot connect to destination host";
            }
            else if (File.Exists(path))
            {
                m_Bytes = File.ReadAllBytes(path);
            }
            else
            {
                // Art that is not on disk is a placeholder; anything else is missing.
                m_Bytes = new byte[0];
                if (!m_IsImage) m_Error = "Couldn't open file " + path;
            }
        }

        public bool isDone { get { return Time.frameCount > m_Frame; } }
        public override bool keepWaiting { get { return !isDone; } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error { get { return isDone ? m_Error : null; } }
        public byte[] bytes { get { return isDone ? m_Bytes : new byte[0]; } }
        public string text { get { return isDone ? Encoding.UTF8.GetString(m_Bytes) : ""; } }

        // A PNG on disk decodes to its pixels; other or missing images are the 100x100 white placeholder.
        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(100, 100);
                if (m_Bytes.Length > 0) t.LoadImage(m_Bytes);
                t.name = Path.GetFileNameWithoutExtension(m_Url);
                return t;
            }
        }

        public Texture2D textureNonReadable { get { return texture; } }

        public void Dispose() { }
    }
}
