using UnityEngine;

// Spins its object about z; Speed is in degrees per 60th of a second.
public class Rotate : MonoBehaviour
{
    public float Speed = 1f;

    void Update()
    {
        transform.Rotate(0f, 0f, Speed * 60f * Time.deltaTime);
    }
}
