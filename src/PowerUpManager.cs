using UnityEngine;
using HyperSentinel.Mixer;

// Drops the survival and wave-clear pickups, still and pulsing, as BaseCannon.GenerateSurgePowerUp
// drops a cannon's; these also time out.
public class PowerUpManager : MonoBehaviour
{
    public GameObject PowerUpScore;
    public GameObject PowerUpEnergy;
    public GameObject PowerUpInvincible;
    public GameObject PowerUpSmartBomb;

    private const float Timeout = 10f;

    private SentinelMotion _sentinel;
    private GameWorld _gameWorld;

    // An energy, invincibility or smart bomb pickup, each as likely.
    public void DropSurgePowerUp()
    {
        GameObject[] drops = { PowerUpEnergy, PowerUpInvincible, PowerUpSmartBomb };
        Drop(drops[Random.Range(0, drops.Length)], AheadOfSentinel());
    }

    public void DropSurgeSmartBomb()
    {
        Drop(PowerUpSmartBomb, AheadOfSentinel());
    }

    public void DropSmartBomb(GameObject source)
    {
        Drop(PowerUpSmartBomb, source.transform.position);
    }

    // A viewer's gift to the host, tagged with the viewer.
    public void DropPowerUpByPrefab(GameObject prefab, MixerPlayerStat player)
    {
        PowerUp powerUp = Drop(prefab, AheadOfSentinel());
        if (powerUp != null)
        {
            powerUp.PlayerStat = player;
        }
    }

    void Awake()
    {
        _sentinel = FindObjectOfType<SentinelMotion>();
        _gameWorld = FindObjectOfType<GameWorld>();
    }

    private PowerUp Drop(GameObject prefab, Vector3 position)
    {
        if (prefab == null)
        {
            return null;
        }
        PowerUp powerUp = Instantiate(prefab, position, Quaternion.identity).GetComponent<PowerUp>();
        powerUp.AllowCollectionDelay = 0.5f;
        powerUp.SetTimeout(Timeout);
        powerUp.GetComponent<IPowerUpBehaviour>().Animate();
        return powerUp;
    }

    // Up to half a camera width ahead of the ship, at any height, inside the world.
    private Vector3 AheadOfSentinel()
    {
        float reach = Random.Range(0f, CameraHelper.SceneCameraBounds.extents.x);
        float x = _sentinel.transform.position.x + (_sentinel.CurrentDirection == SentinelMotion.Direction.Left ? -reach : reach);
        x = Mathf.Clamp(x, _gameWorld.minBounds.x, _gameWorld.maxBounds.x);
        return new Vector3(x, Random.Range(_gameWorld.minBounds.y, _gameWorld.maxBounds.y), 0f);
    }
}
