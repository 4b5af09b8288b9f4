using UnityEngine;

/// <summary>
/// The doors the level-2 and level-5 saucers come out of; its Animator plays the opening.
/// </summary>
public class SaucerDoors : MonoBehaviour
{
    private Animator _animator;

    void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    public void Open()
    {
        if (_animator != null)
        {
            _animator.SetBool("Open", true);
        }
    }
}
