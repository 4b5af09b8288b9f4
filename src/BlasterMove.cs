/*
 * Moves the object up and down about its local origin in a repeating loop: each step picks a
 * target on the opposite side of zero, between 35 and 100 percent of MaximumExtent away, tweens
 * there, and schedules the next step PauseDuration seconds later until MoveStop clears the flag.
 */
using DG.Tweening;
using UnityEngine;

public class BlasterMove : MonoBehaviour
{
    public float Speed = 1.0f;
    public float MaximumExtent = 50;
    public float PauseDuration = 5;

    private bool _allowMove = false;

    void Start()
    {
        MoveStart();
    }

    public void MoveStart()
    {
        _allowMove = true;
        RunMove();
    }
    public void MoveStop()
    {
        _allowMove = false;
    }

    private void RunMove()
    {
        if (!_allowMove)
            return;

        var destinationY = 0f;

        var startUp = false;
        if (transform.localPosition.y > 0)
        {
            startUp = true;
        }
        else if (transform.localPosition.y < 0)
        {
            startUp = false;
        }
        else
        {
            startUp = (Random.Range(0, 2) == 0);
        }

        if (startUp)
        {
            destinationY = -Random.Range(MaximumExtent * 0.35f, MaximumExtent);
        }
        else
        {
            destinationY = Random.Range(MaximumExtent * 0.35f, MaximumExtent);
        }

        if (destinationY != 0f)
        {
            // Duration scales with distance: with MaximumExtent 50 and Speed 1, a target of -30
            // takes 0.6 seconds.
            var duration = Speed * (Mathf.Abs(destinationY) / MaximumExtent);
            transform
                .DOLocalMoveY(destinationY, duration);
        }

        // Start another move
        if (_allowMove)
        {
            DOVirtual.DelayedCall(PauseDuration, RunMove, false);
        }
    }
}
