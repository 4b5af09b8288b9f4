/*
 * Exposes its inspector-set hit amount through IEnemyPlasmaBolt's explicit interface property.
 */
using UnityEngine;

public class SentryLazerBolt : MonoBehaviour, IEnemyPlasmaBolt
{    
    public int SentinelHitAmount = 3;
    int IEnemyPlasmaBolt.SentinelHitAmount => SentinelHitAmount;

    void Start() 
    {
	
	}
	
	void Update()
	{
	
	}    
}
