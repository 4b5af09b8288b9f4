using UnityEngine;

/// <summary>
/// Scenery placed in a level; survival mode clears the non-solid pieces.
/// </summary>
public class LevelObject : MonoBehaviour
{
    public void DestroyNow()
    {
        Destroy(gameObject);
    }
}
