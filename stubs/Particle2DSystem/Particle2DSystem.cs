// Stand-in for the 2D particle system component: it holds its texture, speed and sorting; it draws
// nothing.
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
    }

    /// <summary>Stops emitting.</summary>
    public void Stop(bool clear = false)
    {
    }
}
