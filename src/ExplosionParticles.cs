using UnityEngine;

/// <summary>
/// Sits on the the explosion animation to despawn itself
/// </summary>
public class ExplosionParticles : MonoBehaviour
{
	// The attached animator
	Animator _animator;

	public ExplosionParticles()
	{

	}

	public void RunAnimation(string animatorName)
	{
		// Relies on Awake having cached _animator.
		_animator.SetBool(animatorName, true);
	}

	public void Animator_Done()
	{
		// Removes the whole object, not only this script.
		Destroy(this.gameObject);
	}

	void Awake()
	{
		_animator = GetComponent<Animator>();
	}
}
