/*
 * Controls an enemy that chases the sentinel while it is in range. It turns its body and shadow
 * toward the sentinel and re-aims every MoveTimer seconds, and it stops when the sentinel leaves
 * range or when it heads past the world edge. Damage flashes a colour mask. Destruction stops
 * motion, scales the object, fans four beams out, then spawns an explosion, adds score and removes
 * the object. Once the explosion starts, _isExploding halts Update and makes later damage and
 * destroy calls do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Sentient : MonoBehaviour
{
    #region Public variables

    public GameObject                           ExplosionBeamPrefab;

    #endregion

    #region Private variables

    private GameObject                          _body;
    private GameObject                          _shadow;
    private GameObject                          _beam1;
    private GameObject                          _beam2;
    private GameWorld                           _gameWorld;
    private Rigidbody2D                         _rigidBody;
    private SentinelRender                      _sentinel;
    private Armour                              _armour;
    private ScoreHandler                        _scoreHandler;
    private SoundFxPlayer                       _soundPlayer;
    private _2dxFX_Color                        _colourMask;
    private bool                                _isExploding;

    private float                               _LastMoveTime;
    /// <summary>
    /// Holds every beam made by CreateBeam so the delayed cleanup in Explode can destroy them
    /// together.
    /// </summary>
    private List<GameObject>                    _explodeBeam        = new List<GameObject>();

    #endregion

    #region Public properties

    public Boolean IsDestroyed
    {
        get
        {
            return _armour.destroyed;
        }
    }
    /// <summary>
    /// Moving means a nonzero velocity while not exploding.
    /// </summary>
    public Boolean IsInMotion
    {
        get
        {
            return (_rigidBody.velocity.magnitude != 0) && _isExploding == false;
        }
    }

    public float DetectionRadius    = 300f;
    public float Speed              = 250f;
    public float MoveTimer          = 2.0f;
    public int HitScore             = 20;

    #endregion

    #region Private properties

    /// <summary>
    /// Zero, as set by MoveStop, means due at once; otherwise it is due once MoveTimer seconds have
    /// passed, e.g. aimed at 4.0 with a 2.0 timer gives due after 6.0.
    /// </summary>
    bool HasLastMoveTimeElapsed
    {
        get
        {
            if (_LastMoveTime == 0)
                return true;

            if (Time.time - _LastMoveTime > MoveTimer)
                return true;

            return false;
        }
    }

    bool IsInDetectionRadius
    {
        get
        {
            if (_sentinel == null)
                return false;

            return SpriteHelper.DistanceToLocation(transform, _sentinel.transform.position) < DetectionRadius;
        }
    }

    #endregion

    #region MonoBehaviour

    /// <summary>
    /// Body must exist as a child, since _colourMask is read from it at the end of Awake.
    /// </summary>
    void Awake()
    {
        foreach (Transform child in transform)
        {
            if (child.name == "Body")
                _body                       = child.gameObject;

            if (child.name == "Shadow")
                _shadow                     = child.gameObject;
        }

        _gameWorld                          = FindObjectOfType<GameWorld>();

        _soundPlayer                        = AudioUtils.GetSoundFxPlayer();
        _scoreHandler                       = FindObjectOfType<ScoreHandler>();
        _sentinel                           = FindObjectOfType<SentinelRender>();
        _rigidBody                          = GetComponent<Rigidbody2D>();
        _armour                             = GetComponent<Armour>();
        _colourMask                         = _body.GetComponent<_2dxFX_Color>();
    }

    void Start()
    {
        _isExploding                        = false;
    }

    void Update()
    {
        // Skips all work while the time scale is zero.
        if (Time.timeScale == 0)
            return;

        if (_isExploding)
            return;

        // Facing is updated every frame while in range, but velocity is only re-aimed when the
        // timer lapses; leaving range zeroes both the velocity and the timer.
        if (IsInDetectionRadius)
        {
            CheckWorldBounds();
            RotateToLocation(_sentinel.transform.position);

            if (HasLastMoveTimeElapsed)
            {
                // The aim point is the sentinel's position shifted at random by up to 25 units on
                // each axis, keeping this object's own z.
                var sentX           = _sentinel.transform.position.x + UnityEngine.Random.Range(-25f, 25f);
                var sentY           = _sentinel.transform.position.y + UnityEngine.Random.Range(-25f, 25f);
                var posZ            = transform.position.z;

                MoveToLocation(new Vector3(sentX, sentY, posZ));
            }
        }
        else
        {
            MoveStop();
        }
    }

    /// <summary>
    /// Uses the full bounds on both axes; only a velocity component heading further out stops
    /// motion, so an object already moving back in is left alone.
    /// </summary>
    void CheckWorldBounds()
    {
        if ((transform.position.x < _gameWorld.minBounds.x && _rigidBody.velocity.x < 0) ||
            (transform.position.x > _gameWorld.maxBounds.x && _rigidBody.velocity.x > 0) ||
            (transform.position.y < _gameWorld.minBounds.y && _rigidBody.velocity.y < 0) ||
            (transform.position.y > _gameWorld.maxBounds.y && _rigidBody.velocity.y > 0))
        {
            MoveStop();
        }
    }

    #endregion

    #region Movement

    void RotateToLocation(Vector3 toLocation)
    {
        if(_body != null)
            SpriteHelper.RotateToLocationTween(_body.transform, toLocation, 0.3f);

        if(_shadow != null)
            SpriteHelper.RotateToLocationTween(_shadow.transform, toLocation, 0.3f);
    }

    /// <summary>
    /// Speed varies from 70% to 130% of Speed, e.g. 175 to 325 for 250, along the unit direction to
    /// the target.
    /// </summary>
    void MoveToLocation(Vector3 toLocation)
    {
        var randomSpeed                     = UnityEngine.Random.Range(Speed * 0.7f, Speed * 1.3f);
        var moveTo                          = (toLocation - transform.position).normalized * randomSpeed;
        _rigidBody.velocity                 = moveTo;

        _LastMoveTime                       = Time.time;
    }

    void MoveStop()
    {
        if (_rigidBody.velocity.magnitude != 0)
        {
            _rigidBody.velocity             = new Vector3(0, 0, 0);
        }

        _LastMoveTime                       = 0;
    }

    #endregion

    #region OnEvent

    /// <summary>
    /// A hit plays a thud and a flash; score is added only on destruction.
    /// </summary>
    void OnTakeDamage()
    {
        if (_isExploding)
            return;

        _soundPlayer.Play("Thud");
        StartCoroutine(AnimateHit(0.2f));
    }

    void OnDestroyed()
    {
        if (_isExploding)
            return;

        _isExploding                        = true;

        MoveStop();
        Explode();

        HSGlobals.GameGlobals.gameEvent.SendEnemyDestroyedEvent(transform.position, EntityType.Sentient);
    }

    #endregion

    #region Animation and Explosion

    IEnumerator AnimateHit(float animTime)
    {
        if (_colourMask == null)
        {
            yield return new WaitForEndOfFrame();
            _colourMask                     = _body.GetComponent<_2dxFX_Color>();
        }
        if (_colourMask == null)
            yield break;

        _colourMask.enabled = true;
        yield return new WaitForSeconds(animTime);
        _colourMask.enabled = false;
    }

    /// <summary>
    /// Scales to 0.65 and then 1.35 over 0.7 seconds while four beams spin out. After 0.5 seconds
    /// on unscaled time it spawns the explosion, destroys the beams and removes the object.
    /// </summary>
    public void Explode()
    {
        var seq                             = DOTween.Sequence();
        seq.Append(transform.DOScale(new Vector3(0.65f, 0.65f, 0.65f), 0.35f));
        seq.Append(transform.DOScale(new Vector3(1.35f, 1.35f, 1.35f), 0.35f));

        CreateBeam();

        DOVirtual.DelayedCall(0.5f, () =>
        {
            AnimateExplosionEnd();
            foreach (var beam in _explodeBeam)
            {
                Destroy(beam);
            }
            Destroy(gameObject);
        },
        true);
    }

    /// <summary>
    /// Adds HitScore once per destruction, since the _isExploding guard in OnDestroyed lets Explode
    /// run only once.
    /// </summary>
    private void AnimateExplosionEnd()
    {
        EnemyExplosion.Create(transform, EnemyExplosion.EnemyExplosionTypes.StarRed);
        _soundPlayer.Play("ExplosionTechno");

        if (_scoreHandler != null)
            _scoreHandler.UpdateScore(HitScore, false);

        Destroy(gameObject);
    }

    /// <summary>
    /// The two loops make four beams at this position, and in each loop one spins +180 and one -180
    /// degrees over 0.45 seconds. The first loop's beams are stretched by AnimateBeamL and the
    /// second loop's by AnimateBeamR.
    /// </summary>
    private void CreateBeam()
    {
        for (var i = 0; i < 2; ++i)
        {
            var angle = i == 0 ? 180.0f : -180.0f;
            var beam = Instantiate(ExplosionBeamPrefab);
            beam.transform.position = transform.position;
            beam.transform.DOLocalRotate(new Vector3(0, 0, angle), 0.45f, RotateMode.LocalAxisAdd);
            _explodeBeam.Add(beam);
            AnimateBeamL(beam);
        }

        for (var i = 0; i < 2; ++i)
        {
            var angle = i == 0 ? 180.0f : -180.0f;
            var beam = Instantiate(ExplosionBeamPrefab);
            beam.transform.position = transform.position;
            beam.transform.DOLocalRotate(new Vector3(0, 0, angle), 0.45f, RotateMode.LocalAxisAdd);
            _explodeBeam.Add(beam);
            AnimateBeamR(beam);
        }
    }

    /// <summary>
    /// Negative scale targets mirror the beam, so it stretches across the camera width the other
    /// way from AnimateBeamR; after 0.25 seconds on unscaled time it goes back.
    /// </summary>
    private void AnimateBeamL(GameObject beam)
    {
        var animator                        = beam.GetComponent<ExplosionBeamAnimator>();
        animator.BeamColour                 = ColourHelper.RGBToUnity(ColourHelper.RedColour, 200);
        animator.ScaleXDuration             = 0.25f;
        animator.ScaleYDuration             = 0.2f;
        animator.ScaleXTo                   = -CameraHelper.SceneCameraBounds.size.x;
        animator.ScaleYTo                   = -1.5f;

        animator.Animate();

        DOVirtual.DelayedCall(0.25f, () =>
        {
            animator.AnimateBack();
        },
        true);
    }

    /// <summary>
    /// Positive targets stretch the beam to the camera width and 1.5 high, and it goes back after
    /// 0.25 seconds on unscaled time.
    /// </summary>
    private void AnimateBeamR(GameObject beam)
    {
        var animator                        = beam.GetComponent<ExplosionBeamAnimator>();
        animator.BeamColour                 = ColourHelper.RGBToUnity(ColourHelper.RedColour, 200);
        animator.ScaleXDuration             = 0.25f;
        animator.ScaleYDuration             = 0.2f;
        animator.ScaleXTo                   = CameraHelper.SceneCameraBounds.size.x;
        animator.ScaleYTo                   = 1.5f;

        animator.Animate();

        DOVirtual.DelayedCall(0.25f, () =>
        {
            animator.AnimateBack();
        },
        true);
    }

    #endregion
}
