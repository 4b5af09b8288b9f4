/*
 * Destroys its GameObject when an animation event calls Animator_Done.
 */
using UnityEngine;

public class BeamFx : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }

    //animator callback
    public void Animator_Done()
    {
        Destroy(gameObject);
    }
}
