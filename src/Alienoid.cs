/*
 * Drives a one-shot enemy that zigzags vertically across the play area while the music is faded
 * out. StartMove builds a tweened path and records the direction. Update watches the vertical
 * position and, near the edge, stops the tween and fades the object out through PauseAlienoid. Hit
 * scores, explodes and destroys it once. Every removal goes through RemoveAlienoid, which restores
 * the music volume that StartMove faded to silence.
 */
using DG.Tweening;
using HSGlobals;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Alienoid : MonoBehaviour
{
    public float _moveTime = 10f;
    public float _xCurveDistance = 30f;
    public float _yCurveDistance = 25f;
    public int _HitScore = 0;
    public ExplosionEffect _explosion;

    private SpriteRenderer _spriteRenderer;
    private MusicPlayer _musicPlayer;
    private SoundFxPlayer _soundPlayer;
    private ScoreHandler _scoreHandler;
    private MultiplierHandler _multiplierHandler;
    private GameWorld _gameWorld;
    private Sequence _moveSequence;
    private bool _movingUp;
    private bool _isExploding;

    void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _musicPlayer = AudioUtils.GetMusicPlayer();
        _soundPlayer = AudioUtils.GetSoundFxPlayer();
        _scoreHandler = FindObjectOfType<ScoreHandler>();
        _multiplierHandler = FindObjectOfType<MultiplierHandler>();
        _gameWorld = FindObjectOfType<GameWorld>();
    }

    void Start()
    {
    }

    void Update()
    {
        var canChangeDirection = false;
        if (_movingUp)
        {
            // The edge test uses 85% of the world bound, so with bounds of 100 and -100 the
            // thresholds are y above 85 going up and y below -85 going down.
            canChangeDirection = gameObject.transform.position.y > _gameWorld.maxBounds.y * 0.85f;
        }
        else
        {
            canChangeDirection = gameObject.transform.position.y < _gameWorld.minBounds.y * 0.85f;
        }

        if (canChangeDirection)
        {
            // PauseAlienoid kills the sequence, so the path-end callback does not run and removal
            // comes from the fade instead.
            StartCoroutine(PauseAlienoid(0.35f));
        }
    }

    public void StartMove(bool movingUp)
    {
        var localPath = new List<Vector3>();

        var x = transform.position.x;
        var y = transform.position.y;
        var z = transform.position.z;
        var xCurveDistance = _xCurveDistance;
        var yCurveDistance = _yCurveDistance;

        _movingUp = movingUp;

        localPath.Add(new Vector3(x, y, z));

        // Each pass flips the sign of the horizontal step before adding the current point, so x
        // alternates between the start and one offset while y moves one step per point; with the
        // defaults, moving up from (0,0), the points are (0,0), (0,0), (-30,25), (0,50) and so on,
        // eleven in all, ending at y 225.
        for (var i = 0; i < 10; i++)
        {
            xCurveDistance = xCurveDistance * -1;

            localPath.Add(new Vector3(x, y, z));
            x += xCurveDistance;

            if (movingUp)
            {
                y += yCurveDistance;
            }
            else
            {
                y -= yCurveDistance;
            }
        }

        // The path runs at constant speed over _moveTime seconds; if it completes without being
        // killed, the callback destroys the object at once.
        _moveSequence = DOTween.Sequence();
        _moveSequence
            .Append(transform.DOLocalPath(localPath.ToArray(), _moveTime, PathType.CatmullRom, PathMode.Ignore).SetEase(Ease.Linear));
        _moveSequence.AppendCallback(() =>
        {
            RemoveAlienoid(true);
        });

        _musicPlayer.FadeToVolume(0f, 1f);
        _soundPlayer.Play("AlienoidArrive", 0f);
    }

    IEnumerator PauseAlienoid(float delaySeconds)
    {
        // Killing the sequence leaves the object where it is for the delay.
        _moveSequence.Kill();

        yield return new WaitForSeconds(delaySeconds);

        RemoveAlienoid(false);
    }

    public void RemoveAlienoid(bool destroyImmediately)
    {
        _musicPlayer.FadeToVolume(1f, 1f);
        if (destroyImmediately)
        {
            Destroy(gameObject);
        }
        else
        {
            // Destruction waits for the half-second fade to complete.
            _spriteRenderer.DOFade(0f, 0.5f).OnComplete(() => Destroy(gameObject));
        }
    }

    public void Hit()
    {
        // Only the first hit counts, so a later hit before destruction sends no event and scores
        // nothing.
        if (_isExploding)
        {
            return;
        }

        GameGlobals.gameEvent.SendEnemyDestroyedEvent(transform.position, EntityType.Aliennoid);
        _isExploding = true;

        AnimateExplosion();
        _soundPlayer.Play("ExplosionAlienoid", 0f);

        if (_scoreHandler != null)
        {
            _scoreHandler.UpdateScore(_HitScore, false);
        }
        // The multiplier is maxed only when a MultiplierHandler exists in the scene.
        if (_multiplierHandler != null)
        {
            PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).CurrentMultiplier.SetMax();
        }

        RemoveAlienoid(true);
    }

    public void AnimateExplosion()
    {
        if (_explosion == null) { return; }

        var effect = Instantiate(_explosion);
        if (effect != null)
        {
            // The effect takes this object's x and y, with z forced to 0.
            effect.transform.position = new Vector3(transform.position.x, transform.position.y, 0);
            effect.Animate();
        }
    }
}
