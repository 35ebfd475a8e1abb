using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sound effects (one-shots that may wait for a delay), music tracked by path and by GUID,
/// and one background music channel with its own volume. Paths are Resources clip paths; an empty
/// path plays nothing.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private class SoundItem
    {
        public string path;
        public string guid;
        public AudioClip clip;
        public float volume;
        public bool loop;
        //seconds left before a queued effect starts
        public float delay;
        public AudioSource source;
    }

    private static AudioManager m_instance;

    /// <summary>
    /// When no instance exists, a new object is created; its Awake stores it as m_instance.
    /// </summary>
    public static AudioManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                GameObject singleton = new GameObject("[AudioManager]");
                return singleton.AddComponent<AudioManager>();
            }

            return m_instance;
        }
    }

    private Dictionary<string, AudioClip> m_clips = new Dictionary<string, AudioClip>();
    private List<SoundItem> m_effects = new List<SoundItem>();
    private List<SoundItem> m_musics = new List<SoundItem>();
    private List<AudioSource> m_freeSources = new List<AudioSource>();
    private AudioSource m_bgSource;
    private float m_bgMusicVolume = 1f;

    /// <summary>
    /// Volume of the background music channel only; effects and music keep their own volume.
    /// </summary>
    public float bgMusicVolume
    {
        get
        {
            return m_bgMusicVolume;
        }
        set
        {
            m_bgMusicVolume = value;
            if (m_bgSource != null)
            {
                m_bgSource.volume = value;
            }
        }
    }

    void Awake()
    {
        if (m_instance != null)
        {
            Destroy(gameObject);
            return;
        }

        m_instance = this;

        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        // Queued effects count down and start; finished sounds give their source back.
        for (int i = m_effects.Count - 1; i >= 0; i--)
        {
            SoundItem item = m_effects[i];
            if (item.source == null)
            {
                item.delay -= Time.deltaTime;
                if (item.delay <= 0)
                {
                    StartItem(item);
                }
            }
            else if (!item.source.isPlaying)
            {
                ReleaseItem(item);
                m_effects.RemoveAt(i);
            }
        }

        for (int i = m_musics.Count - 1; i >= 0; i--)
        {
            SoundItem item = m_musics[i];
            if (!item.source.isPlaying)
            {
                ReleaseItem(item);
                m_musics.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Plays a one-shot effect, after delay seconds when delay is above 0.
    /// </summary>
    public void PlaySoundEffect(string path, float delay = 0f, float volume = 1f)
    {
        AudioClip clip = LoadClip(path);
        if (clip == null)
        {
            return;
        }

        SoundItem item = new SoundItem();
        item.path = path;
        item.clip = clip;
        item.volume = volume;
        item.loop = false;
        item.delay = delay;
        m_effects.Add(item);

        if (delay <= 0)
        {
            StartItem(item);
        }
    }

    /// <summary>
    /// Plays music and returns its GUID. While the same path is still playing no second copy is
    /// started and the playing one's GUID is returned (callers pass restart false).
    /// </summary>
    public string PlayMusic(string path, float volume = 1f, bool loop = false, bool restart = false)
    {
        AudioClip clip = LoadClip(path);
        if (clip == null)
        {
            return string.Empty;
        }

        SoundItem playing = m_musics.Find(m => m.path == path && m.source.isPlaying);
        if (playing != null)
        {
            return playing.guid;
        }

        SoundItem item = new SoundItem();
        item.path = path;
        item.guid = Guid.NewGuid().ToString();
        item.clip = clip;
        item.volume = volume;
        item.loop = loop;
        m_musics.Add(item);
        StartItem(item);

        return item.guid;
    }

    public void PlayBgMusic(string path)
    {
        PlayBgMusic(LoadClip(path));
    }

    /// <summary>
    /// Loops the clip on the background channel; the same clip already playing goes on as it is.
    /// </summary>
    public void PlayBgMusic(AudioClip clip)
    {
        if (clip == null)
        {
            return;
        }

        if (m_bgSource == null)
        {
            m_bgSource = gameObject.AddComponent<AudioSource>();
        }

        if (m_bgSource.clip == clip && m_bgSource.isPlaying)
        {
            return;
        }

        m_bgSource.Stop();
        m_bgSource.clip = clip;
        m_bgSource.loop = true;
        m_bgSource.volume = m_bgMusicVolume;
        m_bgSource.Play();
    }

    public void StopMusicByPath(string path)
    {
        StopItems(m_musics, m => m.path == path);
    }

    public void StopMusicByGUID(string guid)
    {
        StopItems(m_musics, m => m.guid == guid);
    }

    /// <summary>
    /// Stops the effect whether it is playing or still waiting for its delay.
    /// </summary>
    public void StopSoundEffectByPath(string path)
    {
        StopItems(m_effects, m => m.path == path);
    }

    public void StopAllEffect()
    {
        StopItems(m_effects, m => true);
    }

    /// <summary>
    /// Stops every music; the background music too when stopBgMusic is set.
    /// </summary>
    public void StopAllMusic(bool stopBgMusic)
    {
        StopItems(m_musics, m => true);

        if (stopBgMusic && m_bgSource != null && m_bgSource.isPlaying)
        {
            m_bgSource.Stop();
        }
    }

    private AudioClip LoadClip(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }

        AudioClip clip;
        if (!m_clips.TryGetValue(path, out clip) || clip == null)
        {
            clip = Resources.Load<AudioClip>(path);
            if (clip == null)
            {
                Debug.LogWarning("=============no clip at " + path);
                return null;
            }
            m_clips[path] = clip;
        }
        return clip;
    }

    private void StartItem(SoundItem item)
    {
        AudioSource source;
        if (m_freeSources.Count > 0)
        {
            source = m_freeSources[m_freeSources.Count - 1];
            m_freeSources.RemoveAt(m_freeSources.Count - 1);
        }
        else
        {
            source = gameObject.AddComponent<AudioSource>();
        }

        item.source = source;
        source.clip = item.clip;
        source.loop = item.loop;
        source.volume = item.volume;
        source.Play();
    }

    private void StopItems(List<SoundItem> items, Predicate<SoundItem> match)
    {
        for (int i = items.Count - 1; i >= 0; i--)
        {
            SoundItem item = items[i];
            if (!match(item))
            {
                continue;
            }

            if (item.source != null && item.source.isPlaying)
            {
                item.source.Stop();
            }
            ReleaseItem(item);
            items.RemoveAt(i);
        }
    }

    private void ReleaseItem(SoundItem item)
    {
        if (item.source != null)
        {
            item.source.clip = null;
            m_freeSources.Add(item.source);
            item.source = null;
        }
    }
}
