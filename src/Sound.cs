using UnityEngine.Audio;
using UnityEngine;

// Data container for the sound files, extends to base sound api

[System.Serializable]
public class Sound
{
    public string name;
    public AudioClip clip;
    /// <summary>
    /// volume and pitch act as the base values that the variances are applied around.
    /// </summary>
    [Range(0f, 1f)]
    public float volume = 0.75f;
    [Range(0f, 1f)]
    public float volumeVariance = 0.1f;
    [Range(.1f, 3f)]
    public float pitch = 1f;
    [Range(0f, 1f)]
    public float pitchVariance = 0.1f;
    public bool loop;
    public AudioMixerGroup mixerGroup;

    [HideInInspector]
    public AudioSource source;
}
