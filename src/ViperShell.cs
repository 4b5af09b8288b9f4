/*
 * Runs the outer shell of a viper, whose destruction activates the body. Each frame it mirrors the
 * shell, its ShellShadow sibling and its child trails to the parent ViperControl's direction.
 * Damage adds score, hit effects, a gauge update and boss-run bonus drops at each 10% damage step.
 * On destruction it spawns a wreck object and star explosions, hides the shell and shadow, and
 * calls ViperControl.ViperShellDestroyed so the body takes over.
 */
using UnityEngine;

public class ViperShell : MonoBehaviour
{
    public GameObject _destroyedExplosionPrefab;
    public GameObject _ShellDestroyedPrefab;

    private ViperControl _viperControl;
    private SpriteRenderer _spriteRenderer;
    private SpriteRenderer _shadowRenderer;
    private TrailRenderer[] _trails;
    private SoundFxPlayer _soundPlayer;
    private Armour _armour;
    private EnemyGauge _enemyGauge;
    private ScoreHandler _scoreHandler;
    private GameplayManager _gameplayManager;
    private _2dxFX_Color _colourMask;

    /// <summary>
    /// Points added per hit through ScoreHandler.
    /// </summary>
    public int _hitScore = 2;

    public static class AnimatorVars
    {
        public static string Destroyed = "Destroyed";
    }

    void Awake()
    {
        // The shell must sit under a parent carrying ViperControl; Update reads its direction
        // every frame.
        _viperControl = transform.parent.GetComponent<ViperControl>();
        _scoreHandler = FindObjectOfType<ScoreHandler>();
        _armour = GetComponent<Armour>();
        _enemyGauge = GetComponent<EnemyGauge>();
        _soundPlayer = AudioUtils.GetSoundFxPlayer();
        _colourMask = GetComponent<_2dxFX_Color>();
        _spriteRenderer = GetComponent<SpriteRenderer>();
        // Every TrailRenderer below the shell is collected once, so trails added later are not
        // repositioned.
        _trails = GetComponentsInChildren<TrailRenderer>();

        // The shadow is a sibling named ShellShadow; Update flips it along with the shell.
        var shadowRenderer = transform.parent.Find("ShellShadow");
        if (shadowRenderer != null) _shadowRenderer = shadowRenderer.GetComponent<SpriteRenderer>();

        var gameObj = GameObject.FindGameObjectWithTag(HSGlobals.GameGlobals.GameObjectTags.Game);
        if (gameObj != null) _gameplayManager = gameObj.GetComponent<GameplayManager>();
    }

    void Update()
    {
        Vector3 originalPosition = new Vector3();
        // On a direction change the sprite, shadow and every trail flip together; trails move to
        // local x −8 facing left and +8 facing right, keeping y and z.
        if (_viperControl.CurrentDirection == HSGlobals.GameGlobals.HorizontalDirection.Left)
        {
            if (!_spriteRenderer.flipX)
            {
                _shadowRenderer.flipX = true;
                _spriteRenderer.flipX = true;

                foreach (var trail in _trails)
                {
                    originalPosition = trail.transform.localPosition;
                    trail.transform.localPosition = new Vector3(-8, originalPosition.y, originalPosition.z);
                }
            }
        }
        else
        {
            if (_spriteRenderer.flipX)
            {
                _shadowRenderer.flipX = false;
                _spriteRenderer.flipX = false;
                foreach (var trail in _trails)
                {
                    originalPosition = trail.transform.localPosition;
                    trail.transform.localPosition = new Vector3(8, originalPosition.y, originalPosition.z);
                }
            }
        }
    }

    void LateUpdate()
    {
        // Runs after every Update so the gauge follows the shell's final position for the frame.
        if (_enemyGauge != null) _enemyGauge.UpdatePosition(gameObject.transform.position);
    }

    private void OnTakeDamage()
    {
        // During a boss battle each hit also counts toward the player's multiplier.
        if (_gameplayManager.CurrentState == GameplayManager.GameplayState.BossBattle)
        {
            PlayerSettingManager.Instance.Player(HSGlobals.GameGlobals.PlayerNumber).CurrentMultiplier.TargetDestroyed(1);
        }

        if (_scoreHandler != null) _scoreHandler.UpdateScore(_hitScore);
        _soundPlayer.Play("Thud");
        AnimateHitExplosion();
        StartCoroutine(AnimateHit(0.2f));

        if (_enemyGauge != null) _enemyGauge.Display(_spriteRenderer.bounds, _armour.damagePercent);

        // Same 10% step rule as the body, e.g. damagePercent 30 gives valueLevel 3; the shell
        // drops no mega bonus.
        if (_gameplayManager.IsBossRunMode && _armour.damagePercent < 100 && _armour.damagePercent % 10 == 0)
        {
            var valueLevel = (int)(_armour.damagePercent * 0.1f);
            GenerateBossRunBonus(valueLevel);
        }
    }

