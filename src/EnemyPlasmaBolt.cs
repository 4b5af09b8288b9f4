/*
 * Once activated, the bolt's sprite size grows and shrinks in repeated random tween cycles.
 * Activate resets the size, shows the object and tweens it to 50x12 over 2 seconds. After that,
 * Update starts a new cycle whenever none is pending or playing: it waits 1 to 4 seconds, then
 * tweens to a random width of 50 to 139.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class EnemyPlasmaBolt : MonoBehaviour, IEnemyPlasmaBolt
{
    private SpriteRenderer _renderer;
    private Tweener _sizeTween;
    /// <summary>
    /// Stays true from the start of a cycle's delay until its tween completes, so Update never
    /// overlaps cycles.
    /// </summary>
    private bool _animating;

    public int SentinelHitAmount => 2;

    void Awake()
    {
        _renderer = GetComponent<SpriteRenderer>();
    }

    void Start()
    {
        gameObject.SetActive(false);
    }

    void Update()
    {
        if (_animating) return;
        // Null until Activate's first tween exists, so no cycles run before activation.
        if (_sizeTween == null) return;
        if (_sizeTween.IsPlaying()) return;

        float afterDuration = Random.Range(1f, 4f);
        Vector2 newSize = new Vector2(Random.Range(50, 140), 12);
        StartCoroutine(AnimateBeamSize(afterDuration, newSize));
    }

    public void Activate()
    {
        _renderer.size = new Vector2(1, 0.5f);
        gameObject.SetActive(true);
        StartCoroutine(AnimateBeamSize(0f, new Vector2(50, 12)));
    }

    private IEnumerator AnimateBeamSize(float afterDuration, Vector2 newSize)
    {
        _animating = true;

        yield return new WaitForSeconds(afterDuration);

        _sizeTween = DOTween.To(() => _renderer.size,
            (s) => { _renderer.size = s; }, newSize, 2f)
            .OnComplete(() => { _animating = false; });
    }
}
