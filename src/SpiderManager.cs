/*
 * Spawns spiders at every door tagged as a spider door and counts their deaths against its own
 * Armour. Start opens the doors. StartSpawning, which must be run as a coroutine, waits, spawns
 * two spiders per door, then lets Update spawn one at a random door whenever a random 3 to 8
 * second interval passes. Spawning stops once the number spawned reaches the armour's _HitsToKill.
 * Each spider's destruction calls SpiderDestroyed, which deals 1 damage and notifies the
 * TargetHandler.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class SpiderManager : MonoBehaviour
{
    public Spider SpiderPrefab;
    public float MinSpawnTime = 3f;
    public float MaxSpawnTime = 8f;
    
    private GameObject[] _spiderDoors;
    /// <summary>
    /// An absolute Time.time value, not an interval.
    /// </summary>
    private float _nextSpawnTime;
    private int _totalSpidersSpawned;
    private bool _spawningEnabled;
    private Armour _armour;
    private TargetHandler _targetHandler;

    /// <summary>
    /// Stores the result as well as returning it: at Time.time 20 with a roll of 5, both hold 25.
    /// </summary>
    private float GetNextSpawnTime()
    {
        float nextSpawnTime = Random.Range(MinSpawnTime, MaxSpawnTime);
        _nextSpawnTime = Time.time + nextSpawnTime;

        return _nextSpawnTime;
    }

    private bool HasNextSpawnTimeElapsed
    {
        get
        {
            // Strictly greater, so a spawn waits until after the exact time.
            if (Time.time > _nextSpawnTime)
            {
                return true;
            }

            return false;
        }
    }

    void Awake()
    {
        _armour = GetComponent<Armour>();
        _targetHandler = FindObjectOfType<TargetHandler>();
    }

    void Start()
    {
        OpenSpiderDoors();
    }

    void Update()
    {
        if (!_spawningEnabled)
        {
            return;
        }

        if (!HasNextSpawnTimeElapsed)
        {
            return;
        }

        SpawnSpider();
    }

    public IEnumerator StartSpawning(float delay)
    {
        yield return new WaitForSeconds(delay);

        // GetUpperBound(0) is Length - 1, so three doors give indexes 0 to 2 and six spiders,
        // still limited by the cap. Start must have run to fill _spiderDoors.
        for (int index = 0; index <= _spiderDoors.GetUpperBound(0); index++)
        {
            SpawnSpider(index);
            SpawnSpider(index);
        }

        _spawningEnabled = true;
    }

    public void SpiderDestroyed()
    {
        // One damage per spider matches the spawn cap, so the armour's hit count equals the number
        // of spiders that can exist in total.
        _armour.TakeDamage(1);
        if (_targetHandler != null)
        {
            _targetHandler.TargetDestroyed();
        }        
    }

    void OpenSpiderDoors()
    {
        _spiderDoors = GameObject.FindGameObjectsWithTag(HSGlobals.GameGlobals.GameObjectTags.SpiderDoors);
        foreach (var door in _spiderDoors)
        {
            var doorControl = door.GetComponent<SpiderDoor>();
            if (doorControl != null)
            {
                doorControl.OpenDoor();
            }
        }
    }

    void SpawnSpider()
    {
        // The integer upper bound is exclusive, so every door index from 0 to Length - 1 can be
        // picked.
        var doorIndex = Random.Range(0, _spiderDoors.GetUpperBound(0) + 1);
        SpawnSpider(doorIndex);
    }

    void SpawnSpider(int fromDoorNumber)
    {
        if (SpiderPrefab == null)
        {
            return;
        }

        if (_spiderDoors == null)
        {
            return;
        }

        if (_spiderDoors.Length == 0)
        {
            return;
        }

        // Once the cap is reached, every call returns here without resetting the timer.
        if (_totalSpidersSpawned >= _armour._HitsToKill)
        {
            return;
        }

        var spawnPoint = _spiderDoors[fromDoorNumber];
        if (spawnPoint != null)
        {
            var spiderObject = Instantiate(SpiderPrefab.gameObject);
            var spider = spiderObject.GetComponent<Spider>();
            spider.TheSpiderManager = this;
            spider.transform.position = spawnPoint.transform.position;            
            _totalSpidersSpawned++;
        }

        // The timer is reset even when the door entry was missing, so a missing door delays the
        // next attempt.
        _nextSpawnTime = GetNextSpawnTime();
    }
}
