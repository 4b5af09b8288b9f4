/*
 * Holds one player's spawn, hit and defence counts plus name-tag text, all freely set by callers.
 */
using UnityEngine;

namespace HyperSentinel.Mixer
{
/// <summary>
/// Performance Stats for Mixer Players (i.e. "client").
/// </summary>
public class MixerPlayerStat
{
////////////////////////////////////////////////////////////////////////
/// Properties
////////////////////////////////////////////////////////////////////////
	public int SpawnCount { get; set; }
	/// <summary>
	/// Like the other counters, this starts at zero with no constructor needed.
	/// </summary>
	public int HitCount { get; set; }
	public int DefenceCount { get; set; }
	public string NameTagText { get; set; }


////////////////////////////////////////////////////////////////////////
/// Methods
////////////////////////////////////////////////////////////////////////
	public void ClearStats()
	{
		// Only the counters reset; NameTagText keeps its value.
		SpawnCount = 0;
		HitCount = 0;
		DefenceCount = 0;
	}      

}
} // namespace
