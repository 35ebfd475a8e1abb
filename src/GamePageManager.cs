/*
 * Base class for each mini-game scene manager. It removes the loading screen once preloading ends
 * and then calls OnLoadingRemoved for subclasses, pauses game time while a playAds ad is showing,
 * and plays click-style sounds. Start subscribes the ad handlers and OnDestroy removes them, so
 * the two must stay paired. The sound methods share m_randCount and m_soundIndex, which decide
 * when a random sound plays and keep the same clip from repeating twice in a row.
 */
using UnityEngine;

/// <summary>
/// 每个小游戏场景的管理器，负责一些通用的操作
/// </summary>
public abstract class GamePageManager : BasePageManager
{
    /// <summary>
    /// 通用声音
    /// </summary>
    protected string[] sounds = new string[] {
        "common 1",
        "common 2",
        "common 3",
        "common 4",
        "common 5",
        "common 6",
        "common 7",
        "common 8",
        "common 9",
    };

    

    

    /// <summary>
    /// 暂时播放声音的
    /// </summary>
    private AudioSource m_soundAudio;

    //当前随机播放到的声音索引
    private int m_soundIndex = -1;

    /// <summary>
    /// 随机播放声音次数，默认设为3次（可在子类设置）
    /// </summary>
    protected int randCount = 3;
    /// <summary>
    /// 给声音次数计数用
    /// </summary>
    private int m_randCount = 3;

    [Header("Particles")]
    public ParticleSystem levelfinishParticle;
    public ParticleSystem togetherParticle;
    public ParticleSystem quanpingParticle;
    public ParticleSystem quanpingsmallParticle;

    [HideInInspector]
    public bool STEP_1 = false;
    [HideInInspector]
    public bool STEP_2 = false;
    [HideInInspector]
    public bool STEP_3 = false;
    [HideInInspector]
    public bool STEP_4 = false;
    [HideInInspector]
    public bool STEP_5 = false;

    //单例
    public static GamePageManager gamePageInstance = null;

    protected GamePageManager()
    {
        
    }

    protected override void Start()
    {
        base.Start();

        PluginManager.Instance.OnAdsShowHandler += OnAdsShowHandler;
        PluginManager.Instance.OnAdsRemoveHandler += OnAdsRemoveHandler;
        gamePageInstance = this;
    }

    void OnAdsShowHandler(AdType at) {
        if (at == AdType.playAds) {
            // A timeScale of 0 freezes time-scaled updates while the ad plays, and the remove
            // handler restores it to 1; other ad types leave time alone.
            Time.timeScale = 0;
        }
    }

    void OnAdsRemoveHandler(AdType at) {
        if (at == AdType.playAds) {
            Time.timeScale = 1;
        }
    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
        RemoveLoading();
    }

    protected override void displayPreLoadTextures()
    {
        
        base.displayPreLoadTextures();
    }

    protected void RemoveLoading()
    {
        if (Loading.current)
        {
            // The handler is attached before Remove is called, so it is in place when removal
            // finishes; with no current Loading the callback runs at once.
            Loading.current.OnRemoved += (Loading loading) =>
            {   
                OnLoadingRemoved();
            };
            Loading.current.Remove();


        }
        else
        {
            OnLoadingRemoved();
        }
    }

    protected virtual void OnLoadingRemoved()
    {

    }

    protected virtual void OnUnlockContents()
    {

    }

    protected virtual void OnUnlockLevels()
    {

    }




    /// <summary>
    /// 通用声音播放器
    /// </summary>
    private AudioSource soundAudio
    {
        get
        {
            // The AudioSource is added on first use and then reused; it neither loops nor plays on
            // awake, so it only sounds through PlayOneShot.
            if (!m_soundAudio)
            {
                m_soundAudio = gameObject.AddComponent<AudioSource>();
                m_soundAudio.loop = false;
                m_soundAudio.playOnAwake = false;
            }
            return m_soundAudio;
        }
    }

    /// <summary>
    /// 设置操作零散声音资源
    /// </summary>
    /// <param name="snd"></param>
    public void SetSounds(string[] snd)
    {
        sounds = snd;
    }

    /// <summary>
    /// 重置声音随机次数
    /// </summary>
    public void ResetSoundRandCount()
    {
        m_randCount = randCount;
    }

    /// <summary>
    /// 随机播放声音（控制够次数才播放，具体次数可在子类设定）
    /// </summary>
    public void PlayRandomSound()
    {
        // Counts calls and wraps at randCount, and plays only on the call that wraps to 0. With
        // randCount 3 and the counter at 3 (its initial and reset value), the next call goes to 4,
        // wraps to 0 and plays; the following two calls reach 1 and 2 in silence, and the third
        // plays again.
        m_randCount ++;
        if (m_randCount  >= randCount)
        {
            m_randCount = 0;
        }

        if (m_randCount == 0)
        {
            while (true)
            {
                int t = Random.Range(0, sounds.Length);
                // Redraws until the index differs from the last one played, unless there are fewer
                // than two sounds, in which case a repeat is allowed.
                if (m_soundIndex != t || sounds.Length < 2)
                {
                    m_soundIndex = t;
                    break;
                }
            }


            AudioClip snd = Resources.Load<AudioClip>(sounds[m_soundIndex]);
            soundAudio.PlayOneShot(snd, 1);
        }
    }

    /// <summary>
    /// 随机播放一个声音
    /// </summary>
    public void PlayRandomSoundImmediately()
    {
        // Plays whatever the counter says but still advances it, so immediate and gated plays
        // share the same count.
        m_randCount++;
        while(true)
        {
            int t = Random.Range(0, sounds.Length);
            if(m_soundIndex != t || sounds.Length < 2)
            {
                m_soundIndex = t;
                break;
            }
        }
        AudioClip snd = Resources.Load<AudioClip>(sounds[m_soundIndex]);
        soundAudio.PlayOneShot(snd, 1);
    }

    public void PlayAudio(string path,bool addRandomCount = true)
    {
        // When counted, this sound also moves PlayRandomSound's gate forward; if the counter
        // passes randCount, the next PlayRandomSound call wraps to 0 and plays.
        if(addRandomCount)
        {
            m_randCount++;
        }
        AudioClip snd = Resources.Load<AudioClip>(path);
        soundAudio.PlayOneShot(snd, 1);
    }

    /// <summary>
    /// 停止当前播放的声音
    /// </summary>
    public void StopSound()
    {
        soundAudio.Stop();
    }
    protected override void OnDestroy()
    {
        PluginManager.Instance.OnAdsShowHandler -= OnAdsShowHandler;
        PluginManager.Instance.OnAdsRemoveHandler -= OnAdsRemoveHandler;
        base.OnDestroy();
    }
}
