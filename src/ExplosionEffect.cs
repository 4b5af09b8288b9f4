using UnityEngine;

/// <summary>
/// Base for explosion effects; every method does nothing unless a subclass overrides it.
/// </summary>
public class ExplosionEffect : MonoBehaviour
{
    public virtual void Animate()
    {
    }

    public virtual void Colourize(Color newColour)
    {
    }

    public virtual void SetScale(float scale)
    {
    }
}
