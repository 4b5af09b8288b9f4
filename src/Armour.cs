/*
 * Counts hits against a fixed threshold, exposes the damage as a level and a percent, and disables
 * the object's 2D collider once destroyed. TakeDamage broadcasts OnTakeDamage and, on the
 * destroying hit, OnDestroyed, then reports the kill to any MixerManager. A threshold of zero
 * makes damage calls return early.
 */
using UnityEngine;
using HyperSentinel.Mixer;

public class Armour : MonoBehaviour, IMixerTaggable
{

	public int _HitsToKill;
	private int _hitsTaken;
	private Collider2D _collider;
	
	public MixerPlayerStat PlayerStat { get; set; }

	public int damageLevel
	{
		get
		{
			// Overkill can push the count past the threshold, so 3 hits against 2 reports 2.
			return Mathf.Min(_hitsTaken, _HitsToKill); 
		}
	}

	public float damagePercent
	{
		get
		{
			// For example, 1 hit of 4 gives 25.
			return (float)damageLevel / (float)_HitsToKill * 100.0f;
		}
	}
	
	public bool destroyed
	{
		get
		{
			return _hitsTaken >= _HitsToKill;
		}
	}
	
	public void MarkAsDestroyed()
	{
		if (_HitsToKill == 0)
			return;
			
		if (destroyed)
			return;
			
		_hitsTaken = _HitsToKill;
		
		if (_collider != null)
			_collider.enabled = false;
	}	
	
	public void Reset()
	{
		_hitsTaken = 0;

		if (_collider != null)
			_collider.enabled = true;
	}


	void Awake()
	{
		// Null when no Collider2D is attached, which is why every toggle checks it.
		_collider = GetComponent<Collider2D>();
	}

	// Use this for initialization
	void Start ()
	{
		_hitsTaken = 0;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void TakeDamage(int hits)
	{
		if (_HitsToKill == 0)
			return;
		
		if (destroyed)
			return;
			
		_hitsTaken += hits;
		gameObject.SendMessage("OnTakeDamage", SendMessageOptions.DontRequireReceiver);
		// Only the hit that crosses the threshold gets here, because later hits stop at the
		// earlier guard.
		if (destroyed)
		{
			gameObject.SendMessage("OnDestroyed", SendMessageOptions.DontRequireReceiver);
			if (_collider != null)
				_collider.enabled = false;

			MixerManager mixerManager = FindObjectOfType<MixerManager>();
			if (mixerManager != null)
				mixerManager.EnemyKilled(gameObject);
		}
	}
}
