// Stand-in for the Unity engine: Random, backed by System.Random.
namespace UnityEngine
{
    public partial class Random
    {
        static System.Random s_Rng = new System.Random();

        // Max is exclusive for ints (min when max <= min), inclusive for floats.
        public static int Range(int min, int max) { return max <= min ? min : s_Rng.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)s_Rng.NextDouble() * (max - min); }

    }
}
