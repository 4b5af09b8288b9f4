/*
 * Handles hits on the Spirok body, which cannot be hit until activated: Start disables its
 * collider and Activate turns it back on. Each damage message awards score, plays a thud, shakes
 * the body and vibrates the controller. It may also spawn explosions, flashes the colour mask and
 * forwards the hit to parent objects through OnBodyTakeDamage. Boss battles feed the player's
 * multiplier. In boss run mode, bonus pickups scatter at armour damage of 0, 30, 60 or 90 percent.
 * WhiteOut switches the colour mask on and leaves it on.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using HyperSentinel;

public class SpirokBody : MonoBehaviour
{
    #region Public Fields
    public int HitScore = 1;

    #endregion

    #region Private Fields
    private SpriteRenderer _renderer;
    private GameplayManager _gameplayManager;
    private Armour _armour;
    private ScoreHandler _scoreHandler;
    private SoundFxPlayer _soundPlayer;
    private _2dxFX_Color _colourMask;
    private Collider2D _collider;

    #endregion

    #region Unity
    void Awake()
    {
        _renderer = GetComponent<SpriteRenderer>();
        _soundPlayer = AudioUtils.GetSoundFxPlayer();
        _scoreHandler = FindObjectOfType<ScoreHandler>();
        _colourMask = GetComponent<_2dxFX_Color>();
        _armour = GetComponent<Armour>();
        _collider = GetComponent<Collider2D>();

        GameObject game = GameObject.FindGameObjectWithTag(HSGlobals.GameGlobals.GameObjectTags.Game);
        if (game != null)
            _gameplayManager = game.GetComponent<GameplayManager>();
    }

    /// <summary>
    /// Start runs once before the first frame update, so a call to Activate only lasts if it comes
    /// after Start has run.
    /// </summary>
    void Start()
    {
        //Disable the collider initially.
        _collider.enabled = false;
    }

    /// <summary>
    /// Activates the Spirok.
    /// </summary>
    public void Activate()
    {
        //Enable collider.
        _collider.enabled = true;
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Returns false when no Armour component is present, otherwise the armour's own destroyed
    /// flag.
    /// </summary>
    public bool IsDestroyed
    {
        get
        {
            if (HasArmour)
            {
                return _armour.destroyed;
            }

            return false;
        }
    }

    public bool HasArmour
    {
        get
        {
            if (_armour == null)
            {
                return false;
            }
            return true;
        }
    }

    #region Message Handlers
    void OnTakeDamage()
    {
        
        if (_gameplayManager.CurrentState == GameplayManager.GameplayState.BossBattle)
        {
            PlayerSettingManager.Instance.Player(HSGlobals.GameGlobals.PlayerNumber).CurrentMultiplier.TargetDestroyed(1);
        }

        if (_scoreHandler != null)
            _scoreHandler.UpdateScore(HitScore);
        
        // Parent objects that define OnBodyTakeDamage receive every hit through
        // SendMessageUpwards.
        SendMessageUpwards("OnBodyTakeDamage");
        _soundPlayer.Play("Thud");

        AnimateHitExplosion();
        StartCoroutine(AnimateHit(0.2f));

        //Generate bonus based on damage.
        if (_gameplayManager.IsBossRunMode && _armour.damagePercent < 100f && (_armour.damagePercent % 30f) == 0f)
        {
            // For example, 60 percent damage gives valueLevel (int)(60 * 0.1) = 6, which passes
            // the level-5 test in GenerateBossRunBonus; 30 percent gives 3.
            GenerateBossRunBonus((int)(_armour.damagePercent * 0.1f));
        }

    }

    private void GenerateBossRunBonus(int valueLevel)
    {
        //Generate a random amount of bonus...
        int numBonus = UnityEngine.Random.Range(2, 7);

        // Range(2, 7) on ints yields two to six bonuses, a larger burst than the blade drops.
        for (int i = 0; i < numBonus; i++)
        {
            GameObject bonusObject = SpriteHelper.CreateGameObjectFromPrefabResource(HSGlobals.GameGlobals.PrefabPaths.PowerUps + "PowerUp-Bonus", transform.position);
            PowerUp bonus = bonusObject.GetComponent<PowerUp>();
            bonus.BouncingPowerUp = true;
            bonus.AllowCollectionDelay = 0.1f;
            bonus.SetBossRunBouncingScore(valueLevel);
            bonus.ApplyImpulse(500, 2000f);
            bonus.SetTimeout(7f);
        }

        //If a value across level 5, spawn mega bonus.
        if (valueLevel > 5)
        {
            // For levels above 5, there is a one in three chance of adding a mega bonus on top of
            // the normal ones.
            if (UnityEngine.Random.Range(0, 3) == 0)
            {
                GenerateMegaBonus();
            }
        }
    }

    public void GenerateMegaBonus()
    {
        GameObject bonusObject = SpriteHelper.CreateGameObjectFromPrefabResource(HSGlobals.GameGlobals.PrefabPaths.PowerUps + "PowerUp-Mega-Bonus", transform.position);
        PowerUp bonus = bonusObject.GetComponent<PowerUp>();
        bonus.BouncingPowerUp = true;
        bonus.AllowCollectionDelay = 0.1f;
        bonus.SetBouncingScore1000();
        bonus.ApplyImpulse(500, 1000f);
        bonus.SetTimeout(10f);
    }

    private void AnimateHitExplosion()
    {
        // Shakes for 0.25 seconds with strength 3, vibrato 15 and randomness 90. The two false
        // arguments turn off snapping to whole values and fading out.
        transform.DOShakePosition(0.25f, 3.0f, 15, 90, false, false);

        // The vibration runs on every hit, before the random early return below.
        HyperSentinel.Controller.ControllerHelper.Base().VibrateStart(HyperSentinel.Controller.VibrateIntensity.Extreme);

        //Randomizer.
        if (UnityEngine.Random.Range(0, 2) == 0)
            return;

        //Random numbers of explosions and type.
        int explosions = UnityEngine.Random.Range(1, 3);
        for (int i = 0; i < explosions; i++)
        {
            switch (UnityEngine.Random.Range(0, 2))
            {
                case 0:
                    GroundExplosion.CreateExplosion(_renderer, GroundExplosion.ParticleAnimationType.Fire, true, 1);
                    break;

                case 1:
                    GroundExplosion.CreateExplosion(_renderer, GroundExplosion.ParticleAnimationType.Explosion, true, 1);
                    break;
            }
        }
    }

    private IEnumerator AnimateHit(float animTime)
    {
        //Wait end of frame in case colour mask is about to start up.
        if (_colourMask == null)
        {
            yield return new WaitForEndOfFrame();
            _colourMask = GetComponent<_2dxFX_Color>();
        }
        if (_colourMask == null)
            yield break;

        // The flash lasts animTime seconds; OnTakeDamage passes 0.2.
        _colourMask.enabled = true;
        yield return new WaitForSeconds(animTime);
        _colourMask.enabled = false;
    }
    #endregion

    public void WhiteOut()
    {
        // Unlike AnimateHit, this leaves the mask enabled, and nothing here turns it off.
        _colourMask.enabled = true;
    }
    #endregion
}
