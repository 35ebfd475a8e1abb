// Stand-in for the 2D particle system component: it holds its texture, speed and sorting and
// reports whether it is emitting; it draws nothing.
using System;
using UnityEngine;

public class Particle2DSystem : MonoBehaviour
{
    [Serializable]
    public struct ConfigValues
    {
        public Texture texture;
        public float speed;
    }

    public ConfigValues configValues;
    public string sortingLayerName = "Default";
    public int sortingOrder = 0;
    public bool playOnAwake = false;

    private bool m_isPlaying = false;

    /// <summary>Emitting, between Play and Stop.</summary>
    public bool isPlaying
    {
        get { return m_isPlaying; }
    }

    void Start()
    {
        if (playOnAwake)
        {
            Play();
        }
    }

    /// <summary>Starts (or restarts) emitting.</summary>
    public void Play()
    {
        m_isPlaying = true;
    }

    /// <summary>Stops emitting.</summary>
    public void Stop(bool clear = false)
    {
        m_isPlaying = false;
    }
}
