/*
 * Moves a group of enemies as one object. Start spawns one enemy per child of the first pattern,
 * beyond the top or bottom edge, and each flies into its slot. Update reshapes the group into the
 * next pattern at random intervals while attack passes remain. The director sets targetPosition,
 * which counts a pass, and calls MoveToLocation, a linear tween that IsMoving tracks. When every
 * enemy is gone, the formation reports once to the director.
 */
using UnityEngine;
using DG.Tweening;
using HyperSentinel.Mixer;
using System.Collections.Generic;

public class Formation : MonoBehaviour
{
    public float _PatternDurationMax = 4.0f;
    public float _PatternDurationMin = 1.0f;
    public int _MaxAttackPasses = 3;
    public HSGlobals.GameGlobals.EnemySpeeds _AttackSpeed;
    public FormationPattern[] _PatternTypes;
    public Enemy[] _EnemyTypes;

    private SoundFxPlayer _soundPlayer;
    private GameWorld _gameWorld;
    private AttackDirector _director;
    private SentinelRender _sentinel;
    private float _nextPatternTime;
    private int _patternIndex;
    private int _attackPassCount;
    private List<Enemy> _enemies;
    private bool _moving;
    private bool _formationDown;
    private MixerPlayerStat _mixerPlayer;

    /// <summary>
    /// With _MaxAttackPasses 3, counts 1 through 4 give 3, 2, 1 and 0, and any count above 4 also
    /// gives 0.
    /// </summary>
    public int attackPassesToGo
    {
        get
        {
            if (_attackPassCount > _MaxAttackPasses)
            {
                return 0;
            }
            return (_MaxAttackPasses - _attackPassCount + 1);
        }
    }

    //--------------------------------------------

    private Vector2 _targetPosition;
    public Vector2 targetPosition
    {
        get
        {
            return _targetPosition;
        }
        set
        {
            // Every assignment counts as a pass, including the initial one and the exit.
            _attackPassCount++;
            _targetPosition = value;
        }
    }

    public bool IsMoving
    {
        get { return _moving; }
    }

    public void FormationOut()
    {
        if (_enemies == null)
        {
            return;
        }
        foreach (Enemy enemy in _enemies)
        {
            if (enemy != null)
            {
                Vector3 localPosition = enemy.transform.localPosition;
                // Enemies leave vertically from their own column off the nearer top or bottom edge,
                // at twice the world bound.
                float outY = enemy.transform.localPosition.y >= 0 ? _gameWorld.maxBounds.y * 2 : _gameWorld.minBounds.y * 2;
                enemy.formationTargetPosition = new Vector3(localPosition.x, outY, localPosition.z);
            }
        }
    }

    //=============================================

    private float CalculateNextPatternTime()
    {
        return Time.time + Random.Range(_PatternDurationMin, _PatternDurationMax);
    }

    //=============================================

    private void Awake()
    {
        _soundPlayer = AudioUtils.GetSoundFxPlayer();

        _gameWorld = (GameWorld)FindObjectOfType(typeof(GameWorld));
        _sentinel = (SentinelRender)FindObjectOfType(typeof(SentinelRender));
        GameObject director = GameObject.FindGameObjectWithTag(HSGlobals.GameGlobals.GameObjectTags.AttackDirector);
        if (director != null)
        {
            _director = director.GetComponent<AttackDirector>();
        }
        _attackPassCount = 0;
    }

    private void Start()
    {
        _enemies = new List<Enemy>();
        if (_PatternTypes.Length == 0 || _EnemyTypes.Length == 0)
        {
            Debug.LogError("No Formation Patterns or Enemy Types");
            return;
        }
        _patternIndex = 0;
        // Only the first pattern decides how many enemies exist; later patterns reuse them.
        int patternCount = _PatternTypes[_patternIndex].transform.childCount;
        for (int i = 0; i < patternCount; ++i)
        {
            // Enemy types cycle by slot; five slots and two types give types 0, 1, 0, 1, 0.
            int enemyIndex = i % _EnemyTypes.Length;
            Vector3 startPos = _PatternTypes[_patternIndex].transform.GetChild(i).transform.localPosition;
            Enemy enemy = Instantiate(_EnemyTypes[enemyIndex]);
            enemy.transform.parent = transform;
            enemy.formationTargetPosition = startPos;

            //------------------------------------------------

            if (_mixerPlayer != null)
            {
                Armour armour = enemy.GetComponent<Armour>();
                if (armour != null && armour != default(Armour))
                {
                    armour.PlayerStat = _mixerPlayer;
                }
            }
            //------------------------------------------------

            float startPosY = startPos.y >= 0 ? _gameWorld.maxBounds.y * 2 : _gameWorld.minBounds.y * 2;
            // A slot at y 5 with maxBounds.y 50 spawns at y 100 and then slides down into place.
            enemy.transform.localPosition = new Vector3(startPos.x, startPosY, startPos.z);
            _enemies.Add(enemy);
        }
        _nextPatternTime = CalculateNextPatternTime();
    }

