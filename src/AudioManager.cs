/*
 * Creates one AudioSource on this object for each configured Sound and plays or stops sounds by
 * name. It also drives a filter mixer: the volume setters write exposed mixer parameters and
 * PlayerPrefs, and a fade in Update blends two snapshots. Awake builds the sources, so they exist
 * before any Play or Stop call. A caller sets the music flag before Play so that the next played
 * clip restarts through the source instead of a one-shot. On each scene load, an instance whose
 * prevScene is set renames itself and destroys the object still named AudioManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using System;

public class AudioManager : MonoBehaviour
{
    public AudioMixerGroup Master;
    public bool music;
    [HideInInspector]
    public string prevScene;

    public AudioMixer filterMixer;
    public AudioMixerSnapshot[] filterSnapshots;
    /// <summary>
    /// BlendSnapshots writes indexes 0 and 1, so this array needs at least two entries.
    /// </summary>
    public float[] weights;
    public float filterThreshold = 50;
    /// <summary>
    /// Update moves this blend position: fading in counts it down toward 0 and fading out counts it
    /// up toward 1.
    /// </summary>
    float fadevalue = 1;
    private bool fadingIn, fadingOut;

    public Sound[] sounds;

    void Awake()
    {
        foreach (Sound s in sounds)
        {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.volume = s.volume;
            if (s.mixerGroup == null)
            {
                s.source.outputAudioMixerGroup = Master;
            }
            else
            {
                s.source.outputAudioMixerGroup = s.mixerGroup;
            }
            s.source.pitch = s.pitch;
            s.source.loop = s.loop;
        }

        // update volume settings
        UpdateAudioLevels();
    }

    void Start()
    {
        UpdateAudioLevels();
    }

    public void Stop(string name)
    {
        Sound s = Array.Find(sounds, sound => sound.name == name);
        s.source.Stop();
    }

    public void Play(string name)
    {
        Sound s = Array.Find(sounds, sound => sound.name == name);
        if (s != null)
        {
            // Example: pitch 1 with pitchRandomRange 0.2 picks a pitch between 0.9 and 1.1, and
            // that pitch stays on the source for later plays.
            if (s.pitchRandomRange != 0)
            {
                s.source.pitch = UnityEngine.Random.Range(s.pitch - s.pitchRandomRange / 2, s.pitch + s.pitchRandomRange / 2);
            }
            if (s.clip != null)
            {
                // Music assigns the clip and calls Play so the source can later be stopped, faded
                // and checked with isPlaying. Looping sounds also use Play. All other sounds use
                // PlayOneShot, so overlapping plays don't cut each other off.
                if (music)
                {
                    s.source.clip = s.clip;
                    s.source.Play();
                }
                else if (s.loop)
                {
                    s.source.Play();
                }
                else
                {
                    s.source.PlayOneShot(s.clip);
                }
                // The music flag applies to one played clip only.
                music = false;
            }
        }
    }

    public void BlendSnapshots(float value)
    {
        weights[0] = value;
        // Example: with filterThreshold 50 and value 1, the weights are 1 and 49, and the
        // transition takes 0.2 seconds.
        weights[1] = filterThreshold - value;
        filterMixer.TransitionToSnapshots(filterSnapshots, weights, 0.2f);
    }

    public void AddLowpass()
    {
        FindObjectOfType<PauseMenu>().AddLowpass();
    }

    public void RemoveLowpass()
    {
        FindObjectOfType<PauseMenu>().RemoveLowpass();
    }

    private void Update()
    {
        if (fadingIn)
        {
            // Because deltaTime is added or subtracted each frame, a full fade between 0 and 1
            // takes about one second.
            if (fadevalue > 0)
            {
                fadevalue -= Time.deltaTime;
                BlendSnapshots(fadevalue);
                print("in");
            }
            else
            {
                fadingIn = false;
            }
        }
        if (fadingOut)
        {
            if (fadevalue < 1)
            {
                fadevalue += Time.deltaTime;
                BlendSnapshots(fadevalue);
            }
            else
            {
                fadingOut = false;
            }
        }
    }

    // subscribe to scene changed event
    void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    // destroy old prefab
    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        // Only an instance with prevScene set acts here. It renames itself first, so
        // GameObject.Find("AudioManager") returns the other instance rather than itself.
        if (prevScene != null)
        {
            gameObject.name = "PreviousAudioManager";
            Destroy(GameObject.Find("AudioManager"));
        }
    }

    // audio mixer sliders (master, sfx, music and vo)
    public void SetMaster(float volume)
    {
        filterMixer.SetFloat("Master", VolumeNormalize(volume));
        PlayerPrefs.SetFloat("MasterVolume", volume);
    }

    public void SetSoundEffects(float volume)
    {
        filterMixer.SetFloat("Sound Effects", VolumeNormalize(volume));
        PlayerPrefs.SetFloat("SoundEffectsVolume", volume);
    }

    public void SetVoiceClips(float volume)
    {
        filterMixer.SetFloat("Voice Clips", VolumeNormalize(volume));
        PlayerPrefs.SetFloat("VoiceClipsVolume", volume);
    }

    public void SetMusic(float volume)
    {
        filterMixer.SetFloat("Music", VolumeNormalize(volume));
        PlayerPrefs.SetFloat("MusicVolume", volume);
    }

    public float VolumeNormalize(float volume)
    {
        // treat -40 and below as -80 (silent)
        if (volume <= -40)
        {
            volume = -80;
        }
        // Example: a slider value of -45 returns -80, while -39 is returned unchanged.
        return volume;
    }

    public void UpdateAudioLevels()
    {
        // Awake and Start both run this. PlayerPrefs.GetFloat returns 0 for a key that was never
        // saved, so on a first run every group is set to 0.
        SetMaster(PlayerPrefs.GetFloat("MasterVolume"));
        SetSoundEffects(PlayerPrefs.GetFloat("SoundEffectsVolume"));
        SetVoiceClips(PlayerPrefs.GetFloat("VoiceClipsVolume"));
        SetMusic(PlayerPrefs.GetFloat("MusicVolume"));
    }
}
