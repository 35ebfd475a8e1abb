// Stand-in for the Unity engine: AudioClip, AudioSource and AudioListener. Nothing is heard; each sound
// that starts or stops prints one line through Engine.output.
namespace UnityEngine
{
    public partial class AudioClip : Object
    {
        int m_Samples;
        int m_Frequency;

        /// <summary>
        /// The channels and stream arguments are ignored here, while Unity keeps the channel count
        /// on the clip.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.m_Samples = lengthSamples;
            clip.m_Frequency = frequency;
            return clip;
        }

        public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }
    }

    public partial class AudioListener : Behaviour
    {
        static AudioListener() { Engine.onReset += () => volume = 1f; }

        public static float volume { get; set; } = 1f;
    }

    public partial class AudioSource : Behaviour
    {
        bool m_Playing;
        float m_StartTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;

        // Playing until stopped, or until the clip's length has passed unless it loops.
        public bool isPlaying
        {
            get
            {
                if (!m_Playing || clip == null) return false;
                if (!loop && Time.unscaledTime - m_StartTime >= clip.length) m_Playing = false;
                return m_Playing;
            }
        }

        static string Name(AudioClip c) { return c != null ? c.name : "(none)"; }

        void Print(string what, AudioClip c, float scale)
        {
            bool heard = !mute && volume * scale > 0f && AudioListener.volume > 0f;
            Engine.output("[sound] " + what + " " + Name(c) + (heard ? "" : " (muted)"));
        }

        public void Play()
        {
            if (clip == null) return;
            m_Playing = true;
            m_StartTime = Time.unscaledTime;
            Print(loop ? "loop" : "play", clip, 1f);
        }

        public void Stop()
        {
            if (!m_Playing) return;
            m_Playing = false;
            Print("stop", clip, 1f);
        }

        public void Pause()
        {
            if (!m_Playing) return;
            m_Playing = false;
            Print("pause", clip, 1f);
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            Print("play", clip, volumeScale);
        }
    }
}
