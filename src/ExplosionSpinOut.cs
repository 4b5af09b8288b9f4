using DG.Tweening;
using UnityEngine;

/// <summary>
/// Spin-out death of a boss part. Left disabled on the prefab; enabling it sends the part spinning
/// away from its parent's centre as it shrinks, then bursts and removes it.
/// </summary>
public class ExplosionSpinOut : MonoBehaviour
{
    public float Duration = 1f;
    public float Distance = 60f;
    public int Spins = 3;

    void OnEnable()
    {
        Vector2 away = ((Vector2)transform.localPosition).normalized;
        if (away == Vector2.zero)
        {
            away = Vector2.up;
        }

        transform.DOLocalRotate(new Vector3(0f, 0f, 360f * Spins), Duration, RotateMode.LocalAxisAdd).SetEase(Ease.Linear);
        transform.DOLocalMove(transform.localPosition + (Vector3)(away * Distance), Duration).SetEase(Ease.OutQuad);
        transform.DOScale(0f, Duration).SetEase(Ease.InQuad).OnComplete(() =>
        {
            Destroy(gameObject);
            EnemyExplosion.Create(transform, EnemyExplosion.EnemyExplosionTypes.Star);
        });
    }
}
