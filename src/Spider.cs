/*
 * Moves an enemy in separate horizontal and vertical DOTween legs, and each leg picks a new random
 * target when it completes. Every frame the Body and Shadow children turn toward the combined
 * destination. OnTakeDamage flashes a colour mask. OnDestroyed stops the movement, fires two red
 * beams, notifies the SpiderManager and raises an enemy-destroyed event. Then, 0.5 seconds later,
 * it spawns the explosion, adds score and destroys the object. In boss-run mode it also drops
 * bouncing bonus pickups.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

/// <summary>
/// Spider handles an individual spider enemy: its movement, damage and explosion.
/// </summary>
public class Spider : MonoBehaviour
{	
	public GameObject ExplosionBeamPrefab;	
	public SpiderManager TheSpiderManager;
    /// <summary>
    /// A leg's duration is scaled by the distance it covers, and MinXMoveDistance bounds the
    /// absolute target coordinate rather than the distance from the current position.
    /// </summary>
    public float MinXMoveDuration = 15f;
    public float MaxXMoveDuration = 20f;
    public float MinXMoveDistance = 50f;
    public float MinYMoveDuration = 3f;
    public float MaxYMoveDuration = 6f;
    public float MinYMoveDistance = 20f;
    public int HitScore = 1;
    public EnemyExplosion.EnemyExplosionTypes _ExplosionType = EnemyExplosion.EnemyExplosionTypes.StarRed;

	private GameObject _body;
    private GameObject _shadow;
    private GameObject _beamL;
    private GameObject _beamR;
    private GameplayManager _gameplayManager;
    private GameWorld _gameWorld;
    private Armour _armour;
    private ScoreHandler _scoreHandler;
    private SoundFxPlayer _soundPlayer;
    private _2dxFX_Color _colourMask;
    /// <summary>
    /// Set once in OnDestroyed; after that, rotation, hit flashes and further destruction handling
    /// are skipped.
    /// </summary>
    private bool _isExploding;
    private float _destinationX;
    private float _destinationY;
    private Tweener _moveX;
    private Tweener _moveY;    

    /// <summary>
    /// Needs the Armour component found in Awake.
    /// </summary>
    public bool IsDestroyed
    {
        get
        {
            return _armour.destroyed;
        }
    }

    void Awake()
	{					
		foreach(Transform child in transform)
        {
            if (child.name == "Body")
            {
                _body = child.gameObject;
            }

            if (child.name == "Shadow")
            {
                _shadow = child.gameObject;
            }
        }

        GameObject go = GameObject.FindGameObjectWithTag(HSGlobals.GameGlobals.GameObjectTags.Game);
		if (go != null) 
		{
            _gameplayManager = go.GetComponent<GameplayManager>();
        }

        // SetNewDirectionX and SetNewDirectionY use this from Start onward, so a GameWorld must
        // exist in the scene.
        _gameWorld = FindObjectOfType<GameWorld>();
        _soundPlayer = AudioUtils.GetSoundFxPlayer();
        _scoreHandler = FindObjectOfType<ScoreHandler>();
        _armour = GetComponent<Armour>();
        // The mask may not be found yet; AnimateHit looks again a frame later.
        _colourMask = _body.GetComponent<_2dxFX_Color>();
    }
	
	void Start()
	{
        _isExploding = false;
        // Each axis chains its own legs through its completion callback, so horizontal and
        // vertical targets change independently.
        SetNewDirectionX();
        SetNewDirectionY();
    }

    void Update()
    {
        if (_isExploding)
        {
            return;
        }

        RotateToLocation(new Vector3(_destinationX, _destinationY));        
    }

    private void SetNewDirectionX()
    {
        float durationX = Random.Range(MinXMoveDuration, MaxXMoveDuration);

        HSGlobals.GameGlobals.HorizontalDirection direction = HSGlobals.GameGlobals.HorizontalDirection.Left;
        // Check whether we are close to the boundary between the center and the left/right boundaries,
        // if so then move towards the center rather than away.
        if (transform.position.x >= _gameWorld.maxBounds.x * 0.25f)
        {
            direction = HSGlobals.GameGlobals.HorizontalDirection.Left;
        }
        else if (transform.position.x <= -(Mathf.Abs(_gameWorld.minBounds.x) * 0.25f))
        {
            direction = HSGlobals.GameGlobals.HorizontalDirection.Right;
        }
        else
        {
            direction = (HSGlobals.GameGlobals.HorizontalDirection)Random.Range(0, 2);
        }

        float toLocationX = 0;
        if (direction == HSGlobals.GameGlobals.HorizontalDirection.Right)
        {
            // The target is an absolute coordinate in [0, maxBounds.x), raised to at least
            // MinXMoveDistance from the centre line.
            toLocationX = Random.Range(0, _gameWorld.maxBounds.x);
            if (toLocationX < MinXMoveDistance)
            {
                toLocationX = MinXMoveDistance;
            }

            // Rolling 18 seconds and moving from x = -100 to 200 in a world 800 wide gives 18 *
            // 300 / 800 = 6.75 seconds, so speed stays similar across leg lengths.
            durationX = durationX * (Mathf.Abs(toLocationX - transform.position.x) / _gameWorld.width);
        }
        else
        {
            toLocationX = Random.Range(0, Mathf.Abs(_gameWorld.minBounds.x));
            if (toLocationX < MinXMoveDistance)
            {
                toLocationX = MinXMoveDistance;
            }

            // Left targets mirror the right-side range below zero.
            toLocationX = -toLocationX;
            durationX = durationX * (Mathf.Abs(transform.position.x - toLocationX) / _gameWorld.width);
        }

        MoveToLocationX(toLocationX, durationX);
    }

    private void SetNewDirectionY()
    {
        float durationY = Random.Range(MinYMoveDuration, MaxYMoveDuration);

        HSGlobals.GameGlobals.VerticalDirection direction = HSGlobals.GameGlobals.VerticalDirection.Down;
        // Check whether we are close to the boundary between the center and the top/bottom boundaries,
        // if so then move towards the center rather than away.
        if (transform.position.y >= _gameWorld.maxBounds.y * 0.25f)
        {
            direction = HSGlobals.GameGlobals.VerticalDirection.Down;
        }
        else if (transform.position.y <= -(Mathf.Abs(_gameWorld.minBounds.y) * 0.25f))
        {
            direction = HSGlobals.GameGlobals.VerticalDirection.Up;
        }
        else
        {
            direction = (HSGlobals.GameGlobals.VerticalDirection)Random.Range(0, 2);
        }

        float toLocationY = 0;
        if (direction == HSGlobals.GameGlobals.VerticalDirection.Up)
        {
            toLocationY = Random.Range(0, _gameWorld.maxBounds.y);
            if (toLocationY < MinYMoveDistance)
            {
                toLocationY = MinYMoveDistance;
            }

            // The vertical span is taken as twice VerticalBounds instead of the world width.
            durationY = durationY * (Mathf.Abs(toLocationY - transform.position.y) / (_gameWorld.VerticalBounds *2));
        }
        else
        {
            toLocationY = Random.Range(0, Mathf.Abs(_gameWorld.minBounds.y));
            if (toLocationY < MinYMoveDistance)
            {
                toLocationY = MinYMoveDistance;
            }

            toLocationY = -toLocationY;
            durationY = durationY * (Mathf.Abs(transform.position.y - toLocationY) / (_gameWorld.VerticalBounds * 2));
        }

        MoveToLocationY(toLocationY, durationY);
    }

    void MoveToLocationX(float xLocation, float duration)
    {
        _destinationX = xLocation;

        // Horizontal legs move at constant speed, while vertical legs use InSine and so start slow
        // and speed up.
        _moveX = transform.DOMoveX(xLocation, duration).SetEase(Ease.Linear).OnComplete(() =>
        {
            // The next leg begins from wherever this one ended; MoveStop kills the tweens and ends
            // both chains.
            SetNewDirectionX();
        });
    }

    void MoveToLocationY(float yLocation, float duration)
    {
        _destinationY = yLocation;

        _moveY = transform.DOMoveY(yLocation, duration).SetEase(Ease.InSine).OnComplete(() =>
        {
            SetNewDirectionY();
        });
    }

    void MoveStop()
    {
        if (_moveX != null)
        {
            _moveX.Kill();
        }

        if (_moveY != null)
        {
            _moveY.Kill();
        }
    }    

    private void RotateToLocation(Vector3 toLocation)
    {
        var rotateTime = 0.3f;
        var offsetAngle = 0f;

        if (_body != null)
        {
            // This is called every frame with the latest destination, so the facing follows each
            // new target.
            SpriteHelper.RotateToLocationTween(_body.transform, toLocation, rotateTime, offsetAngle, RotateMode.Fast);
        }

        if (_shadow != null)
        {
            SpriteHelper.RotateToLocationTween(_shadow.transform, toLocation, rotateTime, offsetAngle, RotateMode.Fast);
        }        
    }

    void OnTakeDamage()
	{
        if (_isExploding)
        {
            return;
        }

        _soundPlayer.Play("Thud");
        // Flashes the colour mask for 0.2 seconds.
        StartCoroutine(AnimateHit(0.2f));
    }

    void OnDestroyed()
	{
        if (_isExploding)
        {
            return;
        }

        _isExploding = true;
        Explode();
        // The event fires at once, half a second before the explosion and score.
        HSGlobals.GameGlobals.gameEvent.SendEnemyDestroyedEvent(transform.position, EntityType.Spider);

        // Requires a GameplayManager found in Awake.
        if (_gameplayManager.IsBossRunMode)
        {
            // Level 5 gives bonus pickups only; the mega-bonus roll needs a level above 5.
            GenerateBossRunBonus(5);
        }
    }

    void GenerateBossRunBonus(int valueLevel)
    {
        // Integer Range excludes the upper bound, so this is 1 or 2 coins.
        int coinCount = Random.Range(1, 3);

        for (int index = 0; index < coinCount; index++)
        {
            var go = SpriteHelper.CreateGameObjectFromPrefabResource(HSGlobals.GameGlobals.PrefabPaths.PowerUps + "PowerUp-Bonus", transform.position);
            var powerUp = go.GetComponent<PowerUp>();
            powerUp.BouncingPowerUp = true;
            powerUp.AllowCollectionDelay = 0.1f;
            powerUp.SetBossRunBouncingScore(valueLevel);
            powerUp.ApplyImpulse(500, 2000);
            powerUp.SetTimeout(7f);
        }

        if (valueLevel > 5)
        {
            // Values 0 to 5, so a mega bonus has a one-in-six chance.
            var generateMegaBonus = Random.Range(0, 6);
            if (generateMegaBonus == 0)
            {
                GenerateMegaBonus();
            }
        }
    }

    public void GenerateMegaBonus()
    {
        var go = SpriteHelper.CreateGameObjectFromPrefabResource(HSGlobals.GameGlobals.PrefabPaths.PowerUps + "PowerUp-Mega-Bonus", transform.position);
        var powerUp = go.GetComponent<PowerUp>();
        powerUp.BouncingPowerUp = true;
        powerUp.AllowCollectionDelay = 0.1f;
        powerUp.SetBouncingScore1000();
        powerUp.ApplyImpulse(500, 1000);
        powerUp.SetTimeout(10f);
    }

    IEnumerator AnimateHit(float animTime)
    {
        if (_colourMask == null)
        {
            // Waits one frame in case the mask component is added after Awake.
            yield return new WaitForEndOfFrame();
            _colourMask = _body.GetComponent<_2dxFX_Color>();
        }
        if (_colourMask == null)
        {
            yield break;
        }

        _colourMask.enabled = true;
        yield return new WaitForSeconds(animTime);
        _colourMask.enabled = false;
    }

    public void Explode()
    {
        MoveStop();
        CreateBeam();
                
        // The spider, its beams and the score are handled 0.5 seconds later, after the beams have
        // shrunk back at 0.25 seconds.
        DOVirtual.DelayedCall(0.5f, () =>
        {
            AnimateExplosionEnd();
            Destroy(_beamL);
            Destroy(_beamR);
            Destroy(gameObject);
        });

        // The manager counts the kill at once, before the delayed explosion.
        TheSpiderManager.SpiderDestroyed(); 
    }

    void AnimateExplosionEnd()
    {
        EnemyExplosion.Create(transform, _ExplosionType);
        _soundPlayer.Play("Explosion5"); 
        if (_scoreHandler != null)
        {
            _scoreHandler.UpdateScore(HitScore);
        }
        Destroy(gameObject);
    }

    private void CreateBeam()
    {
        _beamL = Instantiate(ExplosionBeamPrefab);
        _beamR = Instantiate(ExplosionBeamPrefab);
        float randomAngle = 0;
        // A coin flip picks one of two 70-degree ranges for the beam line's angle.
        if (Random.Range(0, 2) == 0)
        {
            randomAngle = Random.Range(10f, 80f);
        }
        else
        {
            randomAngle = Random.Range(190f, 260f);
        }

        _beamL.transform.position = transform.position;
        // With an angle of 30, the left beam turns 330 and the right beam 150. They are 180 apart,
        // so together they form one line through the spider.
        _beamL.transform.Rotate(new Vector3(0, 0, 360 - randomAngle));

        _beamR.transform.position = transform.position;
        _beamR.transform.Rotate(new Vector3(0, 0, 180 - randomAngle));

        ExplosionBeamAnimator animatorL = _beamL.GetComponent<ExplosionBeamAnimator>();
        animatorL.BeamColour = ColourHelper.RGBToUnity(ColourHelper.RedColour, 150);
        animatorL.ScaleXDuration = 0.25f;
        animatorL.ScaleYDuration = 0.2f;
        // Each beam grows to 35 percent of the camera view's width.
        animatorL.ScaleXTo = CameraHelper.SceneCameraBounds.size.x * 0.35f;
        animatorL.ScaleYTo = 0.75f;
        animatorL.PlayDefaultSound = false;

        ExplosionBeamAnimator animatorR = _beamR.GetComponent<ExplosionBeamAnimator>();
        animatorR.BeamColour = ColourHelper.RGBToUnity(ColourHelper.RedColour, 150);
        animatorR.ScaleXDuration = 0.25f;
        animatorR.ScaleYDuration = 0.2f;
        animatorR.ScaleXTo = CameraHelper.SceneCameraBounds.size.x * 0.35f;
        animatorR.ScaleYTo = 0.75f;
        animatorR.PlayDefaultSound = false;

        animatorL.Animate();
        animatorR.Animate();
        _soundPlayer.Play("ExplosionDestructBeam");

        DOVirtual.DelayedCall(0.25f, () =>
        {           
            animatorL.AnimateBack();
            animatorR.AnimateBack();
        });
    }
}
