using UnityEngine;

/// <summary>
/// Base for explosion effects; Animate and Colourize do nothing unless a subclass overrides them.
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
        transform.localScale *= scale;
    }
}
