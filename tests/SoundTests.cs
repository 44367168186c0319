/*
 * Tests of the audio layer through the engine: each test builds a scene with an AudioManager whose
 * sounds are made by the Sound helper, steps frames so Start gives every sound its AudioSource,
 * then drives AudioManager, Music or Achievements and checks the sources, mixer values or recorded
 * Steam calls. Sounds are addressed by name and reached afterwards through sounds[i].source, so
 * the array order set in each builder is the order the assertions index. Every test ends by
 * checking that the engine logged no errors.
 */
using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

/// <summary>Sound effects, music and achievements.</summary>
public class SoundTests : TestWorld
{
    /// <summary>
    /// Pitch is fixed at 1 so a random range is the only source of pitch change; a null group means
    /// no group is set on the sound.
    /// </summary>
    static Sound Sound(string name, float length, float volume, bool loop, float pitchRange = 0f, AudioMixerGroup group = null)
    {
        return new Sound { name = name, clip = new AudioClip(name, length), volume = volume, pitch = 1f, pitchRandomRange = pitchRange, loop = loop, mixerGroup = group };
    }

    [Fact]
    public void LoopingAndOneShotSoundsPlayAndStopWithPitchInRange()
    {
        var mixer = new AudioMixer();
        var master = new AudioMixerGroup(mixer, "Master");
        var ambience = new AudioMixerGroup(mixer, "Ambience");
        // Saved before the scene loads so AudioManager can read it on start; after the first frame
        // the mixer's "Sound Effects" value is expected to be -80, not the stored -45.
        PlayerPrefs.SetFloat("SoundEffectsVolume", -45f);
        AudioManager audio = null;
        LoadScene("Hangout Spot", () =>
        {
            audio = new GameObject("AudioManager").AddComponent<AudioManager>();
            audio.Master = master;
            audio.filterMixer = mixer;
            // Rain is routed to the Ambience group while Hit has none, so the checks below cover
            // both an explicit group and the fallback to Master.
            audio.sounds = new[] { Sound("Rain", 3f, 0.4f, true, 0f, ambience), Sound("Hit", 0.5f, 1f, false, 0.4f) };
        });
        // The builder only adds components; this frame runs Start, which creates the sources read
        // on the next line.
        Frames(1);
        AudioSource rain = audio.sounds[0].source, hit = audio.sounds[1].source;
        // One AudioSource per sound, carrying the sound's clip, volume, loop flag and group.
        Assert.Equal((2, "Rain", 0.4f, true, ambience), (audio.GetComponents<AudioSource>().Length, rain.clip.name, rain.volume, rain.loop, rain.outputAudioMixerGroup));
        Assert.Equal((master, false), (hit.outputAudioMixerGroup, hit.loop));
        Assert.True(mixer.GetFloat("Sound Effects", out float effects) && effects == -80f);

        audio.Play("Rain");
        // Five seconds is longer than Rain's 3-second clip, so it still playing shows the loop
        // flag took effect.
        Engine.Run(5f);
        Assert.True(rain.isPlaying);
        audio.Stop("Rain");
        Assert.False(rain.isPlaying);

        var pitches = new HashSet<float>();
        for (int i = 0; i < 20; i++)
        {
            audio.Play("Hit");
            // With pitch 1 and a random range of 0.4 the pitch must stay within 1 ± 0.2, that is
            // 0.8 to 1.2.
            Assert.InRange(hit.pitch, 0.8f, 1.2f);
            pitches.Add(hit.pitch);
        }
        // Twenty plays giving one single pitch would mean no randomness was applied.
        Assert.True(pitches.Count > 1);
        Assert.True(hit.isPlaying);
        // Hit's clip is 0.5 seconds and does not loop, so after 0.6 seconds it has ended by
        // itself.
        Engine.Run(0.6f);
        Assert.False(hit.isPlaying);
        audio.Play("Hit");
        audio.Stop("Hit");
        Assert.False(hit.isPlaying);

        // An unknown name must be ignored without raising an engine error.
        audio.Play("Unknown");
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SongsCrossfadeAndAQueuedSongStartsWhenTheFirstEnds()
    {
        Music music = null;
        AudioManager songs = null;
        Level("Hangout Spot", () =>
        {
            GameObject go = GameObject.Find("AudioManager");
            music = go.GetComponent<Music>();
            songs = go.GetComponent<AudioManager>();
            // Hangout and Storm loop for 60 seconds; Boss lasts 1 second without looping so a
            // queued song can follow it.
            songs.sounds = new[] { Sound("Hangout", 60f, 0.6f, true), Sound("Storm", 60f, 0.4f, true), Sound("Boss", 1f, 0.5f, false), Sound("Boss Looped", 30f, 0.5f, true) };
            GameObject zone = Zone("MusicTrigger", "MusicTrigger", 0f, 1f, 2f, 2f);
            MusicTrigger trigger = zone.AddComponent<MusicTrigger>();
            trigger.music = "Hangout";
            // With destroy set, the trigger object must be gone once a hero has entered it.
            trigger.destroy = true;
        });
        AudioSource hangout = songs.sounds[0].source, storm = songs.sounds[1].source;
        Engine.Run(0.3f);
        Assert.Null(GameObject.Find("MusicTrigger"));
        Assert.True(hangout.isPlaying);
        // After 0.3 seconds the song is part way from silence to its 0.6 volume; after 1.3 seconds
        // in all it has reached 0.6.
        Assert.InRange(hangout.volume, 0.2f, 0.35f);
        Engine.Run(1f);
        Assert.InRange(hangout.volume, 0.6f, 0.62f);

        // The new song fades in on scaled time, the old one out on unscaled time.
        music.Play("Storm");
        Time.timeScale = 0f;
        Engine.Run(0.3f);
        Assert.Equal(0f, storm.volume);
        // Storm stays at 0 because scaled time is frozen, while Hangout has fallen from 0.6 to
        // about 0.3 in 0.3 unscaled seconds.
        Assert.InRange(hangout.volume, 0.28f, 0.32f);
        Time.timeScale = 1f;
        Engine.Run(0.6f);
        // Once scaled time runs again for 0.6 seconds, Storm reaches its 0.4 volume and Hangout is
        // silent.
        Assert.InRange(storm.volume, 0.4f, 0.42f);
        Assert.True(hangout.volume <= 0f);
        music.PlayIfNotPlaying("Storm");
        // Storm already plays, so asking for it again must leave it at full volume rather than
        // restart a fade.
        Assert.InRange(storm.volume, 0.4f, 0.42f);

        music.Play("Boss");
        music.PlayAfter("Boss Looped");
        // At 0.5 seconds the 1-second Boss clip is still playing, so the queued song has not
        // started; at 1.1 seconds it has.
        Engine.Run(0.5f);
        Assert.False(songs.sounds[3].source.isPlaying);
        Engine.Run(0.6f);
        Assert.False(songs.sounds[2].source.isPlaying);
        Assert.True(songs.sounds[3].source.isPlaying);

        music.FadeOut();
        Engine.Run(1f);
        Assert.True(songs.sounds[3].source.volume <= 0f);
        music.FadeBackInOldSong();
        Engine.Run(1f);
        // Fading back in restores the song's own volume of 0.5.
        Assert.InRange(songs.sounds[3].source.volume, 0.5f, 0.52f);
        music.StopMusic();
        Assert.False(songs.sounds[3].source.isPlaying);
        // Stopping clears the current song as well as stopping its source.
        Assert.True(music.IsNewMusicNull());

        // Fading out while the song before is still fading out: that one goes quiet too.
        AudioSource looped = songs.sounds[3].source;
        music.Play("Boss Looped");
        Engine.Run(1f);
        music.Play("Boss");
        Engine.Run(0.2f);
        music.FadeOut();
        Engine.Run(1f);
        Assert.True(!looped.isPlaying || looped.volume <= 0f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AchievementIsStoredOnceAndWithoutSteamOnlyPrinted()
    {
        LoadScene("Factory", () =>
        {
            new GameObject("SteamManager").AddComponent<SteamManager>();
            new GameObject("Escape").AddComponent<EscapeFromLifeIncAchievement>();
        });
        Frames(1);
        Assert.Equal(new[] { "Escape from Life Inc" }, SteamUserStats.stored);
        new GameObject("Escape again").AddComponent<EscapeFromLifeIncAchievement>();
        Frames(1);
        // A second component for the same achievement must not store it again.
        Assert.Equal(1, SteamUserStats.storeCount);
        Achievements.DEBUG_Remove("Escape from Life Inc");
        Assert.Empty(SteamUserStats.stored);

        // Without the SteamManager the achievement is only logged, not stored.
        Object.Destroy(GameObject.Find("SteamManager"));
        Frames(1);
        Achievements.Completed("Phew");
        Assert.Empty(SteamUserStats.stored);
        Assert.Contains("Got achievement Phew! But couldn't connect to the Steam API :(", Debug.messages);
        Assert.Empty(Engine.Errors);
    }
}
