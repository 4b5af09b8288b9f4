// Store level max bonus values
public class LevelBonuses
{
	/// <summary>
	/// Level this set of maximum bonus values belongs to.
	/// </summary>
	public int Level { get; set; }
	public int Formation { get; set; }
	public int Time { get; set; }
	public int Skill { get; set; }
}
