/*
 * Keeps one audio manager alive across scene loads and gives each configured Sound its own
 * AudioSource, routed to a shared mixer group. Play finds a sound by name and plays it with
 * slightly randomized volume and pitch.
 */
using UnityEngine;
using UnityEngine.Audio;
using System;

public class AudioManager : MonoBehaviour
{
    public Sound[] sounds;
    public static AudioManager instance;
    public AudioMixerGroup mixerGroup;

    void Awake()
    {
        // The first instance becomes the static singleton; later copies are destroyed.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }

        foreach (Sound s in sounds)
        {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.loop = s.loop;
            s.source.outputAudioMixerGroup = mixerGroup;

        }       
    }

    public void Play(string sound)
    {
        Sound s = Array.Find(sounds, item => item.name == sound);
        if (s == null)
        {
            Debug.LogWarning("Sound: " + sound + " not found!");
            return;
        }
        // Variance is spread evenly around the base value: with volume 1 and variance 0.2, the
        // volume falls between 0.9 and 1.1.
        float RandomizedVolume = s.volume * (1f + UnityEngine.Random.Range(-s.volumeVariance / 2f, s.volumeVariance / 2f));
        float RandomizedPitch = s.pitch * (1f + UnityEngine.Random.Range(-s.pitchVariance / 2f, s.pitchVariance / 2f));
        s.source.volume = RandomizedVolume;
        s.source.pitch = RandomizedPitch;
        s.source.Play();

    }
}
