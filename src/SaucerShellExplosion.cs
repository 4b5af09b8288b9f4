using DG.Tweening;
using HSGlobals;
using UnityEngine;

/// <summary>
/// The pieces of a saucer's shell blown apart: each child flies out from the centre, spinning and
/// fading, and the effect removes itself when they are gone.
/// </summary>
public class SaucerShellExplosion : MonoBehaviour
{
    public float Duration = 0.75f;
    public float Distance = 40f;

    public static SaucerShellExplosion Create(Transform at)
    {
        var path = GameGlobals.PrefabPaths.EnemyEffects + "SaucerShellExplosion";
        var prefab = Resources.Load<GameObject>(path);
        var newObj = Instantiate(prefab, at.position, at.rotation);
        return newObj.GetComponent<SaucerShellExplosion>();
    }

    void Start()
    {
        foreach (Transform piece in transform)
        {
            Vector2 away = ((Vector2)piece.localPosition).normalized;
            piece.DOLocalMove(piece.localPosition + (Vector3)(away * Distance), Duration).SetEase(Ease.OutQuad);
            piece.DOLocalRotate(new Vector3(0f, 0f, Random.Range(-360f, 360f)), Duration, RotateMode.LocalAxisAdd);
            SpriteRenderer pieceRenderer = piece.GetComponent<SpriteRenderer>();
            if (pieceRenderer != null)
            {
                pieceRenderer.DOFade(0f, Duration);
            }
        }
        Destroy(gameObject, Duration);
    }
}
