/*
 * Handles hits on one Spirok blade. Each damage message awards score, plays a clank, may spawn
 * small explosions, flashes a colour mask and forwards the hit to parent objects. In boss battles
 * it also feeds the player's multiplier. In boss run mode it scatters bonus pickups when armour
 * damage lands on a multiple of 50 percent. When the blade is destroyed it tells its parents and
 * enables an ExplosionSpinOut component on the same object.
 */
using UnityEngine;
using System.Collections;

public class SpirokBlade : MonoBehaviour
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

    #endregion

    #region Unity
    void Awake()
    {
        _renderer = GetComponent<SpriteRenderer>();
        _soundPlayer = AudioUtils.GetSoundFxPlayer();
        _scoreHandler = FindObjectOfType<ScoreHandler>();
        _colourMask = GetComponent<_2dxFX_Color>();
        _armour = GetComponent<Armour>();

        GameObject game = GameObject.FindGameObjectWithTag(HSGlobals.GameGlobals.GameObjectTags.Game);
        if (game != null)
            _gameplayManager = game.GetComponent<GameplayManager>();
    }
    #endregion

    /// <summary>
    /// Without an Armour component the blade is never reported as destroyed.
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
        if (_gameplayManager.CurrentState == GameplayManager.GameplayState.BossBattle) {
            PlayerSettingManager.Instance.Player(HSGlobals.GameGlobals.PlayerNumber).CurrentMultiplier.TargetDestroyed(1);
        }

        if (_scoreHandler != null)
            _scoreHandler.UpdateScore(HitScore);

        // SendMessageUpwards calls OnBladeTakeDamage on this GameObject and on each ancestor that
        // defines it, so a parent controller can react to blade hits.
        SendMessageUpwards("OnBladeTakeDamage");
        _soundPlayer.Play("BladeClank");

        AnimateHitExplosion();
        StartCoroutine(AnimateHit(0.2f));

        //Generate bonus based on damage.
        if (_gameplayManager.IsBossRunMode && _armour.damagePercent < 100f && (_armour.damagePercent % 50f) == 0f)
        {
            // Only damage of exactly 0 or 50 percent passes the check. 50 percent gives valueLevel
            // (int)(50 * 0.1) = 5.
            GenerateBossRunBonus((int)(_armour.damagePercent * 0.1f));
        }
    }

    private void GenerateBossRunBonus(int valueLevel)
    {
        //Generate a random amount of bonus...
        int numBonus = UnityEngine.Random.Range(2, 4);

        // Random.Range with int arguments excludes the upper bound, so two or three bonuses spawn.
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
            // Range(0, 6) returns 0 to 5, so the mega bonus appears with a one in six chance.
            if (UnityEngine.Random.Range(0, 6) == 0)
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
        //Randomizer.
        if (UnityEngine.Random.Range(0, 2) == 0)
            return;

        //Random numbers of explosions and type.
        int explosions = UnityEngine.Random.Range(1, 3);
        // The early return skips explosions half the time. Otherwise Range(1, 3) gives one or two
        // explosions, each randomly fire or smoke.
        for (int i = 0; i < explosions; i++)
        {
            switch (UnityEngine.Random.Range(0, 2))
            {
                case 0:
                    GroundExplosion.CreateExplosion(_renderer, GroundExplosion.ParticleAnimationType.FireSmall, true, 1);
                    break;

                case 1:
                    GroundExplosion.CreateExplosion(_renderer, GroundExplosion.ParticleAnimationType.Smoke3, true, 1);
                    break;
            }
        }
    }

    private IEnumerator AnimateHit(float animTime)
    {
        //Wait end of frame in case colour mask is about to start up, then fetch it again.
        if (_colourMask == null)
        {
            yield return new WaitForEndOfFrame();
            _colourMask = GetComponent<_2dxFX_Color>();
        }
        // If the mask is still missing after that frame, the hit flash is skipped.
        if (_colourMask == null)
            yield break;

        // The mask stays enabled for animTime seconds (0.2 when called from OnTakeDamage), then
        // switches off.
        _colourMask.enabled = true;
        yield return new WaitForSeconds(animTime);
        _colourMask.enabled = false;
    }

    void OnDestroyed()
    {
        SendMessageUpwards("OnBladeDestroyed");
        AnimateDestroyed();
    }

    private void AnimateDestroyed()
    {
        //Ensure the spin out is enabled.
        ExplosionSpinOut explosion = GetComponent<ExplosionSpinOut>();
        // The component must already be on the blade; this only enables it.
        explosion.enabled = true;
    }
    #endregion
}
