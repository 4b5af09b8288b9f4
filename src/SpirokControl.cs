/*
 * Runs a boss built from child blades, one body and beam lazers, and shows their combined damage
 * on one gauge. Awake gathers the parts and their Armour, with the blades first and the body last.
 * Start sets each blade spinning forever. MoveIntoView has to be called to bring the boss onto the
 * screen, after which it sways. Part messages redraw the gauge. Blade losses stop the spins and,
 * once no blade is left, wake the body and the beams. The body's fall then becomes the one hit
 * that ends this object's Armour, and OnDestroyed tears everything down and explodes the boss.
 */
using System.Collections;
using DG.Tweening;
using HSGlobals;
using HyperSentinel.Controller;
using UnityEngine;

/// <summary>
/// Level 9's boss root. It rises to the centre line and sways from side to side. Its spinning
/// blades shield the body: once every blade is gone the body can be hit and the plasma beams take
/// their places above and below it. Its own Armour falls with the body. The parts report their hits
/// here, and this shows one damage gauge over all of them.
/// </summary>
public class SpirokControl : MonoBehaviour
{
    public float BladeSpinTime = 1f;
    public float SwayDistance = 200f;

    private SpirokBody _body;
    private SpirokBlade[] _blades;
    private Tweener[] _bladeSpins;
    private SpirokBeamLazer[] _beams;
    private Armour[] _partArmours;
    private Armour _armour;
    private EnemyGauge _enemyGauge;
    private TargetHandler _targetHandler;
    private GameplayManager _gameplayManager;
    private SoundFxPlayer _soundPlayer;
    private GameCamera _gameCamera;
    private Sequence _moveSequence;

    public GameObject Body => _body.gameObject;

    // Damage over every blade and the body.
    private float DamagePercent
    {
        get
        {
            int taken = 0;
            int toKill = 0;
            foreach (Armour armour in _partArmours)
            {
                taken += armour.damageLevel;
                toKill += armour._HitsToKill;
            }
            // Example: two blades of 5 hits and a body of 10 give toKill 20, so 5 hits taken shows
            // 25. With no armour at all, 0 * 100f / 0 would be NaN, so 0 is shown instead.
            return toKill == 0 ? 0f : taken * 100f / toKill;
        }
    }

    void Awake()
    {
        _body = GetComponentInChildren<SpirokBody>();
        _blades = GetComponentsInChildren<SpirokBlade>();
        _beams = GetComponentsInChildren<SpirokBeamLazer>();
        // One slot per blade plus a last slot for the body, so DamagePercent sums every part.
        _partArmours = new Armour[_blades.Length + 1];
        for (int i = 0; i < _blades.Length; i++)
        {
            _partArmours[i] = _blades[i].GetComponent<Armour>();
        }
        _partArmours[_blades.Length] = _body.GetComponent<Armour>();

        _armour = GetComponent<Armour>();
        // A single hit ends this Armour, so the one TakeDamage in Update is enough to destroy the
        // boss.
        _armour._HitsToKill = 1;
        _enemyGauge = GetComponent<EnemyGauge>();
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
    }

    void Start()
    {
        _bladeSpins = new Tweener[_blades.Length];
        for (int i = 0; i < _blades.Length; i++)
        {
            // LocalAxisAdd adds a full turn every BladeSpinTime seconds, and -1 loops make it
            // endless. Each tweener shares its index with its blade so that OnBladeDestroyed can
            // stop the right spin.
            _bladeSpins[i] = _blades[i].transform.DOLocalRotate(new Vector3(0f, 0f, 360f), BladeSpinTime, RotateMode.LocalAxisAdd)
                .SetEase(Ease.Linear)
                .SetLoops(-1);
        }
    }

    void Update()
    {
        // The body sends no message of its own when it falls.
        if (!_armour.destroyed && _body.IsDestroyed)
        {
            // The destroyed check stops this hit from repeating on later frames.
            _armour.TakeDamage(1);
        }
    }

    void LateUpdate()
    {
        if (_enemyGauge != null)
        {
            // This runs in LateUpdate, so the gauge follows the boss after this frame's movement.
            _enemyGauge.UpdatePosition(transform.position);
        }
    }

