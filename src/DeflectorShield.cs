/*
 * When the hit particle prefab is an ExplosionCircleBlastAnimator, spawns a tinted copy at the hit
 * point, animates it, and reverses it 0.1 seconds later.
 */
using UnityEngine;
using DG.Tweening;

public class DeflectorShield : SolidObject 
{
	public override void AnimateHitParticles(Vector3 hitPosition, Color particleColour)
	{
		if(null == _HitParticles)
			return;
		
		if (!(_HitParticles is ExplosionCircleBlastAnimator))
			return;

		ExplosionCircleBlastAnimator particles = Instantiate(_HitParticles) as ExplosionCircleBlastAnimator;
		if(null == particles)
			return;

		particles.transform.position = hitPosition;
		particles.Colourize(particleColour);
		particles.Animate();

		DOVirtual.DelayedCall(0.1f, () =>
		{
			particles.AnimateBack();
		});
	}
}
