/*
 * Holds the inspector settings for one named sound; AudioManager copies them onto the AudioSource
 * it creates and stores in source.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

[System.Serializable]
public class Sound
{
    public string name;
    public AudioClip clip;
    public AudioMixerGroup mixerGroup;

    [Range(0f, 1f)]
    public float volume;
    [Range(.1f, 3f)]
    public float pitch;
    public float pitchRandomRange;

    public bool loop;
    public bool noClipping;
    [HideInInspector]
    public AudioSource source;
}
