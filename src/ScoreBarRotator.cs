/*
 * Unfolds a UI element vertically by tweening its Y scale from 0 to 1 over RotationSpeed seconds,
 * optionally after StartDelay.
 */
using UnityEngine;
using DG.Tweening;

public class ScoreBarRotator : MonoBehaviour
{
	public bool AutoStart = true;
	public float RotationSpeed = 0.35f;
	public float StartDelay;

	private RectTransform _Transform;

	void Awake()
	{
		_Transform = GetComponent<RectTransform>();
	}

	void Start()
	{
		// The height starts at zero so that the DOScaleY tween visibly opens the bar.
		_Transform.localScale = new Vector3(1f, 0f, 1f);

		if (AutoStart)
		{
			Run();
		}
	}

	public void Run()
	{
		if (StartDelay == 0f)
		{
			RotateBar();
		}
		else
		{
			DOVirtual.DelayedCall(StartDelay, RotateBar);
		}
	}

	private void RotateBar()
	{
		_Transform.DOScaleY(1f, RotationSpeed);
	}
}
