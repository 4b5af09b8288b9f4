using UnityEngine;

// Launches spin mines from its own position out to a ring around it, as SpiderManager launches
// spiders; its Armour counts the mines destroyed, and its hit count caps how many are launched.
public class SpinMineManager : MonoBehaviour
{
    public SpinMine SpinMinePrefab;
    public float MinSpawnTime = 3f;
    public float MaxSpawnTime = 8f;

    private const float SpreadRadius = 80f;

    private Armour _armour;
    private int _totalSpinMinesSpawned;
    private float _nextSpawnTime;

    public void SpinMineDestroyed()
    {
        _armour.TakeDamage(1);
    }

    void Awake()
    {
        _armour = GetComponent<Armour>();
    }

    void Start()
    {
        _nextSpawnTime = Time.time + Random.Range(MinSpawnTime, MaxSpawnTime);
    }

    void Update()
    {
        if (Time.time < _nextSpawnTime || SpinMinePrefab == null || _totalSpinMinesSpawned >= _armour._HitsToKill)
        {
            return;
        }
        SpinMine mine = Instantiate(SpinMinePrefab, transform.position, Quaternion.identity);
        mine.HostManager = this;
        mine.MoveToPosition(SpriteHelper.GetPositionOnCircle(transform.position, SpreadRadius, Random.Range(0f, 360f)));
        _totalSpinMinesSpawned++;
        _nextSpawnTime = Time.time + Random.Range(MinSpawnTime, MaxSpawnTime);
    }
}
