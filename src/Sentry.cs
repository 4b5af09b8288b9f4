/*
 * Drives a sentry that turns its Body and Shadow children through rotation sweeps. Each frame it
 * casts a ray along the body's facing against the "Sentinel" layer, and a hit switches it to
 * firing. Firing tints the body red, turns on two plasma beam children for about 3.7 seconds, then
 * goes back to scanning. Scanning runs in one of two ways: automatic sweeps that reschedule
 * themselves through delayed calls, or, under manual control, a short rotation toward an
 * externally set angle every frame. _mode decides whether detection, rescheduling and manual
 * rotation act at all. Awake must find the named children before Start runs.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Sentry : SolidObject 
{	
	public int SentinelHitAmount = 2;    
    /// <summary>
    /// ScanSpeed is the duration in seconds of each sweep tween and also the base of the wait
    /// before the next sweep.
    /// </summary>
    [Range(1f, 5f)]
    public float ScanSpeed = 2.5f;    
    /// <summary>
    /// Maximum distance of the detection raycast, measured from the sentry's root position.
    /// </summary>
    public float DetectionRayLength = 200f;        
    /// <summary>
    /// Applied in Start and tweened back to after each firing.
    /// </summary>
    public Color SentryColour = ColourHelper.WhiteColour;
    
    private SoundFxPlayer _soundPlayer;
    private SpriteRenderer _bodyRenderer;
    private GameObject _body;
    private GameObject _shadow;
    private GameObject _lazerTop;
    private GameObject _lazerBottom;
    private SentryScan _bodyScan;
    private SentryScan _shadowScan;
    /// <summary>
    /// Detection, manual rotation and the rescheduled sweep only act while this is Scan.
    /// </summary>
    private SentryMode _mode;
    /// <summary>
    /// In automatic mode this is a rotate-by amount of 45 to 315 degrees; under manual control it
    /// is the absolute local z angle to face.
    /// </summary>
    private float _currentScanAngle;
    /// <summary>
    /// Set in Start, so it is 0 until Start has run.
    /// </summary>
    private int _layerRaycastMask;
    private bool _manualControl;
    /// <summary>
    /// Handle to the pending next-sweep call; it stays null until the first automatic sweep.
    /// </summary>
    private Tween _scanDelay;

    /// <summary>
    /// Reports whether the body sprite is being rendered by any camera.
    /// </summary>
    public bool IsVisible
    {
        get
        {
            return _bodyRenderer.isVisible;
        }
    }

    void Awake()
	{		
		// Only direct children named exactly "Body" and "Shadow" are found, and both must exist
		// because the GetComponent calls below use them.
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

        _bodyScan = _body.GetComponent<SentryScan>();
        _shadowScan = _shadow.GetComponent<SentryScan>();
                
        // The beam objects are looked up only under Body, so they turn with the body's sweep.
        foreach (Transform child in _body.transform)
        {
            if (child.name == "SentryPlasmaBeamTop")
            {
                _lazerTop = child.gameObject;
            }

            if (child.name == "SentryPlasmaBeamBottom")
            {
                _lazerBottom = child.gameObject;
            }
        }

        _soundPlayer = AudioUtils.GetSoundFxPlayer();
        _bodyRenderer = _body.GetComponent<SpriteRenderer>();

        // These fields come from SolidObject and are filled here for its collision handling.
        _collider = GetComponent<CircleCollider2D>();
        _collisionSfx = GetComponent<AudioSource>();

        // The gameplay manager is optional here; without it the sentry never sees a boss battle.
        GameObject go = GameObject.FindGameObjectWithTag(HSGlobals.GameGlobals.GameObjectTags.Game);
		if (go != null) 
		{
            _gameplayManager = go.GetComponent<GameplayManager>();
        }        
    }

    /// <summary>
    /// Enabling stops the scan tween and its pending sweep; disabling restarts scanning only while
    /// in Scan mode, so a beam in progress still finishes on its own.
    /// </summary>
    public void EnableManualControl(bool enable)
    {
        _manualControl = enable;

        if (enable)
        {
            StopScanning();
        }
        else
        {
            // The flag is already clear, so RunMode restarts the automatic scan.
            if (_mode == SentryMode.Scan)
            {
                RunMode(SentryMode.Scan);
            }
        }
    }

    public void SetManualScanAngle(float angle)
    {
        // Zero counts as no input and keeps the last angle, so manual control cannot aim at
        // exactly 0 degrees.
        if (angle == 0f)
        {
            return;
        }

        _currentScanAngle = angle;
    }

    // <summary>
    //	Applies the sentry colour and starts scanning.
    // </summary>	
    public override void Start()
	{                
        _bodyRenderer.color = SentryColour;
        // As a trigger, the collider reports contacts without a physical push.
        _collider.isTrigger = true;
        _layerRaycastMask = LayerMask.GetMask("Sentinel");
        RunMode(SentryMode.Scan);
    }

    // <summary>
    //	Updates every frame.
    // </summary>
    void Update()
	{	
        // A boss battle pauses detection and manual rotation, but an automatic sweep already
        // scheduled keeps turning the sentry.
        if (_gameplayManager != null && _gameplayManager.CurrentState == GameplayManager.GameplayState.BossBattle)
        {
            return;
        }

        // Detection runs first, so a hit switches to Fire and ManualControlUpdate then skips
        // rotating that frame.
        DetectSentinel();
        ManualControlUpdate();
    }
	
	// <summary>
	//	Overridden virtual function. 
	// </summary>
	public override void AnimateHitParticles(Vector3 hitPosition, Color particleColour)
	{		
		if (_HitParticles == null)
		{
			return;
		}
		
		// Only an ExplosionCircleBlastAnimator prefab produces particles; any other type returns
		// without effect.
		if (!(_HitParticles is ExplosionCircleBlastAnimator))
		{
			return;
		}
		
		ExplosionCircleBlastAnimator particles = Instantiate(_HitParticles) as ExplosionCircleBlastAnimator;
		if (particles == null)
		{
			return;
		}
		
		particles.transform.position = hitPosition;
        particles.Colourize(particleColour);
        particles.Animate();
         
        // The blast reverses 0.1 seconds after it starts.
        DOVirtual.DelayedCall(0.1f, () =>
        {            
            particles.AnimateBack();
        });
    }
		
	// <summary>
	//	Overridden virtual function. 
	// </summary>
	public override void PlayCollisionSfx()
	{		
		if (_collisionSfx != null)
        {
            _collisionSfx.Play();
        }
    }

    /// <summary>
    /// Fire stops the sweep and starts the beam coroutine, whose last step calls this again with
    /// Scan. Under manual control, Scan is requested every frame from ManualControlUpdate.
    /// </summary>
    private void RunMode(SentryMode mode)
    {
        switch (mode)
        {
            case SentryMode.Scan:
                _mode = SentryMode.Scan;

                if (_manualControl)
                {
                    // SentryScan ignores this while its previous rotation still plays, so the
                    // per-frame calls start a new 0.075 second turn only after the last one
                    // finishes.
                    RotateToAngle(GetNewScanAngle());
                }
                else
                {
                    StartScanning(GetNewScanAngle());
                }

                break;
            case SentryMode.Fire:
                _mode = SentryMode.Fire;
                StopScanning();
                StartCoroutine(AnimateFireBeam());
                break;
        }
    }

    private void DetectSentinel()
    {
        if (Time.timeScale == 0)
        {
            // Do not do any detection when paused.
            return;
        }

        if (_mode != SentryMode.Scan)
        {
            return;
        }

        // The body's local right axis is its facing, so the ray follows the current sweep angle.
        Vector3 forwardDirection = _body.transform.TransformDirection(Vector3.right);
        RaycastHit2D hit = Physics2D.Raycast(transform.position, forwardDirection, DetectionRayLength, _layerRaycastMask);        
        if (hit != null && hit.collider != null)
        {
            _soundPlayer.Play("SentryDetect");
            // Switching to Fire stops further detection until the beam sequence returns to Scan,
            // so one sighting fires only once.
            RunMode(SentryMode.Fire);
        }
    }

    private void ManualControlUpdate()
    {
        if (!_manualControl)
        {
            return;
        }

        if (_mode != SentryMode.Scan)
        {
            return;
        }

        RunMode(SentryMode.Scan);
    }

    private float GetNewScanAngle()
    {
        if (_manualControl)
        {
            return _currentScanAngle;
        }

        // The sweep always turns in the positive z direction. For example, 300 turns the long way
        // round, almost a full circle.
        _currentScanAngle = Random.Range(45f, 315f);
        return _currentScanAngle;
    }

    /// <summary>
    /// Reschedules itself after the sweep time plus 0.25 to 1.5 seconds, e.g. with ScanSpeed 2.5
    /// the next sweep starts 2.75 to 4 seconds later; StopScanning ends the chain.
    /// </summary>
    private void StartScanning(float scanAngle)
    {
        if (_mode != SentryMode.Scan)
        {
            return;
        }

        // Body and shadow get the same sweep so the shadow stays aligned; a call is ignored while
        // that part's previous sweep still plays.
        _bodyScan.ScanStart(scanAngle, ScanSpeed);
        _shadowScan.ScanStart(scanAngle, ScanSpeed);

        var randomDelay = ScanSpeed + Random.Range(0.25f, 1.5f);

        // SetLink kills the call when the sentry's GameObject is destroyed. Passing false keeps it
        // on scaled time, so it waits while Time.timeScale is 0.
        _scanDelay = DOVirtual.DelayedCall(randomDelay, () =>
        {
            // This re-check stops a sweep from restarting if the mode changed to Fire before the
            // delay ran out.
            if (_mode == SentryMode.Scan)
            {
                StartScanning(GetNewScanAngle());
            }
        }, false).SetLink(gameObject);
    }

    private void StopScanning()
    {
        _bodyScan.ScanStop();
        _shadowScan.ScanStop();

        if (_scanDelay != null)
        {
            _scanDelay.Kill();
        }
    }

    private void RotateToAngle(float scanAngle)
    {
        // A very short turn lets manual aiming follow a changing angle closely.
        var rotateTime = 0.075f;

        _bodyScan.RotateToAngle(scanAngle, rotateTime);
        _shadowScan.RotateToAngle(scanAngle, rotateTime);
    }

    private IEnumerator AnimateFireBeam()
    {
        // The 0.5 second red fade matches the wait below, so the beams appear once the tint is
        // complete.
        _bodyRenderer.DOColor(ColourHelper.RedColour, 0.5f);

        yield return new WaitForSeconds(0.5f);

        _lazerTop.SetActive(true);
        _lazerBottom.SetActive(true);

        // Both beam children must carry PlasmaBeamTrace.
        _lazerTop.GetComponent<PlasmaBeamTrace>().Activate();
        _lazerBottom.GetComponent<PlasmaBeamTrace>().Activate();

        yield return new WaitForSeconds(0.2f);
        _soundPlayer.Play("SentryLazer");

        // The beams stay on for 3 seconds after the sound, giving 0.5 + 0.2 + 3 = 3.7 seconds from
        // detection to scanning again.
        yield return new WaitForSeconds(3f);

        _bodyRenderer.DOColor(SentryColour, 0.5f);
        _lazerTop.GetComponent<PlasmaBeamTrace>().Deactivate();
        _lazerBottom.GetComponent<PlasmaBeamTrace>().Deactivate();

        _lazerTop.SetActive(false);
        _lazerBottom.SetActive(false);

        // This restarts whichever scan style matches the current manual-control flag.
        RunMode(SentryMode.Scan);
    }

    private enum SentryMode
    {
        Scan,
        Fire,
    }
}
