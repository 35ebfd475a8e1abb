// Stand-in for the Unity engine: Material and Shader (nothing is shaded; a material only carries its shader and colour).
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            Shader s;
            if (!s_Shaders.TryGetValue(name, out s) || s == null)
            {
                s = new Shader();
                s.name = name;
                s_Shaders[name] = s;
            }
            return s;
        }
    }

    public partial class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; }

        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
    }
}
