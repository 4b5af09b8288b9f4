using UnityEngine;
using HSGlobals;
using HyperSentinel.Controller;

/// <summary>
/// The ship's collisions. Enemy shots, sentry beams and anything marked CauseSentinelDamage*
/// take energy; solid scenery answers with its sound and hit particles. A hit leaves the ship
/// briefly invincible.
/// </summary>
public class SentinelCollider : MonoBehaviour
{
    private const int HighDamage = 3;
    private const float RecoverySeconds = 1f;
    private const float FlashInterval = 0.1f;

    private GameplayManager _gameplayManager;
    private SentinelMotion _motion;
    private SentinelWarp _warp;
    private SpriteRenderer _renderer;
    private float _invincibleUntil;
    private float _flashUntil;

    void Awake()
    {
        _motion = GetComponent<SentinelMotion>();
        _warp = GetComponent<SentinelWarp>();
        _renderer = GetComponent<SpriteRenderer>();

        GameObject game = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.Game);
        if (game != null)
        {
            _gameplayManager = game.GetComponent<GameplayManager>();
        }
    }

    void Update()
    {
        if (_flashUntil == 0f)
        {
            return;
        }

        if (Time.time < _flashUntil)
        {
            _renderer.enabled = (int)(Time.time / FlashInterval) % 2 == 0;
        }
        else
        {
            _flashUntil = 0f;
            _renderer.enabled = true;
        }
    }

    /// <summary>
    /// No hit counts for the given seconds; flash blinks the ship meanwhile.
    /// </summary>
    public void MakeInvincible(float seconds, bool flash)
    {
        _invincibleUntil = Time.time + seconds;

        if (_flashUntil != 0f)
        {
            _renderer.enabled = true;
        }
        _flashUntil = flash ? _invincibleUntil : 0f;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        GameObject hit = other.gameObject;

        SolidObject solid = hit.GetComponent<SolidObject>();
        if (solid != null)
        {
            solid.PlayCollisionSfx();
            solid.AnimateHitParticles(transform.position, ColourHelper.WhiteColour);
        }

        bool dodgeable = false;
        int damage = DamageFrom(hit, ref dodgeable);
        if (damage == 0)
        {
            return;
        }

        // Enemy shots are used up on the ship; an inactive pooled shot is free again.
        if (hit.GetComponent<EnemyFire>() != null)
        {
            hit.SetActive(false);
        }

        if ((_gameplayManager != null && !_gameplayManager.IsUnderPlayerControl) || _warp.IsWarping || Time.time < _invincibleUntil)
        {
            if (Time.time < _invincibleUntil)
            {
                Debug.Log("Sentinel invincible to " + hit.name);
            }
            return;
        }

        // A ship mid-flip slips past enemies, but not past shots or NoFlipDodge parts.
        if (dodgeable && _motion.IsFlipping)
        {
            _motion.AnimateFlipSwirl(true);
            return;
        }

        Debug.Log("Sentinel hit by " + hit.name);
        TakeDamage(damage);
    }

    private int DamageFrom(GameObject hit, ref bool dodgeable)
    {
        IEnemyPlasmaBolt bolt = hit.GetComponent<IEnemyPlasmaBolt>();
        if (bolt != null)
        {
            return bolt.SentinelHitAmount;
        }

        // A sentry's beams are its children; the sentry body itself is only solid.
        Sentry sentry = hit.GetComponentInParent<Sentry>();
        if (sentry != null && sentry.gameObject != hit)
        {
            return sentry.SentinelHitAmount;
        }

        if (hit.GetComponent<CauseSentinelDamageNoFlipDodge>() != null)
        {
            return 1;
        }

        dodgeable = true;
        if (hit.GetComponent<CauseSentinelDamageHigh>() != null)
        {
            return HighDamage;
        }

        if (hit.GetComponent<CauseSentinelDamage>() != null)
        {
            return 1;
        }

        dodgeable = false;
        return 0;
    }

    private void TakeDamage(int damage)
    {
        PlayerSettings player = PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber);
        player.CurrentEnergy = Mathf.Max(0, player.CurrentEnergy - damage);

        AudioUtils.GetSoundFxPlayer().Play("Thud");
        ControllerHelper.Base().VibrateStart(VibrateIntensity.Moderate);

        // At zero the gameplay manager ends the game.
        if (player.CurrentEnergy > 0)
        {
            MakeInvincible(RecoverySeconds, true);
        }
    }
}
