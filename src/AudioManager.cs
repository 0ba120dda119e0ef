/*
 * Runs the game's audio as one lazily created object that survives scene loads. Effects and music
 * share a pool of AudioSources on that object, each wrapped in a Track that records an id, a path
 * and whether it is music. Any source that has stopped playing is taken for the next sound, so the
 * pool only grows as far as sounds overlap. The stop methods filter the playing tracks by a
 * predicate, while the background music keeps its own source outside the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's audio: one-shot effects by Resources path, looping or single music tracks that can be
/// stopped by the id PlayMusic returns or by their path, and the background music. It lives for the
/// whole session. The saved "audio" mute (0) holds through AudioListener.volume.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static AudioManager m_instance;
    public static AudioManager Instance
    {
        get
        {
            // Unity's null check also matches a destroyed instance, so a new AudioManager is built
            // in that case.
            if (m_instance == null)
            {
                GameObject go = new GameObject("AudioManager");
                DontDestroyOnLoad(go);
                m_instance = go.AddComponent<AudioManager>();
                // A missing "audio" key reads as 1, and any value other than 0 (for example 2)
                // gives full volume; this runs only when the instance is created.
                AudioListener.volume = PlayerPrefs.GetInt("audio", 1) == 0 ? 0 : 1;
            }
            return m_instance;
        }
    }

    /// <summary>
    /// One pool slot; its id, path and flag are overwritten each time the slot is reused.
    /// </summary>
    class Track
    {
        public string id;
        public string path;
        public AudioSource source;
        public bool isMusic;
    }

    private readonly List<Track> m_tracks = new List<Track>();
    private AudioSource m_bgSource;

    /// <summary>
    /// Sets the global listener volume, so it affects all audio in the game; nothing here writes it
    /// back to PlayerPrefs.
    /// </summary>
    public float volume
    {
        get { return AudioListener.volume; }
        set { AudioListener.volume = value; }
    }

    Track Play(AudioClip clip, string path, float vol, bool loop, bool isMusic)
    {
        Track track = m_tracks.Find(t => !t.source.isPlaying);
        if (track == null)
        {
            track = new Track { source = gameObject.AddComponent<AudioSource>() };
            m_tracks.Add(track);
        }
        // A fresh id on every play means an id from this slot's previous sound no longer stops
        // anything.
        track.id = Guid.NewGuid().ToString();
        track.path = path;
        track.isMusic = isMusic;
        track.source.clip = clip;
        track.source.loop = loop;
        track.source.volume = vol;
        track.source.Play();
        return track;
    }

    /// <summary>Plays an effect from Resources, after delay seconds when one is given.</summary>
    public void PlaySoundEffect(string path, float vol = 1f, float delay = 0f)
    {
        // Only a positive delay defers; the coroutine runs on this persistent object, so a scene
        // change does not cancel it.
        if (delay > 0)
        {
            StartCoroutine(PlayLater(path, vol, delay));
            return;
        }
        Play(Resources.Load<AudioClip>(path), path, vol, false, false);
    }

    public void PlaySoundEffect(AudioClip clip, float vol = 1f)
    {
        // The clip's name stands in as the path, so stopping it by path needs that name.
        Play(clip, clip != null ? clip.name : null, vol, false, false);
    }

    IEnumerator PlayLater(string path, float vol, float delay)
    {
        yield return new WaitForSeconds(delay);
        PlaySoundEffect(path, vol);
    }

    public void StopSoundEffect(string path)
    {
        Stop(t => !t.isMusic && t.path == path);
    }

    /// <summary>Plays a track from Resources; returns the id that StopMusicByGUID takes.</summary>
    public string PlayMusic(string path, float vol = 1f, bool loop = false, bool stopOthers = true)
    {
        return PlayMusic(Resources.Load<AudioClip>(path), vol, loop, stopOthers, path);
    }

    public string PlayMusic(AudioClip clip, float vol = 1f, bool loop = false, bool stopOthers = true)
    {
        return PlayMusic(clip, vol, loop, stopOthers, clip != null ? clip.name : null);
    }

    string PlayMusic(AudioClip clip, float vol, bool loop, bool stopOthers, string path)
    {
        if (stopOthers)
        {
            // Only music tracks stop; effects and the background source keep playing.
            Stop(t => t.isMusic);
        }
        return Play(clip, path, vol, loop, true).id;
    }

    public void StopMusicByGUID(string id)
    {
        Stop(t => t.id == id);
    }

    public void StopMusicByPath(string path)
    {
        // There is no music check here, so an effect with the same path stops too.
        Stop(t => t.path == path);
    }

    public void PlayBgMusic(AudioClip clip, bool loop = true)
    {
        if (m_bgSource == null)
        {
            // This source is made once and kept out of the track list, so Play never reuses it and
            // only StopAll stops it.
            m_bgSource = gameObject.AddComponent<AudioSource>();
        }
        m_bgSource.clip = clip;
        m_bgSource.loop = loop;
        m_bgSource.Play();
    }

    /// <summary>Stops every effect and track, the background music too.</summary>
    public void StopAll()
    {
        Stop(t => true);
        if (m_bgSource != null)
        {
            m_bgSource.Stop();
        }
    }

    void Stop(Predicate<Track> which)
    {
        foreach (Track t in m_tracks)
        {
            // Stopped tracks are skipped, so a finished track keeps its old id and path until Play
            // reuses the slot.
            if (t.source.isPlaying && which(t))
            {
                t.source.Stop();
            }
        }
    }
}
