/*
 * Builds each burst as a new object with a SpriteRenderer and this component, coloured by type. It
 * then runs a 0.6 s tween that grows it from zero and fades it out together before destroying it.
 * The sprite overload scatters the burst over the target and sorts it just above, with no sound.
 * The GameObject overload uses the centre, the Foreground layer at order 0 and an optional sound.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// A short-lived burst (fire, smoke, flash) over a target: it grows, fades, plays its sound and
/// destroys itself.
/// </summary>
public class GroundExplosion : MonoBehaviour
{
    public enum ParticleAnimationType
    {
        Circle,
        Explosion,
        Fire,
        FireSmall,
        HunterHit,
        SingleRed,
        Smoke,
        Smoke2,
        Smoke3,
        Star4
    }

    private const float Lifetime = 0.6f;

    // Colour and peak size of each type, in enum order.
    private static readonly Color[] Colours =
    {
        Color.white, new Color(1f, 0.6f, 0.1f), new Color(1f, 0.35f, 0f), new Color(1f, 0.5f, 0f),
        Color.cyan, Color.red, Color.gray, new Color(0.35f, 0.35f, 0.35f), new Color(0.2f, 0.2f, 0.2f),
        Color.yellow
    };
    /// <summary>
    /// Both tables are indexed by enum value. A new type needs an entry in each, or the lookup in
    /// Create or Animate runs out of range.
    /// </summary>
    private static readonly float[] Sizes = { 3f, 2.5f, 2f, 1f, 1.5f, 1f, 2f, 1.5f, 1.25f, 2f };

    /// <summary>
    /// randomPosition scatters the burst over the target's bounds; otherwise it sits on the
    /// target's centre.
    /// </summary>
    public static GroundExplosion CreateExplosion(SpriteRenderer target, ParticleAnimationType type, bool randomPosition = true, float scale = 1f)
    {
        Vector3 at = target.transform.position;
        if (randomPosition)
        {
            Bounds bounds = target.bounds;
            // The burst keeps the target's z. For bounds spanning x 10 to 30, x lands anywhere
            // from 10 to 30.
            at = new Vector3(Random.Range(bounds.min.x, bounds.max.x), Random.Range(bounds.min.y, bounds.max.y), at.z);
        }

        // Order +1 draws the burst over the target within its own sorting layer.
        return Create(at, type, scale, null, target.sortingLayerName, target.sortingOrder + 1);
    }

    public static GroundExplosion CreateExplosion(GameObject target, ParticleAnimationType type, float scale, string sound)
    {
        return Create(target.transform.position, type, scale, sound, HSGlobals.GameGlobals.SortingLayers.Foreground, 0);
    }

    private static GroundExplosion Create(Vector3 at, ParticleAnimationType type, float scale, string sound, string sortingLayer, int sortingOrder)
    {
        GameObject go = new GameObject("GroundExplosion-" + type);
        go.transform.position = at;
        SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
        renderer.color = Colours[(int)type];
        renderer.sortingLayerName = sortingLayer;
        renderer.sortingOrder = sortingOrder;

        GroundExplosion explosion = go.AddComponent<GroundExplosion>();
        explosion.Animate(renderer, type, scale);

        // A null or empty sound plays nothing.
        if (!string.IsNullOrEmpty(sound))
        {
            AudioUtils.GetSoundFxPlayer().Play(sound);
        }

        return explosion;
    }

    private void Animate(SpriteRenderer renderer, ParticleAnimationType type, float scale)
    {
        transform.localScale = Vector3.zero;

        Sequence sequence = DOTween.Sequence();
        // The peak size is the type's size times scale, so Explosion at scale 3 reaches 7.5. The
        // joined fade runs alongside the growth.
        sequence.Append(transform.DOScale(Sizes[(int)type] * scale, Lifetime));
        sequence.Join(renderer.DOFade(0f, Lifetime));
        // Smoke drifts upwards as it thins.
        if (type == ParticleAnimationType.Smoke || type == ParticleAnimationType.Smoke2 || type == ParticleAnimationType.Smoke3)
        {
            // Smoke rises 10 units per unit of scale over the same 0.6 s.
            sequence.Join(transform.DOMoveY(transform.position.y + 10f * scale, Lifetime));
        }
        // The callback runs once both tweens end, so each burst removes itself.
        sequence.AppendCallback(() => Destroy(gameObject));
    }
}
