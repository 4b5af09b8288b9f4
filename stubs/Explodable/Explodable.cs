// Stand-in for the Explodable sprite-shattering asset: the object breaks up and is gone (no fragments are drawn here).
using UnityEngine;

public class Explodable : MonoBehaviour
{
    // Every caller passes true, true; the flags pick fragment options that have nothing to act on here.
    public void explode(bool a, bool b)
    {
        Destroy(gameObject);
    }
}