    public void SetMixerPlayer(MixerPlayerStat mixerPlayer)
    {
        _mixerPlayer = mixerPlayer;
    }

    private FormationPattern GetNextPattern()
    {
        // Wraps around: with three patterns the index goes 1, 2, 0, 1, and so on.
        _patternIndex = (_patternIndex + 1) % _PatternTypes.Length;
        return _PatternTypes[_patternIndex];
    }

    private void FormPattern(FormationPattern pattern)
    {
        int patternCount = pattern.transform.childCount;
        for (int i = 0; i < _enemies.Count; i++)
        {
            // If there are more enemies than slots, the extra enemies share slots from the start
            // again.
            int patternChildIndex = i % patternCount;
            _enemies[i].formationTargetPosition = pattern.transform.GetChild(patternChildIndex).transform.localPosition;
        }
    }

    public void MoveToLocation()
    {
        _moving = true;
        // _moving is cleared only in the tween's OnComplete, which gates the director's next pass.
        transform.DOMove(_targetPosition, HSGlobals.GameGlobals.ToFormationSpeed(_gameWorld.width, _AttackSpeed)).SetEase(Ease.Linear).OnComplete(() =>
        {
            _moving = false;
        });
    }

    public void Explode()
    {
        foreach (Enemy enemy in _enemies)
        {
            if (enemy != null)
            {
                enemy.Explode(false);
            }
        }
    }

    private void Update()
    {

        // Shape changes stop once no attack passes remain, and never start without patterns.
        if (attackPassesToGo > 0 && _PatternTypes.Length > 0 && Time.time > _nextPatternTime)
        {
            FormPattern(GetNextPattern());
            _nextPatternTime = CalculateNextPatternTime();
        }

        CheckEnemyDirections();
        CheckDeadFormation();
        CheckIfPlayerIsInRange();
    }

    private void CheckEnemyDirections()
    {
        foreach (Enemy enemy in _enemies)
        {
            if (enemy != null)
            {
                // All enemies face the formation's heading, not their own slot movement.
                enemy.CheckDirection(_targetPosition);
            }
        }
    }

    private void CheckDeadFormation()
    {
        if (_director == null)
        {
            return;
        }

        if (_formationDown)
        {
            return;
        }

        bool allDestroyed = true;
        // Unity's null comparison also treats destroyed enemies as null, so the list needs no
        // pruning.
        Enemy liveEnemy = _enemies.Find(enemy => enemy != null);
        if (liveEnemy != null)
        {
            allDestroyed = false;
        }

        if (allDestroyed)
        {
            PlayerSettingManager.Instance.Player(HSGlobals.GameGlobals.PlayerNumber).CurrentLevelAggregates.FormationsDestroyed++;
            HSGlobals.GameGlobals.gameEvent.SendFormationDestroyedEvent();
            // Passing false keeps the powerdroid alive; _formationDown blocks a second report on
            // the frames before the object is destroyed.
            _director.RemoveFormation(false);
            _formationDown = true;
        }
    }

    private void CheckIfPlayerIsInRange()
    {
        if (_sentinel == null)
        {
            return;
        }

        bool sentinelIsActive = _sentinel.isActiveAndEnabled;
        if (!sentinelIsActive)
        {
            return;
        }

        // The sound is requested on every frame the sentinel stays within 25 units.
        if (SceneUtils.DistanceBetweenObjects(gameObject, _sentinel.gameObject) <= 25.0f)
        {
            _soundPlayer.Play("FlyBy", false);
        }
    }
}