    private void GenerateBossRunBonus(int valueLevel)
    {
        // Int bounds exclude the upper value, so 2 to 6 bonuses appear.
        var numberOfBonus = Random.Range(2, 7);
        for (var i = 0; i < numberOfBonus; i++)
        {
            var bonus = SpriteHelper.CreateGameObjectFromPrefabResource(
                HSGlobals.GameGlobals.PrefabPaths.PowerUps + "PowerUp-Bonus", transform.position);

            var powerUp = bonus.GetComponent<PowerUp>();
            powerUp.BouncingPowerUp = true;
            powerUp.AllowCollectionDelay = 0.1f;
            powerUp.SetBossRunBouncingScore(valueLevel);
            powerUp.ApplyImpulse(500, 2000);
            powerUp.SetTimeout(7);
        }
    }

    private void OnDestroyed()
    {
        // Sound plays first, then the shell is hidden; the event uses the shell's position, which
        // deactivation leaves unchanged.
        _soundPlayer.Play("ExplosionLong");
        AnimateDestroyed();

        HSGlobals.GameGlobals.gameEvent.SendEnemyDestroyedEvent(transform.position, EntityType.ViperShell);
    }

    System.Collections.IEnumerator AnimateHit(float animTime)
    {
        if (_colourMask == null)
        {
            // With no colour mask yet, one frame is waited before looking again; if still missing,
            // no flash is shown.
            yield return new WaitForEndOfFrame();
            _colourMask = GetComponent<_2dxFX_Color>();
        }
        if (_colourMask == null) yield break;
        _colourMask.enabled = true;
        yield return new WaitForSeconds(animTime);
        _colourMask.enabled = false;
    }

    void AnimateHitExplosion()
    {
        // Half of hits show no effect; otherwise 1 or 2 effects, each picked from three types with
        // equal odds.
        if (Random.Range(0, 2) == 0) return;

        var spriteRenderer = _spriteRenderer;
        var number = Random.Range(1, 3);
        for (var i = 0; i < number; i++)
        {
            var which = Random.Range(0, 3);
            switch (which)
            {
                case 0:
                    GroundExplosion.CreateExplosion(spriteRenderer, GroundExplosion.ParticleAnimationType.FireSmall);
                    break;
                case 1:
                    GroundExplosion.CreateExplosion(spriteRenderer, GroundExplosion.ParticleAnimationType.Smoke2);
                    break;
                case 2:
                    GroundExplosion.CreateExplosion(spriteRenderer, GroundExplosion.ParticleAnimationType.Smoke3);
                    break;
            }
        }
    }

    void AnimateDestroyed()
    {
        var trans = _spriteRenderer.transform;
        // The wreck object is placed where the shell was and left to its own prefab behaviour.
        var shellDestroyed = Instantiate(_ShellDestroyedPrefab);
        shellDestroyed.transform.position = transform.position;
        // Animate and additional explosion / explosions
        for (var i = 0; i < 3; i++)
        {
            // Star explosions land at random points in the shell's bounding box, read before the
            // shell is hidden.
            var x = Random.Range(trans.position.x - _spriteRenderer.bounds.extents.x, trans.position.x + _spriteRenderer.bounds.extents.x);
            var y = Random.Range(trans.position.y - _spriteRenderer.bounds.extents.y, trans.position.y + _spriteRenderer.bounds.extents.y);
            var pos = new Vector3(x, y, trans.position.z);

            var explosion = Instantiate(_destroyedExplosionPrefab);
            explosion.transform.position = pos;
            var star = explosion.GetComponent<ExplosionParticles>();
            if (star != null) star.RunAnimation("ExplosionStar4ColourCycle");

        }

        // The gauge is removed before the shell hides so it does not linger.
        if (_enemyGauge != null) _enemyGauge.Destroy();

        if (_shadowRenderer != null) _shadowRenderer.gameObject.SetActive(false);
        // The renderer sits on this object, so this hides the shell itself; it is deactivated
        // rather than destroyed.
        _spriteRenderer.gameObject.SetActive(false);

        // ViperControl then deals one armour hit and activates the hidden body and its shadow.
        if (_viperControl != null) _viperControl.ViperShellDestroyed();
    }
}
