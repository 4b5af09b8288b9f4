using UnityEngine;

/// <summary>
/// The large door the level-1 and level-4 bosses come out of; its Animator plays the opening.
/// </summary>
public class BossDoorLarge : MonoBehaviour
{
    private Animator _animator;

    void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    public void Animate()
    {
        if (_animator != null)
        {
            _animator.SetBool("Open", true);
        }
    }
}
