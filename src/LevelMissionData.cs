// One level's progress in one game mode and skill.
public class LevelMissionData
{
    public bool IsCompleted { get; internal set; }
    public bool IsUnlocked { get; internal set; }
}
