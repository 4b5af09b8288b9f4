/*
 * Starts an explosion animation through the Animator's Start flag, and Animator_Done destroys the
 * whole object.
 */
using UnityEngine;

public class ExplosionHyper : MonoBehaviour {
    private Animator _animator;

    public void RunAnimation()
    {
        _animator.SetBool("Start", true);
    }

    private void Awake()
    {
        // Cached in Awake so RunAnimation needs no lookup of its own.
        _animator = GetComponent<Animator>();
    }

    void Start() {
        
    }
    
    void Update() {
        
    }

    public void Animator_Done()
    {
        Destroy(gameObject);
    }
}
