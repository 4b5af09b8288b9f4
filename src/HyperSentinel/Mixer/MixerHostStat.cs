/*
 * Tracks the host's kill and dodge counts and a running score that starts at DefaultScore and
 * rises by a fixed bonus for each recorded event.
 */
using UnityEngine;

namespace HyperSentinel.Mixer
{
/// <summary>
/// Performance Stats for Mixer Hosting (i.e. "player").
/// </summary>
public class MixerHostStat
{
    /// <summary>
    /// These bonuses are static and writable, so changing one alters scoring for every instance
    /// from then on.
    /// </summary>
    public static int DefaultScore = 1000;
    public static int KillScore = 100;
    public static int DodgeScore = 500;

    private int _kills = 0;
    private int _dodges = 0;
    private int _score = DefaultScore;

////////////////////////////////////////////////////////////////////////
// Member Functions
////////////////////////////////////////////////////////////////////////
            public MixerHostStat()
{
    ClearStats();
}

	public int Score { get { return _score; } }
	public int Kills { get { return _kills; } }					
	public int Dodges { get { return _dodges; } }
	
	public void ClearStats()
	{
		_score = DefaultScore;
		_kills = 0;
		_dodges = 0;
	}

	public void RecordEnemyKill()
	{
		_kills++;
		// Example: from a fresh 1000, one kill then one dodge gives 1600.
		_score += KillScore;
	}

	public void RecordDodge()
	{
		_dodges++;
		_score += DodgeScore;
	}



}
} // namespace
