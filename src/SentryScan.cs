/*
 * Rotates its GameObject about local z with one DOTween rotation at a time, either by a relative
 * amount or to an absolute angle. Both start methods do nothing while the current rotation still
 * plays, and ScanStop kills it so the next start takes effect.
 */
using UnityEngine;
using DG.Tweening;

public class SentryScan : MonoBehaviour 
{
    private Tween _rotateTween;

    public void ScanStart(float scanByAngle, float scanSpeed)
    {
        if (_rotateTween != null)
        {
            if (_rotateTween.IsPlaying())
            {
                return;
            }
        }

        // LocalAxisAdd turns by the full amount, so 300 degrees is not shortened to -60.
        _rotateTween = transform.DOBlendableLocalRotateBy(new Vector3(0, 0, scanByAngle), scanSpeed, RotateMode.LocalAxisAdd);
    }

    public void RotateToAngle(float scanAngle, float scanSpeed)
    {
        if (_rotateTween != null)
        {
            if (_rotateTween.IsPlaying())
            {
                return;
            }
        }

        // RotateMode.Fast takes the shortest way to the target angle.
        _rotateTween = transform.DOLocalRotate(new Vector3(0, 0, scanAngle), scanSpeed, RotateMode.Fast);
    }

    public void ScanStop()
    {
        if (_rotateTween == null)
        {
            return;
        }

        _rotateTween.Kill();
    }
}
