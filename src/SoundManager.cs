using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sounds and music when the save's settings allow. This build has no audio device, so it
/// keeps track of what plays without making a sound.
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
    HashSet<SoundID> _playingOnly = new HashSet<SoundID>();

    /// <summary>
    /// The sound started last.
    /// </summary>
    public SoundID LastSound { get; private set; }

    /// <summary>
    /// The music playing, or null.
    /// </summary>
    public MusicID? Music { get; private set; }

    /// <summary>
    /// False before the manager exists, and after it is destroyed at quit.
    /// </summary>
    public static bool Active
    {
        get { return Instance != null; }
    }

    public void Init()
    {
        Debug.Log(string.Format("SoundManager: Init (sound {0}, music {1})", GamePrefs.SoundEnabled ? "on" : "off", GamePrefs.MusicEnabled ? "on" : "off"));
    }

    /// <summary>
    /// An Only sound that is still playing is not started again; it plays until StopSound.
    /// </summary>
    public static void PlaySound(SoundID id, SoundType type = SoundType.Normal)
    {
        if (!Active || id == SoundID.None || !GamePrefs.SoundEnabled)
        {
            return;
        }

        if (type == SoundType.Only && !Instance._playingOnly.Add(id))
        {
            return;
        }

        Instance.LastSound = id;
    }

    public static void StopSound(SoundID id)
    {
        if (Active)
        {
            Instance._playingOnly.Remove(id);
        }
    }

    public static void PlayMusic(MusicID id)
    {
        if (!Active || !GamePrefs.MusicEnabled || Instance.Music == id)
        {
            return;
        }

        Instance.Music = id;
        Debug.Log("SoundManager: play music " + id);
    }

    public static void StopMusic()
    {
        if (Active && Instance.Music != null)
        {
            Instance.Music = null;
            Debug.Log("SoundManager: stop music");
        }
    }
}