    public void MoveIntoView()
    {
        // The boss rises to y = 0 over 4 seconds and only then starts swaying, so _moveSequence
        // stays null until that rise completes.
        transform.DOMoveY(0f, 4f).OnComplete(Sway);
    }

    private void Sway()
    {
        _moveSequence = DOTween.Sequence();
        // With SwayDistance 200 the boss moves +200 in 4s, then -400 in 8s, then +200 in 4s. That
        // sums to zero, so each 16-second loop ends where it began. Blendable moves add to the
        // position rather than setting it.
        _moveSequence.Append(transform.DOBlendableMoveBy(new Vector3(SwayDistance, 0f), 4f).SetEase(Ease.InOutSine));
        _moveSequence.Append(transform.DOBlendableMoveBy(new Vector3(-2f * SwayDistance, 0f), 8f).SetEase(Ease.InOutSine));
        _moveSequence.Append(transform.DOBlendableMoveBy(new Vector3(SwayDistance, 0f), 4f).SetEase(Ease.InOutSine));
        _moveSequence.SetLoops(-1);
    }

    void OnBladeTakeDamage()
    {
        DisplayDamage();
    }

    void OnBodyTakeDamage()
    {
        DisplayDamage();
    }

    private void DisplayDamage()
    {
        if (_enemyGauge != null)
        {
            // The gauge is sized to the body sprite's bounds even when the damage is on a blade.
            _enemyGauge.Display(_body.GetComponent<SpriteRenderer>().bounds, DamagePercent);
        }
    }

    void OnBladeDestroyed()
    {
        _soundPlayer.Play("ExplosionLong");

        bool allDestroyed = true;
        // Any blade still alive clears allDestroyed. Gone blades have their spins killed on every
        // call, including spins that are already dead.
        for (int i = 0; i < _blades.Length; i++)
        {
            // A blade that has finished its spin-out is gone (null).
            if (_blades[i] == null || _blades[i].IsDestroyed)
            {
                // From here its spin-out turns it.
                _bladeSpins[i].Kill();
            }
            else
            {
                allDestroyed = false;
            }
        }

        if (allDestroyed)
        {
            _body.Activate();
            _soundPlayer.Play("SirenAlert", 0f);
            for (int i = 0; i < _beams.Length; i++)
            {
                // Beams alternate top and bottom by index, and each one starts a second after the
                // previous: beam 0 top at 0s, beam 1 bottom at 1s, beam 2 top at 2s.
                SpirokBeamLazer.SpirokBeamPosition position = i % 2 == 0 ? SpirokBeamLazer.SpirokBeamPosition.Top : SpirokBeamLazer.SpirokBeamPosition.Bottom;
                StartCoroutine(_beams[i].Activate(i * 1f, position));
            }
        }
    }

    void OnDestroyed()
    {
        // The target only counts when the boss dies during the boss battle.
        if (_gameplayManager.CurrentState == GameplayManager.GameplayState.BossBattle && _targetHandler != null)
        {
            _targetHandler.TargetDestroyed();
        }

        if (_moveSequence != null)
        {
            _moveSequence.Kill();
        }

        if (_enemyGauge != null)
        {
            _enemyGauge.Destroy();
        }

        _body.WhiteOut();
        StartCoroutine(Explode());
    }

    private IEnumerator Explode()
    {
        _soundPlayer.Play("Eliminated");
        GroundExplosion.CreateExplosion(_body.gameObject, GroundExplosion.ParticleAnimationType.Explosion, 3f, "ExplosionBig");

        // The second, larger burst and the camera shake come half a second after the first
        // explosion.
        yield return new WaitForSeconds(0.5f);

        GroundExplosion.CreateExplosion(_body.gameObject, GroundExplosion.ParticleAnimationType.Star4, 4f, "ExplosionBase");
        if (_gameCamera != null)
        {
            _gameCamera.Shake(12f);
        }
        ControllerHelper.Base().VibrateStart(VibrateIntensity.Extreme);
        // Destroy only takes effect at the end of the frame, so transform can still be read on the
        // next line.
        Destroy(gameObject);
        EnemyExplosion.Create(transform, EnemyExplosion.EnemyExplosionTypes.StarRed);
    }
}
