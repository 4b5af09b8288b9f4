/*
 * Animates the saucer's parts: an endless spin of the Shell, Alienoid and Shadow children, the
 * lights flag on the Animator, swapping the shell for the alien when the shell explodes, and the
 * final particle explosion. Awake finds the children by name, and Start begins the clockwise spin
 * and the lights. All spin tweens share one id per instance, so RotateStop kills them together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class SauceroidAnimation : MonoBehaviour
{
    #region Public variables

    public Sprite                           AlienoidBody;
    public Sprite                           AlienoidShadow;
    public GameObject                       ExplosionBeamPrefab;

    public List<GroundExplosion.ParticleAnimationType> ExplosionTypeList;
    public ExplosionEffect                  ExplosionParticlePrefab;

    #endregion
    
    #region Private variables

    private Animator                        _animator;
    private GameObject                      _shell;
    private GameObject                      _alienoid;
    private GameObject                      _shadow;
    private SoundFxPlayer                   _soundPlayer;
    /// <summary>
    /// A GUID per instance stops DOTween.Kill from ending another saucer's spin tweens.
    /// </summary>
    private string                          _tweenKeyRotate     = Guid.NewGuid().ToString();

    #endregion

    #region MonoBehaviour

    void Awake()
    {
        _animator                           = GetComponent<Animator>();
        foreach (Transform child in transform)
        {
            if (child.name == "Shell")
                _shell                      = child.gameObject;

            if (child.name == "Alienoid")
                _alienoid                   = child.gameObject;

            if (child.name == "Shadow")
                _shadow                     = child.gameObject;
        }
        _soundPlayer                        = AudioUtils.GetSoundFxPlayer();
    }

    void Start()
    {
        RotateClockwise();
        LightsStart();
    }

    void Update()
    {
        
    }

    #endregion

    #region Animation

    public void LightsStart()
    {
        _animator.SetBool("LightsOn", true);
    }

    public void LightsStop()
    {
        _animator.SetBool("LightsOn", false);
    }

    /// <summary>
    /// Existing spins are killed first because the tweens loop forever, and a second set would add
    /// to the first.
    /// </summary>
    public void RotateClockwise()
    {
        RotateStop();

        RotateObject(_shell, -360, 1.2f);
        RotateObject(_alienoid, -360, 1.2f);
        RotateObject(_shadow, -360, 1.2f);
    }

    public void RotateAntiClockwise()
    {
        RotateStop();

        RotateObject(_shell, 360, 1.2f);
        RotateObject(_alienoid, 360, 1.2f);
        RotateObject(_shadow, 360, 1.2f);
    }

    public void RotateStop()
    {
        DOTween.Kill(_tweenKeyRotate);
    }

    public void StopAll()
    {
        RotateStop();
        LightsStop();
    }

	#endregion
	
    #region Animation - Explosion

    /// <summary>
    /// Hides the shell, shows the alien, plays the crunch sound and spawns the shell explosion,
    /// then swaps the shadow to the alien's shadow sprite tinted black.
    /// </summary>
    public void AnimateExplosionShell()
    {
        LightsStop();

        _shell.SetActive(false);
        _alienoid.SetActive(true);
        _soundPlayer.Play("ExplosionCrunch");

        SaucerShellExplosion.Create(transform);

        var shadow                  = _shadow.GetComponent<SpriteRenderer>();
        shadow.sprite               = AlienoidShadow;
        shadow.color                = ColourHelper.RGBToUnity(ColourHelper.BlackColour, 200);
    }

    public void AnimateCritical()
    {
        
    }

    /// <summary>
    /// Creates one ground explosion for each entry in ExplosionTypeList at scale 1.5, then one
    /// particle effect at the saucer's position, also at 1.5.
    /// </summary>
    public void AnimateExplosionEnd()
    {
        foreach (var particle in ExplosionTypeList)
        {
            GroundExplosion.CreateExplosion(_alienoid, particle, 1.5f, "Explosion6");
        }

        var explosion          = Instantiate(ExplosionParticlePrefab);
        explosion.transform.position = gameObject.transform.position;
        explosion.SetScale(1.5f);
        explosion.Animate();
    }

    #endregion

    #region Tween

    /// <summary>
    /// LocalAxisAdd turns by the given degrees from the current angle on each loop, and -1 loops
    /// repeat forever. The linear ease gives a steady turn every 1.2 seconds, and negative degrees
    /// turn clockwise.
    /// </summary>
    void RotateObject(GameObject theObject, float degrees, float duration)
    {
        theObject.transform.DORotate(new Vector3(0, 0, degrees), duration, RotateMode.LocalAxisAdd)
            .SetEase(Ease.Linear)
            .SetLoops(-1)
            .SetId(_tweenKeyRotate);
    }

    #endregion
}
