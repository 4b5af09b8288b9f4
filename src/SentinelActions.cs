using UnityEngine;

/// <summary>
/// The ship's input state: SentinelInput writes it and SentinelMotion reads it.
/// </summary>
public class SentinelActions : MonoBehaviour
{
    public float moveHorizontal;
    public float moveVertical;
    public bool fire;
    public bool autoFire;
    public bool boost;

    // fire holds only on the press frame and autoFire while the button stays down.
    public bool isFiring
    {
        get { return fire || autoFire; }
    }
}
