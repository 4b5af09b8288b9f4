/*
 * Spins a mine with DOTween, then fires its spike animation, and removes the mine when it is
 * destroyed. Awake caches the renderers of the Body and Shadow children, and Start's rotation
 * sequence needs both of them before it runs. A manager passes itself in through HostManager and
 * moves the mine with MoveToPosition. The OnDestroyed message reports the kill to the game event
 * system and to that manager, then Explode kills the sequence and destroys the object.
 */
using DG.Tweening;
using UnityEngine;

public class SpinMine : MonoBehaviour
{
    public EnemyExplosion.EnemyExplosionTypes _ExplosionType;
    public float MoveDuration = 1.5f;

    private SpriteRenderer _bodyRenderer;
    private SpriteRenderer _shadowRenderer;
    private SoundFxPlayer _soundPlayer;
    private Animator _animator;
    private Sequence _rotateSequence;
    private SpinMineManager _hostManager;

    #region Unity
    private void Awake()
    {
        //Cache the sprite renderers.
        foreach (Transform child in transform)
        {
            if (child.name == "Body")
            {
                _bodyRenderer = child.gameObject.GetComponent<SpriteRenderer>();
            }

            if (child.name == "Shadow")
            {
                _shadowRenderer = child.gameObject.GetComponent<SpriteRenderer>();
            }
        }

        _soundPlayer = AudioUtils.GetSoundFxPlayer();
        _animator = GetComponent<Animator>();
    }

    private void Start()
    {
        //Configure the repeating DOTween.
        int movements = 3;
        // With the default MoveDuration of 1.5 and three movements, each full turn takes 0.5
        // seconds. The linear spin phase therefore lasts exactly MoveDuration, the same time
        // MoveToPosition uses.
        var turnDuration = MoveDuration / movements;

        _rotateSequence = DOTween.Sequence();

        _rotateSequence.Append(_bodyRenderer.transform.DOBlendableRotateBy(new Vector3(0, 0, 360), turnDuration, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(movements)); 
        _rotateSequence.Join(_shadowRenderer.transform.DOBlendableRotateBy(new Vector3(0, 0, 360), turnDuration, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(movements)); 

        // After the linear turns comes one more full turn over a fixed 1.5 seconds with DOTween's
        // default easing, and then the Animate callback.
        _rotateSequence.Append(_bodyRenderer.transform.DOBlendableRotateBy(new Vector3(0, 0, 360), 1.5f, RotateMode.FastBeyond360)); 
        _rotateSequence.Join(_shadowRenderer.transform.DOBlendableRotateBy(new Vector3(0, 0, 360), 1.5f, RotateMode.FastBeyond360)); 

        //When moveing sequence is complete, trigger animate.
        _rotateSequence.AppendCallback(Animate);
    }
    #endregion

    /// <summary>
    /// Write-only. It stores the manager that OnDestroyed notifies; a mine with no manager set
    /// skips that notification.
    /// </summary>
    public SpinMineManager HostManager
    {
        set
        {
            _hostManager = value;
        }
    }

    public void MoveToPosition(Vector3 position)
    {
        transform.DOMove(position, MoveDuration);
    }

    #region Message Handlers
    void OnTakeDamage()
    {
    }

    void OnDestroyed()
    {
        HSGlobals.GameGlobals.gameEvent.SendEnemyDestroyedEvent(transform.position, EntityType.SpikeMine);
        //Alert host manager the spin mine was destroyed.
        if (_hostManager != null)
        {
            _hostManager.SpinMineDestroyed();
        }

        Explode();
    }
    #endregion

    #region Private Methods
    private void Animate()
    {
        //Run animation fully.
        _animator.SetTrigger("AnimateSpikes");
    }

    void Explode()
    {
        EnemyExplosion.Create(transform, _ExplosionType);
        _soundPlayer.Play("Explosion5");

        //Stop the movement.
        _rotateSequence.Kill(false);

        // The sequence was just killed without completing, so its Animate callback cannot fire
        // after the object is gone.
        Destroy(gameObject);
    }
    #endregion
}
