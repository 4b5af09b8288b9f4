/*
 * Instantiates GameObjectPrefab at random intervals while AllowSpawn is set and calls Run on its
 * ISpawnable component. With the default 8–10 s range, the first spawn comes 8–10 s after Start
 * and the timer restarts only after each spawn. Nothing spawns during the destruct sequence, but
 * spawning continues if no gameplay manager was found. Start turns spawning off in Horde game mode
 * when DisableForSurgeMode is set.
 */
using UnityEngine;

public class GameObjectSpawner : MonoBehaviour
{
	public bool AllowSpawn;
    public bool DisableForSurgeMode = true;
	public GameObject GameObjectPrefab;
	public float MinSpawnRate = 8.0f;
	public float MaxSpawnRate = 10.0f;

    private float _nextSpawnTime;
    private GameplayManager _gameplayManager;

    private float GetNextSpawnTime()
	{
        return Time.time + Random.Range(MinSpawnRate, MaxSpawnRate);
	}

	private bool HasNextSpawnTimeElapsed
	{
		get
		{
			if (Time.time > _nextSpawnTime)
            {
				return true;
            }
			return false;
		}
	}

	private void Awake()
	{
        GameObject gameHandler = GameObject.FindGameObjectWithTag(HSGlobals.GameGlobals.GameObjectTags.Game);
        if (gameHandler != null)
        {
            _gameplayManager = gameHandler.GetComponent<GameplayManager>();
        }
    }

    private void Start()
	{
		if (DisableForSurgeMode && PlayerSettingManager.Instance.Player(HSGlobals.GameGlobals.PlayerNumber).GameMode == HSGlobals.GameGlobals.GameMode.Horde)
		{
			AllowSpawn = false;
		}
        _nextSpawnTime = GetNextSpawnTime();
	}

	private void Update ()
	{
		if (AllowSpawn == false)
        {
			return;
        }

		if (HasNextSpawnTimeElapsed && (_gameplayManager == null || _gameplayManager.CurrentState != GameplayManager.GameplayState.DestructSequence))
        {
			GameObject spawnedObject = GameObject.Instantiate (GameObjectPrefab);
			ISpawnable spawnable = spawnedObject.GetComponent<ISpawnable> ();
            if (spawnable != null)
            {
                spawnable.Run();
            }
			else
            {
				Debug.Log ("GameObject being spawned is not ISpawnable");
            }
            _nextSpawnTime = GetNextSpawnTime();
		}
	}
}
