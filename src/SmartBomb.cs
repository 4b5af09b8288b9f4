/*
 * Fires a left or right Animator trigger chosen by horizontal direction, then destroys the parent
 * object when AnimationComplete is called; Awake must cache the Animator before Animate runs.
 */
using HSGlobals;
using UnityEngine;

public class SmartBomb : MonoBehaviour {
	private Animator _animator;

	public static class AnimatorVars {
		public static string Left = "SmartBombLeft";
		public static string Right = "SmartBombRight";
	}

	private void Awake() {
		_animator = GetComponent<Animator>();
	}

	private void Start() {
	}

	public void Animate(GameGlobals.HorizontalDirection direction) {
		// Any other direction value fires no trigger.
		switch (direction) {
			case GameGlobals.HorizontalDirection.Left:
				_animator.SetTrigger(AnimatorVars.Left);
				break;
			case GameGlobals.HorizontalDirection.Right:
				_animator.SetTrigger(AnimatorVars.Right);
				break;
		}
	}
	
	public void AnimationComplete() {
		// Destroying the parent also removes this object.
		Destroy(transform.parent.gameObject);
	}
}
