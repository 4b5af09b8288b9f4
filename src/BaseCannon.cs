/*
 * Spawns power-up pickups at the cannon's position for the cannon subclasses, choosing their kind,
 * count and launch settings from the current game mode. Awake caches a PowerUpManager and, through
 * the object tagged Game, the GameplayManager whose IsSurgeMode flag picks the burst path.
 * GeneratePowerUpBurst either schedules one random surge pickup after half a second or scatters a
 * group of bouncing bonus pickups. GenerateBossRunBonus scales bonus value by a damage level and
 * may add a mega bonus. Each pickup is built from a prefab resource, then set up through its
 * PowerUp component.
 */
using DG.Tweening;
using HSGlobals;
using UnityEngine;

public class BaseCannon : MonoBehaviour
{
    protected PowerUpManager _powerUpManager;
    protected GameplayManager _gameplayManager;

    protected virtual void Awake()
    {
        _powerUpManager = UnityEngine.Object.FindObjectOfType<PowerUpManager>();

        // Get game state to access any current mode
        var gameGo = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.Game);
        // If no object carries the Game tag, _gameplayManager stays null, and GeneratePowerUpBurst
        // and the subclass Update and damage handlers read it without a check.
        if (gameGo != null)
        {
            _gameplayManager = gameGo.GetComponent<GameplayManager>();
        }

    }

    protected void GeneratePowerUpBurst()
    {
        // Surge mode drops one real power-up instead of a scatter of score pickups;
        // DOVirtual.DelayedCall runs it half a second later on the DOTween timer.
        if (_gameplayManager.IsSurgeMode)
        {
            // Drop a single powerup (delayed)
            DOVirtual.DelayedCall(0.5f,GenerateSurgePowerUp);
        }
        else
        {
            GenerateBouncingBonus();
        }
    }

    private void GenerateBouncingBonus()
    {

        // The integer overload of Random.Range excludes its upper bound, so this yields 5, 6 or 7
        // pickups.
        int pwReserve = Random.Range(5, 8);

        var prefabToGenerate = GameGlobals.PrefabPaths.PowerUps + "PowerUp-Bonus";

        /* Generate group of powerups */
        for (int pw = 0; pw < pwReserve; pw++)
        {
            var pwGo = SpriteHelper.CreateGameObjectFromPrefabResource(prefabToGenerate, transform.position);

            // Make the powerup bounce around randomly.
            var powerUp = pwGo.GetComponent<PowerUp>();
            if (powerUp != null)
            {
                powerUp.BouncingPowerUp = true;
                powerUp.AllowCollectionDelay = 0.1f;
                powerUp.SetBouncingScore200();
                powerUp.ApplyImpulse(500, 3000);
                powerUp.SetTimeout(10);
            }
        }
    }

    public void GenerateBossRunBonus(int valueLevel)
    {
        // Yields 2 to 6 pickups, with a shorter timeout and smaller second impulse argument than
        // the ordinary burst.
        int pwReserve = Random.Range(2, 7);

        var prefabToGenerate = GameGlobals.PrefabPaths.PowerUps + "PowerUp-Bonus";

        /* Generate group of powerups */
        for (int pw = 0; pw < pwReserve; pw++)
        {
            var pwGo = SpriteHelper.CreateGameObjectFromPrefabResource(prefabToGenerate, transform.position);

            // Make the powerup bounce around randomly.
            var powerUp = pwGo.GetComponent<PowerUp>();
            if (powerUp != null)
            {
                powerUp.BouncingPowerUp = true;
                powerUp.AllowCollectionDelay = 0.1f;
                // The pickup's score comes from the level passed in; DualCannon passes its damage
                // percent divided by ten.
                powerUp.SetBossRunBouncingScore(valueLevel);
                powerUp.ApplyImpulse(500, 2000);
                powerUp.SetTimeout(7);
            }
        }

        // 1/3 percent chance of megabonus above 50% damage to boss 
        if (valueLevel > 5)
        {
            // Random.Range(0, 3) returns 0, 1 or 2, so one call in three adds the mega bonus.
            if (Random.Range(0, 3) == 0)
            {
                GenerateMegaBonus();
            }
        }
    }

    public void GenerateMegaBonus()
    {
        var pwGo = SpriteHelper.CreateGameObjectFromPrefabResource(GameGlobals.PrefabPaths.PowerUps + "PowerUp-Mega-Bonus", transform.position);

        // Make the powerup bounce around randomly.
        var powerUp = pwGo.GetComponent<PowerUp>();
        if (powerUp != null)
        {
            powerUp.BouncingPowerUp = true;
            powerUp.AllowCollectionDelay = 0.1f;
            powerUp.SetBouncingScore1000();
            powerUp.ApplyImpulse(500, 1000);
            powerUp.SetTimeout(10);
        }
    }

    private void GenerateSurgePowerUp()
    {
        GameObject drop = null;

        // The three cases cover every value Random.Range(0, 3) can return, so drop is always
        // assigned here.
        switch (Random.Range(0, 3))
        {
            case 0:
                drop = SpriteHelper.CreateGameObjectFromPrefabResource(GameGlobals.PrefabPaths.PowerUps + "PowerUp-Energy", transform.position);
                break;
            case 1:
                drop = SpriteHelper.CreateGameObjectFromPrefabResource(GameGlobals.PrefabPaths.PowerUps + "PowerUp-Invincible", transform.position);
                break;
            case 2:
                drop = SpriteHelper.CreateGameObjectFromPrefabResource(GameGlobals.PrefabPaths.PowerUps + "PowerUp-SmartBomb", transform.position);
                break;
        }

        if (drop != null)
        {
            // No null check on either component, so each surge prefab must carry both PowerUp and
            // an IPowerUpBehaviour.
            var powerUp = drop.GetComponent<PowerUp>();
            powerUp.AllowCollectionDelay = 0.5f;
            powerUp.GetComponent<IPowerUpBehaviour>().Animate();
        }
    }
}
