using UnityEngine;
using HSGlobals;

/// <summary>
/// Base of scenery the ship and its shots cannot pass through (shields, sentries). The ship's
/// collider and shots call PlayCollisionSfx and AnimateHitParticles on contact.
/// </summary>
public class SolidObject : MonoBehaviour
{
    public ExplosionEffect _HitParticles;

    protected AudioSource _collisionSfx;
    protected Collider2D _collider;
    protected GameplayManager _gameplayManager;

    // Subclasses with their own Awake may have set these already.
    public virtual void Start()
    {
        if (_collider == null)
        {
            _collider = GetComponent<Collider2D>();
        }

        if (_collisionSfx == null)
        {
            _collisionSfx = GetComponent<AudioSource>();
        }

        if (_gameplayManager == null)
        {
            GameObject go = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.Game);
            if (go != null)
            {
                _gameplayManager = go.GetComponent<GameplayManager>();
            }
        }
    }

    public virtual void AnimateHitParticles(Vector3 hitPosition, Color colour)
    {
        if (_HitParticles == null)
        {
            return;
        }

        ExplosionEffect particles = Instantiate(_HitParticles);
        particles.transform.position = hitPosition;
        particles.Colourize(colour);
        particles.Animate();
    }

    public virtual void PlayCollisionSfx()
    {
        if (_collisionSfx != null)
        {
            _collisionSfx.Play();
        }
    }
}
