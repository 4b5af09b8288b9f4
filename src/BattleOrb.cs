/*
 * Runs a boss orb that enters the screen, loops around a closed path, reacts to each hit and plays
 * a staged explosion when destroyed. MoveIntoView tweens the orb to y = 0 and then starts an
 * endless Catmull-Rom loop, whose shape is mirrored by the direction set through SetDirection.
 * Each hit scores, flashes, updates the gauge, may spawn two sentients at half damage and, in boss
 * run mode, scatters bonus power-ups at each tenth of damage. Destruction sets _isExploding, stops
 * the loop and runs Explode, which chains smoke, a white curtain flash and the final blast before
 * removal.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using HSGlobals;
using HyperSentinel.Controller;

public class BattleOrb : MonoBehaviour {
    public GameObject ExplosionBeamPrefab;
	public ExplosionEffect _explosionCirclePrefab;
	public GameObject _sentientPrefab;
	private GameObject _body;
	private GameObject _beamL;
    private GameObject _beamR;
	private Armour _armour;
    private ScoreHandler _scoreHandler;
    private TargetHandler _targetHandler;
	private SoundFxPlayer _soundPlayer;
    private EnemyGauge _enemyGauge;
    private SpriteRenderer _renderer;
    private GameplayManager _gameplayManager;
    private _2dxFX_Color _colourMask;
    private CurtainRender _curtainRender;
    private GameCamera _gameCamera;
    private Sequence _moveSequence;
	private GameGlobals.HorizontalDirection _moveDirection;
    /// <summary>
    /// Set once destruction begins; OnTakeDamage and OnDestroyed both return early while it is
    /// true, so late hits and repeated destruction are ignored.
    /// </summary>
    private bool _isExploding = false;
    public float _moveTime = 3.5f;
    public float _moveCircleDiameter = 75f;
    public int HitScore = 2;

    public bool IsDestroyed => _armour.destroyed;

    void Awake() {
		// Find child refs
		foreach (Transform child in this.transform) {
			// Only direct children are searched, and _body must be found here because the renderer
			// and colour mask lookups below read from it.
			if (child.name == "Body") {
				_body = child.gameObject;
			}
		}

        // Get object references
        _soundPlayer = AudioUtils.GetSoundFxPlayer();
        _scoreHandler = FindObjectOfType<ScoreHandler>();
        _targetHandler = FindObjectOfType<TargetHandler>();
        _armour = GetComponent<Armour>();
        _enemyGauge = GetComponent<EnemyGauge>();
        _renderer = _body.GetComponent<SpriteRenderer>();
        _colourMask = _body.GetComponent<_2dxFX_Color>();
        var curtains = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.Curtains);
        if (curtains != null) {
            _curtainRender = curtains.GetComponentInChildren<CurtainRender>();
        }

        var mainCamera = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.MainCamera);
        if (mainCamera != null) {
            _gameCamera = mainCamera.GetComponent<GameCamera>();
        }

        var game = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.Game);
        if (game != null) {
            _gameplayManager = game.GetComponent<GameplayManager>();
        }
    }
	
	void Start () {
        _isExploding = false;
        // No sequence exists yet at start, so MoveStop returns without doing anything.
        SetNewMoveState(MoveState.Stationary);
	}

    /// <summary>
    /// Runs after movement and tweens have updated for the frame, so the gauge follows the orb's
    /// final position.
    /// </summary>
    void LateUpdate() {
        if (_enemyGauge != null) {
            _enemyGauge.UpdatePosition(gameObject.transform.position);
        }
    }

	/// <summary>
	/// flipX is only ever set to true here, so for any other direction the sprite keeps its
	/// existing flip; the stored direction also mirrors the circle path.
	/// </summary>
	public void SetDirection(GameGlobals.HorizontalDirection direction) {
		_moveDirection = direction;
		// Face correct direction
		if (_renderer != null) {
			if (direction == GameGlobals.HorizontalDirection.Right) {
				_renderer.flipX = true;
			}
		}
	}

    public void MoveIntoView() {
        SetNewMoveState(MoveState.MoveIntoView);
    }

    private enum MoveState { Stationary, MoveIntoView, MoveCircle};
    private void SetNewMoveState(MoveState newState) {
        switch (newState) {
            case MoveState.Stationary:
                MoveStop();
                break;
            case MoveState.MoveIntoView:
                MoveToCentreLine();
                break;
            case MoveState.MoveCircle:
                MoveCircle();
                break;
        }
    }

    private void MoveStop() {
        if (_moveSequence == null) {
            return;
        }
        _moveSequence.Kill();
    }

    private void MoveToCentreLine() {
        // Only the vertical position changes. SetLink ties the tween to this GameObject so
        // destroying the orb kills it, and on completion MoveCircle starts from wherever the orb
        // ended up.
        transform.DOMoveY(0, _moveTime)
            .SetLink(gameObject)
            .OnComplete(() => {
                SetNewMoveState(MoveState.MoveCircle);
            });
    }

    /// <summary>
    /// Builds four waypoints relative to the current position, offset by _moveCircleDiameter signed
    /// by direction. For Right with 75, starting at (0, 0), they are (75, 37.5), (112.5, 0), (75,
    /// -37.5) and back to (0, 0). For Left the signs flip, giving (-75, -37.5), (-112.5, 0), (-75,
    /// 37.5), (0, 0).
    /// </summary>
    private void MoveCircle() {
        // Create path points
        var pathPoints = new System.Collections.Generic.List<Vector3>();
        var xPosition = transform.position.x;
        var yPosition = transform.position.y;
        var zPosition = transform.position.z;
        var horizontalMod = _moveDirection == GameGlobals.HorizontalDirection.Right ? 1f : -1f;
        var moveRadius = _moveCircleDiameter * horizontalMod;

        xPosition += moveRadius * 1f;
        yPosition += moveRadius * 0.5f;
        pathPoints.Add(new Vector3(xPosition, yPosition, zPosition));

        xPosition += moveRadius * 0.5f;
        yPosition -= moveRadius * 0.5f;
        pathPoints.Add(new Vector3(xPosition, yPosition, zPosition));

        xPosition -= moveRadius * 0.5f;
        yPosition -= moveRadius * 0.5f;
        pathPoints.Add(new Vector3(xPosition, yPosition, zPosition));

        xPosition -= moveRadius * 1f;
        yPosition += moveRadius * 0.5f;
        pathPoints.Add(new Vector3(xPosition, yPosition, zPosition));

        // Animate movement
        _moveSequence = DOTween.Sequence();
        // SetOptions(true) closes the path, InOutSine slows the orb at each end of a lap, and
        // SetLoops(-1) repeats it until MoveStop kills the sequence.
        _moveSequence
            .Append(transform.DOPath(pathPoints.ToArray(), _moveTime, PathType.CatmullRom, PathMode.Full3D, 10).SetOptions(true).SetEase(Ease.InOutSine))
           .SetLoops(-1);
    }

    private void OnTakeDamage() {
        if (_isExploding) {
            return;
        }

        // During a boss battle every single hit credits the multiplier with 1, in addition to
        // HitScore per hit.
        if (_gameplayManager.CurrentState == GameplayManager.GameplayState.BossBattle) {
            // Update multiplier for each hit
            PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber)
                .CurrentMultiplier.TargetDestroyed(1);
        }

        if (_scoreHandler != null) {
            _scoreHandler.UpdateScore(HitScore);
        }

        _soundPlayer.Play("Thud");

        // Animation
        AnimateHitExplosion();

        // Flash
        StartCoroutine(AnimateHit(0.2f));

        // Update health bar
        if (_enemyGauge != null) {
            _enemyGauge.Display(_renderer.bounds, _armour.damagePercent);
        }

        // Check create sentient
        CheckSpawnSentient();

        // Boss Run bonus
        if (_gameplayManager.IsBossRunMode && _armour.damagePercent < 100 && _armour.damagePercent % 10 == 0) {
            GenerateBossRunBonus((int) (_armour.damagePercent * 0.1f));
        }
    }

    private void GenerateBossRunBonus(int valueLevel) {
        // Integer Random.Range excludes the maximum, so 2 to 6 bonus power-ups appear, each
        // carrying the level as its bouncing score.
        var amount = Random.Range(2, 7);
        for (int i = 0; i < amount; i++) {
            var powerUpObj = SpriteHelper.CreateGameObjectFromPrefabResource((GameGlobals.PrefabPaths.PowerUps + "PowerUp-Bonus"), transform.position);
            var powerUp = powerUpObj.GetComponent<PowerUp>();
            powerUp.BouncingPowerUp = true;
            powerUp.AllowCollectionDelay = 0.1f;
            powerUp.SetBossRunBouncingScore(valueLevel);
            powerUp.ApplyImpulse(500f, 2000f); // upward impulse
            powerUp.SetTimeout(7f);
        }

        // Only levels 6 to 9 can reach here, and then there is a one-in-three chance of an extra
        // mega bonus.
        if (valueLevel > 5 && Random.Range(0, 3) == 0) {
            // additional bonus for bigger values
            GenerateMegaBonus();
        }
    }

    /// <summary>
    /// Spawns one mega bonus at the orb, with a smaller upward impulse and a longer timeout than
    /// the regular bonus.
    /// </summary>
    public void GenerateMegaBonus() {
        var powerUpObj = SpriteHelper.CreateGameObjectFromPrefabResource((GameGlobals.PrefabPaths.PowerUps + "PowerUp-Mega-Bonus"), transform.position);
        var powerUp = powerUpObj.GetComponent<PowerUp>();
        powerUp.BouncingPowerUp = true;
        powerUp.AllowCollectionDelay = 0.1f;
        powerUp.SetBouncingScore1000();
        powerUp.ApplyImpulse(500f, 1000f); // upward impulse
        powerUp.SetTimeout(10f);
    }

    private void CheckSpawnSentient() {
		if (_sentientPrefab == null) {
			return;
		}

		// The cast truncates, so any damage from 50 up to just below 51 spawns two sentients at
		// the orb's x, one at y = 125 and one at y = -125.
		if ((int) _armour.damagePercent == 50) {
            var sentient = Instantiate(_sentientPrefab);
			sentient.transform.position = new Vector3(transform.position.x, 125f, 0f);
            var sentient2 = Instantiate(_sentientPrefab);
			sentient2.transform.position = new Vector3(transform.position.x, -125f, 0f);
		}
	}

    /// <summary>
    /// Notifies the target handler only during a boss battle; the object itself is removed later by
    /// Explode, not here.
    /// </summary>
    private void OnDestroyed() {
        if (_isExploding) {
            return;
        }

        _isExploding = true;

        if (_gameplayManager.CurrentState == GameplayManager.GameplayState.BossBattle && _targetHandler != null) {
            _targetHandler.TargetDestroyed();
        }

        // Stop move
        MoveStop();

        // EXPLOSION
        StartCoroutine(Explode());

        // send event
        GameGlobals.gameEvent.SendEnemyDestroyedEvent(transform.position, EntityType.BattleOrb);
    }

    /// <summary>
    /// Shows the colour mask for animTime seconds as a hit flash; without the mask component there
    /// is no flash.
    /// </summary>
    private IEnumerator AnimateHit(float animTime) {
        if (_colourMask == null) {
            yield break;
        }

        _colourMask.enabled = true;
        yield return new WaitForSeconds(animTime);
        _colourMask.enabled = false;
    }

    private void AnimateHitExplosion() {
        // Half of all hits get no extra effect, and the rest spawn one or two random small
        // effects, since Random.Range(1, 3) returns 1 or 2.
        if (Random.Range(0, 2) == 0) {
            return;
        }
        var targetRenderer = _renderer;
        var loops = Random.Range(1, 3);
        for (var i = 0; i < loops; i++) {
            switch (Random.Range(0, 3)) {
                case 0:
                    GroundExplosion.CreateExplosion(targetRenderer, GroundExplosion.ParticleAnimationType.SingleRed, true, 1f);
                    break;
                case 1:
                    GroundExplosion.CreateExplosion(targetRenderer, GroundExplosion.ParticleAnimationType.Smoke, true, 1f);
                    break;
                case 2:
                    GroundExplosion.CreateExplosion(targetRenderer, GroundExplosion.ParticleAnimationType.Smoke3, true, 1f);
                    break;
            }
        }
    }

    /// <summary>
    /// Timeline: twenty large effects, a 0.5 second pause, a 0.1 second white curtain fade-out, a
    /// 0.1 second wait, then the fade-in, the final blast and removal.
    /// </summary>
    private IEnumerator Explode() {
        // Destruction explosion
        AnimateExpliosionSet(_renderer, 20);

        yield return new WaitForSeconds(0.5f);

        if (_curtainRender != null) {
            _curtainRender.FadeOut(0.1f, 0.75f, ColourHelper.WhiteColour);
        }

        yield return new WaitForSeconds(0.1f);

        if (_curtainRender != null) {
            _curtainRender.FadeIn(0.1f);
        }

        AnimateExplosionEnd();
        Destroy(_beamL);
        Destroy(_beamR);
        // Destroy takes effect at the end of the frame, so the gauge call below still runs, with the
        // same null check as in AnimateExplosionEnd.
        Destroy(gameObject);

        if (_enemyGauge != null) {
            _enemyGauge.Destroy();
        }
    }

    private void AnimateExpliosionSet(SpriteRenderer targetRenderer, int loops) {
        for (var i = 0; i < loops; i++) {
            switch (Random.Range(0, 3)) {
                case 0:
                    GroundExplosion.CreateExplosion(targetRenderer, GroundExplosion.ParticleAnimationType.Smoke3, true, 4f);
                    break;
                case 1:
                    GroundExplosion.CreateExplosion(targetRenderer, GroundExplosion.ParticleAnimationType.FireSmall, true, 4f);
                    break;
                case 2:
                    GroundExplosion.CreateExplosion(targetRenderer, GroundExplosion.ParticleAnimationType.HunterHit, true, 4f);
                    break;
            }
        }
    }

    /// <summary>
    /// Adds a red circle scaling from 0 to 1.5 over 0.75 seconds, a star explosion, sound, a camera
    /// shake of 12, shattering of the body sprite and an extreme controller vibration.
    /// </summary>
    private void AnimateExplosionEnd() {
        // Red flash
        var explosionCircle = Instantiate(_explosionCirclePrefab);
        explosionCircle.transform.position = transform.position;
        var animator = explosionCircle.GetComponent<ExplosionCircleBlastAnimator>();
        animator.CircleColour = ColourHelper.RedColour;
        animator.ScaleXDuration = 0.75f;
        animator.ScaleYDuration = 0.75f;
        animator.ScaleXFrom = 0.0f;
        animator.ScaleYFrom = 0.0f;
        animator.ScaleXTo = 1.5f;
        animator.ScaleYTo = 1.5f;
        animator.Animate();

        EnemyExplosion.Create(transform, EnemyExplosion.EnemyExplosionTypes.StarRed);
        _soundPlayer.Play("Explosion3");
        if (_gameCamera != null) {
            _gameCamera.Shake(12f);
        }

        Explodable explodable = null;
        if (_body != null) {
            explodable = _body.transform.GetComponent<Explodable>();
        }
        if (explodable != null) {
            explodable.explode(true, true);
        }

        // Controller
        ControllerHelper.Base().VibrateStart(VibrateIntensity.Extreme);

        // Remove IMMEDIATELY
        Destroy(gameObject);
        if (_enemyGauge != null) {
            _enemyGauge.Destroy();
        }

        // Remove explosion circle after delay
        DOVirtual.DelayedCall(0.5f, () => {
            Destroy(explosionCircle.gameObject);
        });
    }
}
