/*
 * Awake sets the boss's Armour to one hit per eye and shell, for example 2 eyes and 4 shells give
 * 6, and keeps every eye silent. MoveIntoView must be called to start the rise, the sway loop and
 * the fire clock. Until then Update never lets an eye fire, though it still counts the parts. Each
 * frame Update counts the eyes and shells that are gone or destroyed and passes any rise in that
 * count to the Armour. OnDestroyed stops the sway and starts the two-stage explosion coroutine.
 */
using System.Collections;
using DG.Tweening;
using HSGlobals;
using HyperSentinel.Controller;
using UnityEngine;

/// <summary>
/// Level 7's boss root. It rises to the centre line and sways from side to side, and once in view
/// its eyes fire in bursts. Its own Armour counts the destroyed eyes and shells, so it falls with
/// the last of them and explodes.
/// </summary>
public class EnergizerControl : MonoBehaviour
{
    public float FireDuration = 2f;
    public float FirePause = 1.5f;
    public float SwayDistance = 200f;

    private EnergizerEye[] _eyes;
    private EnergizerShell[] _shells;
    private Armour _armour;
    private TargetHandler _targetHandler;
    private GameplayManager _gameplayManager;
    private SoundFxPlayer _soundPlayer;
    private GameCamera _gameCamera;
    private Sequence _moveSequence;
    private float _inViewTime;
    private bool _inView;
    private bool _isExploding;

    void Awake()
    {
        _eyes = GetComponentsInChildren<EnergizerEye>();
        _shells = GetComponentsInChildren<EnergizerShell>();
        _armour = GetComponent<Armour>();
        // The boss dies only once every part has been counted.
        _armour._HitsToKill = _eyes.Length + _shells.Length;
        _targetHandler = FindObjectOfType<TargetHandler>();
        _soundPlayer = AudioUtils.GetSoundFxPlayer();

        GameObject game = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.Game);
        if (game != null)
        {
            _gameplayManager = game.GetComponent<GameplayManager>();
        }

        GameObject mainCamera = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.MainCamera);
        if (mainCamera != null)
        {
            _gameCamera = mainCamera.GetComponent<GameCamera>();
        }

        // The eyes stay quiet until Update allows them, which needs the boss in view.
        foreach (EnergizerEye eye in _eyes)
        {
            eye.AllowFire = false;
        }
    }

    void Update()
    {
        // The fire cycle is FireDuration plus FirePause long. With 2 and 1.5 the cycle is 3.5 s:
        // 0.5 s after arrival it fires, and at 2.5 s it is paused.
        bool firing = _inView && !_isExploding && Mathf.Repeat(Time.time - _inViewTime, FireDuration + FirePause) < FireDuration;
        int destroyed = 0;

        foreach (EnergizerShell shell in _shells)
        {
            // A shell that no longer exists counts as destroyed, as does one flagged so.
            if (shell == null || shell.IsDestroyed)
            {
                destroyed++;
            }
        }

        foreach (EnergizerEye eye in _eyes)
        {
            if (eye == null || eye.IsDestroyed)
            {
                destroyed++;
            }
            // A destroyed eye is left as its own OnDestroyed set it: silent.
            if (eye != null && !eye.IsDestroyed)
            {
                eye.AllowFire = firing;
            }
        }

        // Only the gap is passed on. With 3 parts down and damageLevel 2, TakeDamage gets 1, so
        // parts already counted are never charged again.
        if (destroyed > _armour.damageLevel)
        {
            _armour.TakeDamage(destroyed - _armour.damageLevel);
        }
    }

    public void MoveIntoView()
    {
        // The fire clock starts on arrival, and Repeat of 0 is below FireDuration, so the first
        // burst begins at once.
        transform.DOMoveY(0f, 4f).OnComplete(() =>
        {
            _inView = true;
            _inViewTime = Time.time;
            Sway();
        });
    }

    /// <summary>
    /// The boss moves +200 over 4 s, then -400 over 8 s, then +200 over 4 s. That brings it back to
    /// its start every 16 s, looping forever. Blendable moves add to any other tween on the
    /// transform.
    /// </summary>
    private void Sway()
    {
        _moveSequence = DOTween.Sequence();
        _moveSequence.Append(transform.DOBlendableMoveBy(new Vector3(SwayDistance, 0f), 4f).SetEase(Ease.InOutSine));
        _moveSequence.Append(transform.DOBlendableMoveBy(new Vector3(-2f * SwayDistance, 0f), 8f).SetEase(Ease.InOutSine));
        _moveSequence.Append(transform.DOBlendableMoveBy(new Vector3(SwayDistance, 0f), 4f).SetEase(Ease.InOutSine));
        _moveSequence.SetLoops(-1);
    }

    void OnDestroyed()
    {
        _isExploding = true;

        // The target is only reported while the boss battle is running.
        if (_gameplayManager.CurrentState == GameplayManager.GameplayState.BossBattle && _targetHandler != null)
        {
            _targetHandler.TargetDestroyed();
        }

        // Killing the loop stops the sway from pulling the exploding boss about.
        if (_moveSequence != null)
        {
            _moveSequence.Kill();
        }

        StartCoroutine(Explode());
    }

    private IEnumerator Explode()
    {
        _soundPlayer.Play("Eliminated");
        GroundExplosion.CreateExplosion(gameObject, GroundExplosion.ParticleAnimationType.Explosion, 3f, "ExplosionBig");

        // A half-second gap separates the first blast from the base blast.
        yield return new WaitForSeconds(0.5f);

        GroundExplosion.CreateExplosion(gameObject, GroundExplosion.ParticleAnimationType.Star4, 4f, "ExplosionBase");
        if (_gameCamera != null)
        {
            _gameCamera.Shake(12f);
        }
        ControllerHelper.Base().VibrateStart(VibrateIntensity.Extreme);
        // Destroy takes effect at the end of the frame, so the transform is still there for the
        // blast that follows.
        Destroy(gameObject);
        EnemyExplosion.Create(transform, EnemyExplosion.EnemyExplosionTypes.PurpleBlast);
    }
}
