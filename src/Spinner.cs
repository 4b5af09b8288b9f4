/*
 * Rotates a decoration in half turns for as long as its cannon survives, then removes the
 * decoration.
 */
using UnityEngine;
using DG.Tweening;
using System.Diagnostics.CodeAnalysis;

[SuppressMessage("ReSharper", "StringLiteralTypo")]
public class Spinner : MonoBehaviour
{
    ICannon _cannon;

    string _tweenKeyRotate = System.Guid.NewGuid().ToString();

    void Awake()
    {
        var parentTransform = transform.parent;

        // The cannon is searched for on the parent and all its children, this object included.
        _cannon = parentTransform.GetComponentInChildren<ICannon>();
    }

    void Start()
    {
        if (_cannon == null) return;

        Spin();
    }

    /// <summary>
    /// The decoration removes itself once its cannon is destroyed; without a cannon it stays still.
    /// </summary>
    void Update()
    {
        if (_cannon != null && _cannon.IsDestroyed)
        {
            Destroy(gameObject);
        }
    }

    private void Spin()
    {
        if (_cannon.IsDestroyed) return;

        // Each half turn takes 0.35 s and a new one starts every 0.6 s, leaving a 0.25 s pause;
        // the chain stops once the cannon reports destroyed.
        transform.DOBlendableRotateBy(new Vector3(0, 0, 180f), 0.35f, RotateMode.LocalAxisAdd).SetId(_tweenKeyRotate);
        DOVirtual.DelayedCall(0.6f, Spin, false).SetLink(gameObject);
    }
}
