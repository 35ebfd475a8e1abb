// Stand-in for the Unity engine: ParticleSystem (no particles are simulated; only whether it plays).
namespace UnityEngine
{
    public partial class ParticleSystem : Component
    {
        bool m_Playing;

        public bool isPlaying { get { return m_Playing; } }
        public void Play() { m_Playing = true; }
        public void Stop() { m_Playing = false; }
    }
}
