using UnityEngine;
using DG.Tweening;

public static class SpriteHelper
{
    public static GameObject CreateGameObjectFromPrefabResource(string path, Vector3 position)
    {
        return Object.Instantiate(Resources.Load<GameObject>(path), position, Quaternion.identity);
    }

    // A new object showing the texture; centred puts the pivot in the middle, else bottom-left.
    public static GameObject CreateGameObjectFromTexture(string name, Texture2D tex, bool centred)
    {
        if (tex == null)
            return null;

        GameObject go = new GameObject(name);
        go.AddComponent<SpriteRenderer>().sprite = CreateSprite(tex, centred ? new Vector2(0.5f, 0.5f) : Vector2.zero);
        return go;
    }

    public static Sprite CreateSpriteFromTexture(Texture2D tex)
    {
        return CreateSprite(tex, new Vector2(0.5f, 0.5f));
    }

    // One world unit per texel.
    private static Sprite CreateSprite(Texture2D tex, Vector2 pivot)
    {
        return Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), pivot, 1f);
    }

    // withChildren also sets the renderers below it (e.g. a shadow).
    public static void SetAlpha(this SpriteRenderer r, float alpha, bool withChildren = false)
    {
        SpriteRenderer[] renderers = withChildren ? r.GetComponentsInChildren<SpriteRenderer>() : new[] { r };
        foreach (SpriteRenderer each in renderers)
        {
            Color c = each.color;
            c.a = alpha;
            each.color = c;
        }
    }

    // Fades in while growing to scale, or fades out while shrinking to nothing.
    public static void AnimateFadeAndScale(this SpriteRenderer r, float duration, bool fadeIn, float scale = 1f)
    {
        r.DOFade(fadeIn ? 1f : 0f, duration);
        r.transform.DOScale(fadeIn ? scale : 0f, duration);
    }

    // The parts below it fade in too: a boss is hidden whole (SetAlpha with children) before it enters.
    public static void AnimateFadeInFromScale(SpriteRenderer r, float duration, float fromScale)
    {
        SetAlpha(r, 0f, true);
        r.transform.localScale = new Vector3(fromScale, fromScale, fromScale);
        foreach (SpriteRenderer each in r.GetComponentsInChildren<SpriteRenderer>())
        {
            each.DOFade(1f, duration);
        }
        r.transform.DOScale(1f, duration);
    }

    public static float DistanceToLocation(this Transform from, Vector3 to)
    {
        return Vector2.Distance(from.position, to);
    }

    public static Tweener RotateToLocationTween(this Transform t, Vector3 to, float duration, float offsetDeg = 0f, RotateMode mode = RotateMode.Fast)
    {
        return t.DORotate(new Vector3(0f, 0f, DegreesTo(t.position, to) + offsetDeg), duration, mode);
    }

    // Turns part of the way each frame, as far as speed allows.
    public static void RotateToLocation(Transform t, Vector3 to, float speed, float offsetDeg)
    {
        Quaternion target = Quaternion.AngleAxis(DegreesTo(t.position, to) + offsetDeg, Vector3.forward);
        t.rotation = Quaternion.Slerp(t.rotation, target, Time.deltaTime * speed);
    }

    public static void RotateToInput(Transform t, Vector2 dir, float deltaTime, float speed, float offsetDeg)
    {
        if (dir == Vector2.zero)
            return;

        float degrees = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg + offsetDeg;
        t.rotation = Quaternion.Slerp(t.rotation, Quaternion.AngleAxis(degrees, Vector3.forward), deltaTime * speed);
    }

    // The direction from b to a, in radians.
    public static float AngleToLocation(Vector3 a, Vector3 b)
    {
        return Mathf.Atan2(a.y - b.y, a.x - b.x);
    }

    // How far point moves when turned by radians about the sprite's centre.
    public static Vector3 RotateAroundSprite(Transform sprite, Vector3 point, float radians)
    {
        float dx = point.x - sprite.position.x;
        float dy = point.y - sprite.position.y;
        float cos = Mathf.Cos(radians);
        float sin = Mathf.Sin(radians);
        return new Vector3(dx * cos - dy * sin - dx, dx * sin + dy * cos - dy, 0f);
    }

    public static Vector3 GetPositionOnCircle(Vector3 centre, float radius, float angle)
    {
        float radians = angle * Mathf.Deg2Rad;
        return centre + new Vector3(Mathf.Cos(radians) * radius, Mathf.Sin(radians) * radius, 0f);
    }

    private static float DegreesTo(Vector3 from, Vector3 to)
    {
        return Mathf.Atan2(to.y - from.y, to.x - from.x) * Mathf.Rad2Deg;
    }
}
