using DG.Tweening;
using HSGlobals;
using UnityEngine;

// Plays one looping track; its volume is the track volume scaled by the player's music setting.
public class MusicPlayer : MonoBehaviour
{
    private AudioSource _source;
    private float _volume = 1f;
    private Tween _fade;

    public bool IsMusicPlaying
    {
        get { return _source.isPlaying; }
    }

    void Awake()
    {
        _source = gameObject.AddComponent<AudioSource>();
        _source.loop = true;
    }

    // The track already playing keeps playing at the new volume; with music Off nothing plays.
    public void Play(string track, float volume)
    {
        KillFade();
        _volume = volume;
        if (Setting() == VolumeLevel.Off)
        {
            _source.Stop();
            return;
        }
        ApplyVolume();
        if (_source.isPlaying && _source.clip != null && _source.clip.name == track)
        {
            return;
        }
        _source.clip = new AudioClip { name = track };
        _source.Play();
        Debug.Log("Music: " + track);
    }

    public void Stop()
    {
        KillFade();
        _source.Stop();
        Debug.Log("Music stopped");
    }

    // Runs on unscaled time, so fades still play while the game is paused.
    public void FadeToVolume(float volume, float duration)
    {
        KillFade();
        Debug.Log("Music fades to " + volume);
        if (duration <= 0f)
        {
            _volume = volume;
            ApplyVolume();
            return;
        }
        _fade = DOTween.To(() => _volume, v => { _volume = v; ApplyVolume(); }, volume, duration).SetUpdate(true);
    }

    public void PlayerChangedVolume()
    {
        ApplyVolume();
        Debug.Log("Music volume: " + _source.volume);
    }

    private static VolumeLevel Setting()
    {
        return PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).MusicVolume;
    }

    private void ApplyVolume()
    {
        _source.volume = _volume * (int)Setting() / (float)VolumeLevel.High;
    }

    private void KillFade()
    {
        if (_fade != null && _fade.IsActive())
        {
            _fade.Kill();
        }
        _fade = null;
    }
}
