/*
 * Spawns enemies, hazards and pickups on a timer and on demand. Awake finds the pools under the
 * child "SurgePooler" and the scene services, and sets the static instance. Start schedules the
 * first spawn and, in surge mode, seeds stationary powerdroids. Each Update after _nextSurgeTime
 * passes rolls random spawns (surge mode without mixer) or spawns by state, then reschedules. The
 * public Mixer methods spawn one chosen item tagged with a player stat. WaveClear slows time and
 * drops smart bombs; WaveClearCompleted restores time and can shift the baseline that
 * GetNextSurgeModeTimer uses.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using HyperSentinel.Localization;
using HyperSentinel.Mixer;

// Central location for managing all asset pools that are task specific, like Horde, Powerdroid etc...

public class SurgeManager : MonoBehaviour {
    /// <summary>
    /// Outside surge mode, Update spawns horde enemies only in Surge and alienoids only in
    /// AlienoidSurge; Single spawns nothing there but still sets its own delay. Disabled stops
    /// Update entirely.
    /// </summary>
    public enum SurgeState {
        Single,         // default state, stray enemies come at you
        Surge,          // wave clear, bring it on stage
        AlienoidSurge,  // wave clear, alienoids come on stage
        Disabled        // surge is disable, eg. destruct mode, extra lives mode
    }

    /// <summary>
    /// Setting the state does not reschedule _nextSurgeTime, so the new state's interval only
    /// applies once the pending time has passed.
    /// </summary>
    public SurgeState CurrentState {
        get { return _state; }
        set { _state = value; }
    }

    /// <summary>
    /// Assigned in Awake; if several instances exist, the last one to wake is kept.
    /// </summary>
    public static SurgeManager instance { get; set; }

    public Powerdroid PowerdroidPrefab;
    public SpinnerRocket SurgeRocket;
    public Meteorite SurgeMeteorite;
    public Hunter HunterPrefab;
	public Sentient SentientPrefab;
	public Sauceroid SauceroidPrefab;
	public Mixeroid MixeroidPrefab;

    SurgeState _state  = SurgeState.Single;

    private SoundFxPlayer _soundPlayer;
    private SentinelMotion _sentinel;
    private GameWorld _gameWorld;
    private Bounds _cameraBounds;
    private GameplayManager _gameplayManager;
    private PowerUpManager _powerUpManager;
    private PoolBuilder _hordePooler;
    private PoolBuilder _alienoidPooler;

    /// <summary>
    /// Absolute Time.time at which Update next spawns.
    /// </summary>
    private float _nextSurgeTime;
    /// <summary>
    /// Inward distance from the world's left and right edges for the two columns of initial
    /// powerdroids.
    /// </summary>
    private const float InitialPowerdroidOffset = 300.0f;

    /// <summary>
    /// WaitForSeconds counts scaled time, so at the 0.65 time scale set by WaveClear, 8 seconds
    /// last about 12.3 real seconds.
    /// </summary>
    public float WaveClearSlowTimeDuration = 8.0f;
    bool _waveClearTime = false;
    /// <summary>
    /// Subtracted from the player's CurrentTimer in GetNextSurgeModeTimer; zero until a smart-bomb
    /// wave clear sets it.
    /// </summary>
    float _waveCompletionAdjustTime = 0.0f;

    public bool IsWaveClearTime { 
		get { return _waveClearTime;} 
	}
    private bool HasNextSurgeTimeElapsed {
        get {
            if (Time.time > _nextSurgeTime) {
                return true;
            } else {
                return false;
            }
        }
    }

    // MARK: Actions

    void Awake() {
        instance = this;

        // Each pooler is matched by the name of the object it pools; a pooler whose name matches
        // neither leaves its field unset.
        var poolers = transform.Find("SurgePooler").GetComponents<PoolBuilder>();
        foreach(var pooler in poolers) {
            if(pooler._poolabeGameObject.name == "Horde") { _hordePooler = pooler; }
            if(pooler._poolabeGameObject.name == "AlienoidSurge") {_alienoidPooler = pooler; }
        }

        _gameWorld = FindObjectOfType<GameWorld>();
        _soundPlayer = AudioUtils.GetSoundFxPlayer();
        GameObject game = GameObject.FindGameObjectWithTag(HSGlobals.GameGlobals.GameObjectTags.Game);
        if(game != null) {
            _gameplayManager = game.GetComponent<GameplayManager>();
        }
        

        _powerUpManager = FindObjectOfType<PowerUpManager>();
        _sentinel = FindObjectOfType<SentinelMotion>();
    }

    void Start() {
        _cameraBounds = CameraHelper.SceneCameraBounds;
        // The first delay is computed before the switch to Surge below, so it uses the Single,
        // skill-based range, such as 6 to 8 seconds on Normal.
        _nextSurgeTime = Time.time + GetNextSurgeTime();

        if (_gameplayManager.IsSurgeMode) {
            CurrentState = SurgeState.Surge;

            GenerateInitialPowerdroids();
        }
    }

	/// <summary>
	/// Each public Mixer method forwards to a private generator with the player stat, which is
	/// stored on the spawned object when that object implements IMixerTaggable.
	/// </summary>
	public void MixerFireMeteorite(MixerPlayerStat mixerPlayer)
	{
		GenerateMeteorite(mixerPlayer);
	}

	public void MixerFireRocket(MixerPlayerStat mixerPlayer)
	{
		GenerateSpinnerRocket(mixerPlayer);
	}

	public void MixerFireHordeEnemy(MixerPlayerStat mixerPlayer) {
		GenerateHordeEnemy(mixerPlayer);
	}

	public void MixerFireHunter(MixerPlayerStat mixerPlayer) {
		GenerateHunter(mixerPlayer);
	}

	public void MixerFireSentient(MixerPlayerStat mixerPlayer) {
		GenerateSentient(mixerPlayer);
	}

	public void MixerFireSauceroid(MixerPlayerStat mixerPlayer) {
		GenerateSauceroid(mixerPlayer);
	}

	/// <summary>
	/// Returns the spawned Mixeroid, or null when MixeroidPrefab is not set.
	/// </summary>
	public Mixeroid MixerFireMixeroid(MixerPlayerStat mixerPlayer) {
		return GenerateMixeroid(mixerPlayer);
	}

	public void MixerLaunchArcStreamer(MixerPlayerStat mixerPlayer) {
		GeneratePowerDroid(HSGlobals.GameGlobals.PowerdroidTypes.ArcStreamer, mixerPlayer);
	}

	public void MixerLaunchAstroMace(MixerPlayerStat mixerPlayer){
		GeneratePowerDroid(HSGlobals.GameGlobals.PowerdroidTypes.AstroMace, mixerPlayer);
	}

	public void MixerLaunchBuddy(MixerPlayerStat mixerPlayer) {
		GeneratePowerDroid(HSGlobals.GameGlobals.PowerdroidTypes.Buddy, mixerPlayer);
	}

	public void MixerLaunchDualBeam(MixerPlayerStat mixerPlayer) {
		GeneratePowerDroid(HSGlobals.GameGlobals.PowerdroidTypes.DualBeam, mixerPlayer);
	}

	public void MixerLaunchDualLazer(MixerPlayerStat mixerPlayer) {
		GeneratePowerDroid(HSGlobals.GameGlobals.PowerdroidTypes.DualLazer, mixerPlayer);
	}

	public void MixerLaunchPlasmaRifle(MixerPlayerStat mixerPlayer) {
		GeneratePowerDroid(HSGlobals.GameGlobals.PowerdroidTypes.PlasmaRifle, mixerPlayer);
	}

    private void Update() {
        // An empty horde pool stops all timed spawning, alienoids included.
        if ((_hordePooler._poolSize == 0) || (_state == SurgeState.Disabled))
            return;

        // During the destruct sequence the timer is not pushed forward, so spawning resumes on the
        // first frame after it ends.
        if (HasNextSurgeTimeElapsed && _gameplayManager.CurrentState != GameplayManager.GameplayState.DestructSequence) {
            if (_gameplayManager.IsSurgeMode) {
                // With the mixer on, nothing spawns automatically, yet the timer below is still
                // reset.
                if(!_gameplayManager.IsMixerOn) {
					//	if no mixer is on and we're in surge mode ...
                    switch (Random.Range(0, 12)) {
                    case 0:
                    case 1:
                        GenerateMeteorite();
                        break;
                    case 2:
                        GenerateSpinnerRocket();
                        break;
                    case 3:
                        GeneratePowerUp();
                        break;
                    default:
                        GenerateHordeEnemy();
                        break;
                    }

                    // A second, independent roll of 0 to 29 adds a hunter 1 time in 30 and a
                    // sentient 1 time in 30.
                    switch (UnityEngine.Random.Range(0, 30)) {
                    case 0:
                        GenerateHunter();
                        break;
                    case 1:
                        GenerateSentient();
                        break;
                    default:
                        break;
                    }
                }

                // In surge mode the interval shrinks as the level timer grows; see
                // GetNextSurgeModeTimer.
                _nextSurgeTime = Time.time + GetNextSurgeModeTimer();
            } else {
                // 'normal' wave complete mode
                if (_state == SurgeState.Surge) {
                    GenerateHordeEnemy();
                }else if(_state == SurgeState.AlienoidSurge) {
                    GenerateAlienoidEnemy();
                }
                _nextSurgeTime = Time.time + GetNextSurgeTime();
            }
        }
    }

    /// <summary>
    /// Run as a coroutine: it slows time, drops three smart bombs and, after the wait, ends the
    /// wave clear itself unless it has already been ended.
    /// </summary>
    public IEnumerator WaveClear() {
        _waveClearTime = true;

        Time.timeScale = 0.65f;

        for (int i = 0; i < 3; i++) {
            GenerateSmartBomb();
        }

        yield return new WaitForSeconds(WaveClearSlowTimeDuration);

        // WaveClearCompleted may already have run during the wait; this check stops it from
        // running a second time.
        if (IsWaveClearTime)
            WaveClearCompleted(false);
    }

    public void WaveClearCompleted(bool didPlayerSmartBomb) {
        // Resets the time scale to 1 no matter what it was before WaveClear.
        Time.timeScale = 1.0f;
        _waveClearTime = false;

        if(didPlayerSmartBomb) {
            _soundPlayer.Play("LevelCleared", 0.0f);

            // points for double smartbomb
            _waveCompletionAdjustTime = PlayerSettingManager.Instance.Player(HSGlobals.GameGlobals.PlayerNumber).CurrentTimer - 25.0f;

            // The last argument makes DOTween ignore the time scale, so the banner appears after
            // one real second.
            DOVirtual.DelayedCall(1.0f, () => {
                _gameplayManager.AnimateMessageBanner(LocalizationManager.Instance.Value("wavecomplete"), 1.0f, ColourHelper.YellowColour);
            },true);
        }
    }

	/// <summary>
	/// Places the droid ahead of the sentinel in its facing direction, up to one camera half-width
	/// away, clamped to the world's x bounds, at a random y within the world's y bounds.
	/// </summary>
	void GeneratePowerDroid(HSGlobals.GameGlobals.PowerdroidTypes powerDroidType, MixerPlayerStat mixerPlayer = null) {
        // this is a problem if we start having powerdroids sitting in armour 'walls', not a bit issue at the moment tho...
        
        if (_sentinel == null)
            return;

        // instantiate a new powerdroid from our prefab
        Powerdroid gen = Instantiate(PowerdroidPrefab);
        gen.PowerdroidType = powerDroidType;

		// The stat is null unless the call came from a Mixer method.
		if(gen is IMixerTaggable)
			(gen as IMixerTaggable).PlayerStat = mixerPlayer;
		
        float xPosition;

        if (_sentinel.CurrentDirection == SentinelMotion.Direction.Left) {
            xPosition = _sentinel.transform.position.x - Random.Range(0, _cameraBounds.extents.x);

            if (xPosition < _gameWorld.minBounds.x)
                xPosition = _gameWorld.minBounds.x;
        } else {
            xPosition = _sentinel.transform.position.x + Random.Range(0, _cameraBounds.extents.x);

            if (xPosition > _gameWorld.maxBounds.x)
                xPosition = _gameWorld.maxBounds.x;
        }

        float yPosition = Random.Range(_gameWorld.minBounds.y, _gameWorld.maxBounds.y);

        gen.transform.position = new Vector3(xPosition, yPosition, 0.0f);
    }

    void GenerateInitialPowerdroids() {
        if(_gameplayManager.IsMixerOn)
            return;
        
        if (PowerdroidPrefab == null)
            return;

        // launch two rows
        const int rowCount = 2;
        const int colCount = 3;

        // The outer loop picks the x column (left edge plus offset, then right edge minus offset),
        // and the inner loop steps y downward.
        for (int r = 0; r < rowCount; r += 1) {
            // Example: VerticalBounds 30 gives extentSection 20, so the three droids in each
            // column sit at y 15, -5 and -25.
            float extentSection = _gameWorld.VerticalBounds * 2.0f / colCount;
            float xPosition;

            if (r == 0)
                xPosition = _gameWorld.minBounds.x + InitialPowerdroidOffset;
            else
                xPosition = _gameWorld.maxBounds.x - InitialPowerdroidOffset;

            float yPosition = (extentSection - 5.0f);

            for (int c = 0; c < colCount; c += 1) {
                var pdType = Powerdroid.GetAvailableType();
                // When no type is available the slot stays empty, but y still advances, leaving a
                // gap.
                if (pdType != HSGlobals.GameGlobals.PowerdroidTypes.None) {
                    // instantiate a new powerdroid from our prefab                
                    Powerdroid gen = Instantiate(PowerdroidPrefab);
                    gen.PowerdroidType = pdType;
                    gen.Stationary = true;
                    gen.transform.position = new Vector3(xPosition, yPosition, 0.0f);
                }

                yPosition -= extentSection;
            }
        }
    }

    void GenerateHordeEnemy(MixerPlayerStat mixerPlayer = null) {
        // get an encapsulated gameobject with methods
        GameObject newObject = _hordePooler.GetObjectFromPool();

        // A null from the pool means nothing spawns this tick.
        if (newObject != null) {
            // get the horde controller component
            Horde hordeEnemy = newObject.GetComponent<Horde>();

            if (hordeEnemy != null)
            {
				if(hordeEnemy is IMixerTaggable)
					(hordeEnemy as IMixerTaggable).PlayerStat = mixerPlayer;

				hordeEnemy._HitScore = 1;
                hordeEnemy._ExplosionType = EnemyExplosion.EnemyExplosionTypes.PurpleBlast;
                // The launch type follows the global mixer flag, not whether a player stat was
                // passed.
                hordeEnemy._launchType = _gameplayManager.IsMixerOn ? Horde.LaunchType.Mixer : Horde.LaunchType.Auto;

                hordeEnemy.Run();
            }
        }
    }

    void GenerateAlienoidEnemy() {
        // get an encapsulated gameobject with methods
        GameObject newObject = _alienoidPooler.GetObjectFromPool();

        if (newObject != null) {
            // get the alienoid controller component
            AlienoidSurge alienEnemy = newObject.GetComponent<AlienoidSurge>();

            if (alienEnemy != null) {
                // assign score and explosion type
                alienEnemy._HitScore = 1;
                alienEnemy._ExplosionType = EnemyExplosion.EnemyExplosionTypes.StarRed;
                alienEnemy.Run();
            }
        }
    }

    void GenerateSpinnerRocket(MixerPlayerStat mixerPlayer = null) {
        // instantiate a new rocket from our prefab
        SpinnerRocket gen = Instantiate(SurgeRocket);

        // The enemy's type and movement are left to Run; only the mixer tag and the launch type
        // are set here.
        if (gen != null)
		{
			if(gen is IMixerTaggable)
				(gen as IMixerTaggable).PlayerStat = mixerPlayer;
				
            gen._launchType = _gameplayManager.IsMixerOn ? SpinnerRocket.LaunchType.Mixer : SpinnerRocket.LaunchType.Auto;
            gen.Run();
        }
    }

    void GenerateMeteorite(MixerPlayerStat mixerPlayer = null) {
        // instantiate a new meteorite from our prefab
        Meteorite gen = Instantiate(SurgeMeteorite);

        if (gen != null)
		{
			if(gen is IMixerTaggable)
				(gen as IMixerTaggable).PlayerStat = mixerPlayer;
				
            gen.Run();
		}
    }

    /// <summary>
    /// Logs and skips when no PowerUpManager was found in Awake.
    /// </summary>
    void GeneratePowerUp() {
        if (_powerUpManager == null) {
            Debug.Log("_powerUpManager not defined");
            return;
        }

        _powerUpManager.DropSurgePowerUp();
    }

    void GenerateSmartBomb() {
        if (_powerUpManager == null) {
            Debug.Log("_powerUpManager not defined");
            return;
        }

        _powerUpManager.DropSurgeSmartBomb();
    }

	/// <summary>
	/// These drop one named prefab from the PowerUpManager, passing the player stat along.
	/// </summary>
	public void MixerDropPowerUpScore(MixerPlayerStat mixerPlayer = null) {
		_powerUpManager.DropPowerUpByPrefab(_powerUpManager.PowerUpScore, mixerPlayer);
	}

	public void MixerDropPowerUpEnergy(MixerPlayerStat mixerPlayer = null) {
		_powerUpManager.DropPowerUpByPrefab(_powerUpManager.PowerUpEnergy, mixerPlayer);
	}

	public void MixerDropPowerUpInvincible(MixerPlayerStat mixerPlayer = null) {
		_powerUpManager.DropPowerUpByPrefab(_powerUpManager.PowerUpInvincible, mixerPlayer);
	}

	public void MixerDropPowerUpSmartBomb(MixerPlayerStat mixerPlayer = null) {
		_powerUpManager.DropPowerUpByPrefab(_powerUpManager.PowerUpSmartBomb, mixerPlayer);
	}

    void GenerateHunter(MixerPlayerStat mixerPlayer = null) {
        if (HunterPrefab == null)
            return;

        // Without the mixer, only one hunter may exist at a time, so a spawn is skipped while any
        // Hunter is in the scene. With the mixer, several may exist.
        if( ! _gameplayManager.IsMixerOn ) {
            if(FindObjectOfType<Hunter>())
                return;
        }

        // instantiate a new hunter from our prefab
        Hunter gen = Instantiate(HunterPrefab);
		if(gen is IMixerTaggable)
			(gen as IMixerTaggable).PlayerStat = mixerPlayer;

        float xPosition;

        if (_sentinel.CurrentDirection == SentinelMotion.Direction.Left) {
            // The x is up to a full camera width ahead of the sentinel, not clamped to the world,
            // and y spans ±VerticalBounds.
            xPosition = _sentinel.transform.position.x - Random.Range(0, _cameraBounds.extents.x * 2.0f);
        } else {
            xPosition = _sentinel.transform.position.x + Random.Range(0, _cameraBounds.extents.x * 2.0f);
        }

        float yPosition = Random.Range(-_gameWorld.VerticalBounds, _gameWorld.VerticalBounds);

        gen.transform.position = new Vector3(xPosition, yPosition, 0.0f);

        // animate entry
        StartCoroutine(AnimateSpecialEnemyEntry(gen.GetComponentInChildren<SpriteRenderer>(), 2.0f, 0.0f));
    }

    void GenerateSentient(MixerPlayerStat mixerPlayer = null) {
        if (SentientPrefab == null)
            return;

        // Same one-at-a-time rule as hunters when the mixer is off.
        if (!_gameplayManager.IsMixerOn)
        {
            if (FindObjectOfType<Sentient>())
                return;
        }

        // instantiate a new sentient from our prefab
        Sentient gen = Instantiate(SentientPrefab);

        // The mixer stat goes on the Armour component, not on the Sentient itself; the same holds
        // for sauceroids and mixeroids.
        Armour armour = gen.GetComponent<Armour>();
        if(armour != null)
        {
            if(armour is IMixerTaggable)
                (armour as IMixerTaggable).PlayerStat = mixerPlayer;
        }	

        float xPosition;

        if (_sentinel.CurrentDirection == SentinelMotion.Direction.Left) {
            xPosition = _sentinel.transform.position.x - Random.Range(0, _cameraBounds.extents.x * 2.0f);
        } else {
            xPosition = _sentinel.transform.position.x + Random.Range(0, _cameraBounds.extents.x * 2.0f);
        }

        float yPosition = Random.Range(-_gameWorld.VerticalBounds, _gameWorld.VerticalBounds);

        gen.transform.position = new Vector3(xPosition, yPosition, 0.0f);

        // animate entry
        StartCoroutine(AnimateSpecialEnemyEntry(gen.GetComponentInChildren<SpriteRenderer>(), 2.0f, 0.0f));
    }

    /// <summary>
    /// Unlike hunters and sentients, sauceroids have no one-at-a-time check.
    /// </summary>
    void GenerateSauceroid(MixerPlayerStat mixerPlayer = null) {
        if (SauceroidPrefab == null)
            return;

        // instantiate a new sauceroid from our prefab
        Sauceroid gen = Instantiate(SauceroidPrefab);

        Armour armour = gen.GetComponent<Armour>();
        if(armour != null)
        {
            if(armour is IMixerTaggable)
                (armour as IMixerTaggable).PlayerStat = mixerPlayer;
        }	

        float xPosition;

        if (_sentinel.CurrentDirection == SentinelMotion.Direction.Left) {
            xPosition = _sentinel.transform.position.x - Random.Range(0, _cameraBounds.extents.x * 2.0f);
        }
        else {
            xPosition = _sentinel.transform.position.x + Random.Range(0, _cameraBounds.extents.x * 2.0f);
        }

        float yPosition = Random.Range(-_gameWorld.VerticalBounds, _gameWorld.VerticalBounds);

        gen.transform.position = new Vector3(xPosition, yPosition, 0.0f);

        // animate entry
        StartCoroutine(AnimateSpecialEnemyEntry(gen.GetComponentInChildren<SpriteRenderer>(), 2.0f, 0.0f));
    }

    Mixeroid GenerateMixeroid(MixerPlayerStat mixerPlayer = null) {
        if (MixeroidPrefab == null)
            return null;

        // instantiate a new mixeroid from our prefab
        Mixeroid gen = Instantiate(MixeroidPrefab);

        Armour armour = gen.GetComponent<Armour>();
        if(armour != null)
        {
            if(armour is IMixerTaggable)
                (armour as IMixerTaggable).PlayerStat = mixerPlayer;
        }	

        float xPosition;

        // Mixeroids appear closer than other special enemies, within three quarters of a camera
        // half-width.
        if (_sentinel.CurrentDirection == SentinelMotion.Direction.Left)
            xPosition = _sentinel.transform.position.x - Random.Range(0, _cameraBounds.extents.x * 0.75f);
        else
            xPosition = _sentinel.transform.position.x + Random.Range(0, _cameraBounds.extents.x * 0.75f);

        float yPosition = Random.Range(-_gameWorld.VerticalBounds, _gameWorld.VerticalBounds);

        gen.transform.position = new Vector3(xPosition, yPosition, 0.0f);

        // animate entry
        StartCoroutine(AnimateSpecialEnemyEntry(gen.GetComponentInChildren<SpriteRenderer>(), 2.0f, 0.0f));
        return gen;
    }

    /// <summary>
    /// Delay in seconds for the state's next spawn. Disabled returns 99999, and any skill level not
    /// listed keeps the default of 10.
    /// </summary>
    float GetNextSurgeTime() {
        float nextSurge = 10.0f;

        switch (_state) {
        case SurgeState.Disabled:
            nextSurge = 99999f;
            break;

        case SurgeState.Single:

            switch (PlayerSettingManager.Instance.Player(HSGlobals.GameGlobals.PlayerNumber).SkillLevel)
            {
                case HSGlobals.GameGlobals.SkillLevel.Normal:
                case HSGlobals.GameGlobals.SkillLevel.QALevels:
                case HSGlobals.GameGlobals.SkillLevel.QALevelPlusInvincible:
                    nextSurge = UnityEngine.Random.Range(6.0f, 8.0f);
                    break;

                case HSGlobals.GameGlobals.SkillLevel.Hard:
                    nextSurge = UnityEngine.Random.Range(4.0f, 6.0f);
                    break;

                case HSGlobals.GameGlobals.SkillLevel.Retrogamer:
                    nextSurge = UnityEngine.Random.Range(2.0f, 4.0f);
                    break;
            }

            break;

        case SurgeState.Surge:
            nextSurge = UnityEngine.Random.Range(0.2f, 0.5f);
            break;

        case SurgeState.AlienoidSurge:
            nextSurge = UnityEngine.Random.Range(0.5f, 0.75f);
            break;
        }

        return nextSurge;
    }

    float GetNextSurgeModeTimer() {
        // Example: a level timer of 36 gives howfar 1 and a range of 0.1 to 1.0. From 64.8 upward
        // the maximum is clamped at 0.2. A negative level timer raises the maximum above 2.
        float levelTimer = PlayerSettingManager.Instance.Player(HSGlobals.GameGlobals.PlayerNumber).CurrentTimer - _waveCompletionAdjustTime;

        float maxValue = 2.0f;

        float howfar = levelTimer / 6.0f / 6.0f;        // 36

        maxValue -= howfar;     // faster at end of wave

        if(maxValue < 0.2f) {
            maxValue = 0.2f;
        }

        return UnityEngine.Random.Range(0.1f, maxValue);
    }

    /// <summary>
    /// Shows a scaled burst at the new enemy's renderer with a sound, and then removes it.
    /// </summary>
    IEnumerator AnimateSpecialEnemyEntry(SpriteRenderer enemyRenderer, float scale, float delay) {
        yield return new WaitForSeconds(delay);

        GameObject parentScaleObject;

        GroundExplosion explosionObject = GroundExplosion.CreateExplosion(enemyRenderer, GroundExplosion.ParticleAnimationType.Circle, false, 1.0f);

        // parent our explosion, so we scale it, not sure why Unity does not have an easy was of scaling these guy
        parentScaleObject = new GameObject();
        parentScaleObject.name = "ExplosionParentScaler";
        parentScaleObject.transform.position = explosionObject.transform.position;
        parentScaleObject.transform.localScale = new Vector2(scale, scale);
        explosionObject.transform.parent = parentScaleObject.transform;
        explosionObject.transform.localPosition = new Vector2(0.0f, 0.0f);
        parentScaleObject.SetActive(true);

        // sound
        _soundPlayer.Play("SurgeDread");

        // some dwell time
        yield return new WaitForSeconds(1.0f);

        // A Unity object that was already destroyed compares equal to null, so this skips a second
        // Destroy.
        if (parentScaleObject != null)
            Destroy(parentScaleObject);
    }
}
