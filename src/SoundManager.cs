/*
 * Plays sound effects and music through one static instance. Each sound effect gets its own new
 * GameObject and AudioSource on the SFX mixer, and Update destroys it once it stops playing. Music
 * uses one shared AudioSource: PlayMusic starts a track's intro clip, and the trackSong coroutine
 * switches to the loop clip when the intro ends, waiting while paused. Clips are found by casting
 * enum values to list indices, so the Sounds and Music lists must be ordered to match the enums.
 * Instance is set in OnEnable, so static calls made before any manager is enabled hit a null
 * Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;

    /// <summary>
    /// Each value's position is its index into Music; for example, theme is 2, so it plays
    /// Music[2].
    /// </summary>
    public enum MusicTrack
    {
        delivery,
        overworld,
        theme,
        win,
        lose,
        fanfare
    }

    /// <summary>
    /// Values index Sounds by position; for example, hit is 8, so PlaySound(hit) plays Sounds[8].
    /// </summary>
    public enum SoundType
    {
        chest_open,
        get_item,
        menu_confirm,
        menu_cursor,
        text,
        door_open,
        alert,
        curious,
        hit,
        squeak,
        action,
        woosh,
        bash,
        womp,
        bang,
        eat,
        drag,
        explosion,
        falling,
        land,
        fallover,
        fanfare
    }

    public List<AudioClip> Sounds;
    public List<MusicFile> Music;
    public MusicFile CurrentMusic;
    public AudioSource music;
    public AudioMixerGroup SFXMixer;
    public AudioMixerGroup MusicMixer;

    Coroutine loopRoutine;
    Coroutine fadeRoutine;
    /// <summary>
    /// While this is true, trackSong waits instead of reading the paused intro as finished.
    /// </summary>
    bool paused;

    void OnEnable()
    {
        // A newly enabled manager takes over: the old one stops its coroutines and is disabled.
        if (Instance != null && Instance != this)
        {
            Instance.StopAllCoroutines();
            Instance.enabled = false;
        }

        Instance = this;
    }

    List<AudioSource> sfx = new List<AudioSource>();
    void Update()
    {
        if (sfx.Count > 0)
        {
            // Walks backwards so that RemoveAt does not shift entries that are not yet checked.
            for (int i = sfx.Count - 1; i >= 0; i--)
            {
                if (!sfx[i].isPlaying)
                {
                    Destroy(sfx[i].gameObject);
                    sfx.RemoveAt(i);
                }
            }
        }
    }

    public static void PlaySound(SoundType type, bool loop = false, float volume = 1)
    {
        // Update removes this object only once it stops playing, so a looping sound stays until
        // killAllSounds runs.
        AudioSource sound = new GameObject(type.ToString(), typeof(AudioSource)).GetComponent<AudioSource>();
        sound.clip = Instance.Sounds[(int)type];
        sound.Play();
        sound.volume = volume;
        sound.loop = loop;
        sound.outputAudioMixerGroup = Instance.SFXMixer;

        Instance.sfx.Add(sound);
    }

    public static void PlayMusic(MusicTrack track)
    {
        Instance.CurrentMusic = Instance.Music[(int)track];
        // Stops any fade in progress so it cannot keep lowering the new track.
        if (Instance.fadeRoutine != null)
        {
            Instance.StopCoroutine(Instance.fadeRoutine);
        }
        // The first call creates the shared music source, and later calls reuse it.
        if (Instance.music == null)
        {
            if (Instance.loopRoutine != null)
            {
                Instance.StopCoroutine(Instance.loopRoutine);
            }

            AudioSource music = new GameObject(track.ToString(), typeof(AudioSource)).GetComponent<AudioSource>();
            if (Instance.Music[(int)track].intro != null)
            {
                music.clip = Instance.Music[(int)track].intro;
            }
            else
            {
                music.clip = Instance.Music[(int)track].loop;
                music.loop = Instance.Music[(int)track].repeat;
            }
            music.Play();
            music.loop = Instance.Music[(int)track].repeat;
            music.outputAudioMixerGroup = Instance.MusicMixer;

            Instance.music = music;

            // When there is an intro, looping is turned off so that the intro plays once and
            // trackSong can see it stop.
            if (Instance.Music[(int)track].intro != null)
            {
                Instance.loopRoutine = Instance.StartCoroutine(Instance.trackSong());
                music.loop = false;
            }
        }
        else
        {
            if (Instance.loopRoutine != null)
            {
                Instance.StopCoroutine(Instance.loopRoutine);
            }
            // The source restarts at full volume, undoing any earlier fade.
            Instance.music.Stop();
            Instance.music.volume = 1;
            if (Instance.Music[(int)track].intro != null)
            {
                Instance.music.clip = Instance.Music[(int)track].intro;
            }
            else
            {
                Instance.music.clip = Instance.Music[(int)track].loop;
                Instance.music.loop = Instance.Music[(int)track].repeat;
            }
            Instance.music.Play();
            if (Instance.Music[(int)track].intro != null)
            {
                Instance.loopRoutine = Instance.StartCoroutine(Instance.trackSong());
                Instance.music.loop = false;
            }
        }
    }

    /// <summary>
    /// Polls every frame until the intro stops, then plays the current track's loop clip with its
    /// repeat setting and ends. A paused source also reports that it is not playing, so without the
    /// paused check the loop clip would start during a pause.
    /// </summary>
    IEnumerator trackSong()
    {
        while (true)
        {
            if (paused)
            {
                yield return null;
                continue;
            }
            if (!Instance.music.isPlaying && Instance.CurrentMusic.loop != null)
            {
                Instance.music.clip = Instance.CurrentMusic.loop;
                Instance.music.loop = CurrentMusic.repeat;
                Instance.music.Play();

                loopRoutine = null;
                yield break;
            }
            yield return null;
        }
    }

    public static void PauseMusic()
    {
        Instance.paused = true;
        Instance.music.Pause();
    }

    public static void UnpauseMusic()
    {
        Instance.paused = false;
        Instance.music.UnPause();
    }

    /// <summary>
    /// Stays true while any sound effect object exists, including looping ones.
    /// </summary>
    public static bool isPlayingSound()
    {
        return Instance.sfx.Count > 0;
    }

    public static void killAllSounds()
    {
        // Destroys every sound effect at once, looping or not, without waiting for Update.
        for (int i = Instance.sfx.Count - 1; i >= 0; i--)
        {
            Destroy(Instance.sfx[i].gameObject);
            Instance.sfx.RemoveAt(i);
        }
    }

    public static void fadeMusicOut()
    {
        // Kept in fadeRoutine so that PlayMusic can stop it before it starts a track.
        Instance.fadeRoutine = Instance.StartCoroutine(Instance.iFadeMusicOut());
    }

    /// <summary>
    /// Lowers volume by one unit per second, so from 1 it reaches silence in about a second; the
    /// next PlayMusic stops it and restores the volume.
    /// </summary>
    IEnumerator iFadeMusicOut()
    {
        // AudioSource clamps volume at 0, so this loop ends; at 60 frames per second, a fade from
        // 1 takes about 60 frames.
        while (music != null && music.volume > 0)
        {
            music.volume -= Time.deltaTime;
            yield return null;
        }
    }
}
