/*
 * Crossfades music tracks that the AudioManager on the same object holds as Sounds. newMusic is
 * the current track and is faded up to its configured volume. lastMusic is the previous track,
 * faded down to zero and then dropped. oldMusic remembers the last track faded out so it can be
 * brought back. PlayAfter queues a track that starts once the current one stops playing.
 */
using UnityEngine;
using System;

public class Music : MonoBehaviour
{
    private Sound lastMusic;
    private Sound newMusic;
    private Sound oldMusic;
    string playAfter;
    bool started = false;
    [HideInInspector]
    public float slowFade = 1;
    public bool newMusicContinuesAtSamePoint;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(lastMusic != null)
        {
            if (lastMusic.source.volume > 0)
            {
                // The fade-out uses unscaled time, so it keeps its pace when timeScale changes,
                // while the fade-in below uses scaled time. Example: with slowFade 1, a volume of
                // 1 reaches 0 in about one second.
                lastMusic.source.volume -= Time.unscaledDeltaTime * slowFade;
            }
            else
            {
                lastMusic = null;
            }
        }
       
        if (newMusic != null)
        {
            if (newMusic.source.volume < newMusic.volume)
            {
                newMusic.source.volume += Time.deltaTime * slowFade;
            }
            else if(started)
            {
                // Once a track started through Play reaches its volume, slowFade goes back to 1,
                // so a custom rate lasts for one transition.
                slowFade = 1;
                started = false;
            }
            
            if (!newMusic.source.isPlaying && playAfter != null)
            {
                // A queued track that matches the current one is dropped instead of restarted.
                if (newMusic.name != playAfter)
                {
                    Play(playAfter);
                }
                playAfter = null;
            }
        }
    }

    public void FadeOut()
    {
        if(newMusic != null)
        {
            // Only one song fades out at a time: one still fading from an earlier switch stops, as in Play.
            if(lastMusic != null)
            {
                lastMusic.source.Stop();
                lastMusic.source.volume = 0;
            }
            oldMusic = newMusic;
            lastMusic = newMusic;
            newMusic = null;
        }
    }

    public void FadeBackInOldSong()
    {
        // Clearing lastMusic stops the fade-out, and Update then fades this track back up from
        // whatever volume it had reached.
        newMusic = oldMusic;
        lastMusic = null;
    }

    public void StopMusic()
    {
        if(newMusic != null)
        {
            newMusic.source.Stop();
            newMusic = null;
        }
    }

    public void PlayIfNotPlaying(string music)
    {
        if(music == null || music == "")
        {
            if(newMusic != null)
            {
                FadeOut();
            }
        }
        else if (newMusic != null)
        {
            if (newMusic.name != music)
            {
                Play(music);
            }
        }
        else
        {
            Play(music);
        }
    }

    public void Play(string name)
    {
        Sound s = Array.Find(GetComponent<AudioManager>().sounds, sound => sound.name == name);

        if (s != null)
        {
            if(lastMusic == s)
            {
                lastMusic.source.Stop();
                lastMusic.source.volume = 0;
                lastMusic = null;
            }

            // A track that is already audible is left alone. A stopped or silent one restarts at
            // volume 0 through AudioManager with the music flag set, so its clip starts again from
            // the beginning.
            if (!s.source.isPlaying || s.source.volume == 0)
            {
                s.source.volume = 0;

                GetComponent<AudioManager>().music = true;
                GetComponent<AudioManager>().Stop(name);
                GetComponent<AudioManager>().Play(name);

                // (only) if there is more than one song playing
                if (lastMusic != null)
                {
                    lastMusic.source.Stop();
                    lastMusic.source.volume = 0;
                }

                if (newMusic != null)
                {
                    lastMusic = newMusic;
                }
                newMusic = s;
            }
        }
        started = true;
    }

    public void PlayAfter(string which)
    {
        playAfter = which;
    }

    public bool IsNewMusicNull()
    {
        return newMusic == null;
    }
}
