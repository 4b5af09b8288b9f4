/*
 * Holds four per-level integer counters, set to zero on construction and whenever Reset is called.
 */
using System;

[Serializable]
public class LevelAggregates
{
	public int FormationsDestroyed;
	public int EnemiesDodged;
	public int SpeedBoosts;
	public int NoOfTimesInRedHealth;

	public LevelAggregates()
	{
		// Uses Reset so new and reused instances start at the same zero state.
		Reset();
	}

	public void Reset()
	{
		FormationsDestroyed = 0;
		EnemiesDodged = 0;
		SpeedBoosts = 0;
		NoOfTimesInRedHealth = 0;
	}
}
