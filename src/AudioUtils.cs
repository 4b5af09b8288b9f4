/*
 * Hands out the music and sound players from one shared "Audio" object. It finds that object by
 * name or creates it, marks it to survive scene loads, and adds either player if it is missing.
 * Both getters go through that lookup.
 */
using UnityEngine;

// The music and sound players live on one "Audio" object kept across scenes.
public static class AudioUtils
{
    private static GameObject _audio;

    public static MusicPlayer GetMusicPlayer()
    {
        return AudioObject().GetComponent<MusicPlayer>();
    }

    public static SoundFxPlayer GetSoundFxPlayer()
    {
        return AudioObject().GetComponent<SoundFxPlayer>();
    }

    private static GameObject AudioObject()
    {
        // The lookup runs only while the cached reference is null. The reference also reads as
        // null once its object has been destroyed, so the object is found or built again.
        if (_audio == null)
        {
            _audio = GameObject.Find("Audio");
            if (_audio == null)
            {
                _audio = new GameObject("Audio");
            }
            Object.DontDestroyOnLoad(_audio);
            if (_audio.GetComponent<MusicPlayer>() == null)
            {
                _audio.AddComponent<MusicPlayer>();
            }
            if (_audio.GetComponent<SoundFxPlayer>() == null)
            {
                _audio.AddComponent<SoundFxPlayer>();
            }
        }
        return _audio;
    }
}
