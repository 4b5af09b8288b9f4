using System.Collections;
using System.Collections.Generic;
using HSGlobals;
using UnityEngine;

// Plays named sound effects; disabled (as during a pause) it plays nothing.
public class SoundFxPlayer : MonoBehaviour
{
    // The clips are placeholders without a length, so a sound counts as playing for this long.
    private const float SoundLength = 1f;

    private AudioSource _source;
    private readonly Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();
    private readonly Dictionary<string, float> _endTimes = new Dictionary<string, float>();

    public float VolumeLevelForPlayer
    {
        get { return (int)PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).SoundVolume / (float)VolumeLevel.High; }
    }

    void Awake()
    {
        _source = gameObject.AddComponent<AudioSource>();
    }

    public void Play(string name, float delay = 0f)
    {
        if (!enabled)
        {
            return;
        }
        if (delay > 0f)
        {
            StartCoroutine(PlayLater(name, delay));
        }
        else
        {
            PlaySound(name, true);
        }
    }

    // Without overlap the sound is skipped while it is still playing (callers ask every frame).
    public void Play(string name, bool overlap)
    {
        if (enabled)
        {
            PlaySound(name, overlap);
        }
    }

    private IEnumerator PlayLater(string name, float delay)
    {
        yield return new WaitForSeconds(delay);
        PlaySound(name, true);
    }

    private void PlaySound(string name, bool overlap)
    {
        // The sound setting is the listener's volume, as the settings menu sets it.
        AudioListener.volume = VolumeLevelForPlayer;
        if (AudioListener.volume <= 0f)
        {
            return;
        }

        float end;
        if (!overlap && _endTimes.TryGetValue(name, out end) && Time.unscaledTime < end)
        {
            return;
        }
        _endTimes[name] = Time.unscaledTime + SoundLength;

        AudioClip clip;
        if (!_clips.TryGetValue(name, out clip))
        {
            clip = new AudioClip { name = name };
            _clips[name] = clip;
        }
        _source.PlayOneShot(clip);
        Debug.Log("Sound: " + name);
    }
}
