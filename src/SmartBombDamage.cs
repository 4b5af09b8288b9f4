/*
 * Deals a fixed amount of damage to the Armour on this GameObject when TakeDamage is called, after
 * spawning an explosion effect. The effect is a red circle blast at three times scale that is
 * destroyed after 0.5 seconds, plus three star explosions at random points inside the sprite
 * bounds and a red star enemy explosion. Both explosion prefabs are loaded from Resources in
 * Awake. Nothing happens without Armour or once it is destroyed.
 */
using UnityEngine;
using DG.Tweening;

public class SmartBombDamage : MonoBehaviour
{	
	public int DamageLevel = 10;

    private GameObject _DestroyedExplosionPrefab;
    private GameObject _ExplosionStar4Prefab;
    private Armour _armour;

    void Awake()
	{
        _armour = gameObject.GetComponent<Armour>();
        _ExplosionStar4Prefab = RetrievePrefab("ExplosionStar4");
        _DestroyedExplosionPrefab = RetrievePrefab("ExplosionCircleBlast");
    }

    private static GameObject RetrievePrefab(string prefabName)
    {
        // The prefab name is appended directly to the explosions folder path.
        var path = HSGlobals.GameGlobals.PrefabPaths.Explosions + prefabName;
        return Resources.Load<GameObject>(path);
    }
	
	public void TakeDamage()
	{
        if (_armour == null)
        {
            return;
        }

        // A bomb reaching an already destroyed object spawns no effects either.
        if (_armour.destroyed)
        {
            return;
        }

        // Effects spawn before the damage, so they appear even when this hit destroys the armour.
        SmartBombObjectExplosion();
        _armour.TakeDamage(DamageLevel);
    }

    private void SmartBombObjectExplosion()
    {
        SpriteRenderer spriteRenderer = transform.GetComponent<SpriteRenderer>();
        // Without a SpriteRenderer all effects are skipped, but TakeDamage still applies the
        // damage.
        if (spriteRenderer == null)
        {
            return;
        }

        GameObject explosionObject = Instantiate(_DestroyedExplosionPrefab);
        explosionObject.transform.position = transform.position;
        ExplosionCircleBlastAnimator circleAnimator = explosionObject.GetComponent<ExplosionCircleBlastAnimator>();
        circleAnimator.CircleColour = ColourHelper.RedColour;
        circleAnimator.SetScale(3);
        circleAnimator.Animate();

        for (int index = 0; index < 3; index++)
        {
            // With the object at x = 10 and a bounds extent of 4, x is drawn from 6 to 14; the
            // bounds are in world space, so scaling is included.
            var x = Random.Range(transform.position.x - spriteRenderer.bounds.extents.x, transform.position.x + spriteRenderer.bounds.extents.x);
            var y = Random.Range(transform.position.y - spriteRenderer.bounds.extents.y, transform.position.y + spriteRenderer.bounds.extents.y);
            Vector3 randomPosition = new Vector3(x, y, transform.position.z);

            GameObject explosionStarRedObject = Instantiate(_ExplosionStar4Prefab);
            explosionStarRedObject.transform.position = randomPosition;
            ExplosionParticles explosionParticles = explosionStarRedObject.GetComponent<ExplosionParticles>();
            if (explosionParticles != null)
            {
                explosionParticles.RunAnimation("ExplosionStar4ColourCycle");
            }
        }

        EnemyExplosion.Create(transform, EnemyExplosion.EnemyExplosionTypes.StarRed);
               
        DOVirtual.DelayedCall(0.5f, () =>
        {         
            Destroy(explosionObject.gameObject);
        });
    }
}
