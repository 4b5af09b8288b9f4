using System.Collections;
using UnityEngine;

// Flashes the hit colour mask (a _2dxFX_Color on this object or a child) for a moment.
public class HitMaskFlash : MonoBehaviour
{
    private const float FlashDuration = 0.2f;

    private _2dxFX_Color _mask;

    public void Animate()
    {
        if (_mask == null)
        {
            return;
        }
        StopAllCoroutines();
        StartCoroutine(Flash());
    }

    void Awake()
    {
        _mask = GetComponentInChildren<_2dxFX_Color>(true);
    }

    IEnumerator Flash()
    {
        _mask.enabled = true;
        yield return new WaitForSeconds(FlashDuration);
        _mask.enabled = false;
    }
}
