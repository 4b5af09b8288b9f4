/*
 * This holds one player's options, progress and medals. They are read from PlayerPrefs under a
 * "<number>_" key prefix when the object is built and written back by Save. It also holds run
 * state (energy, timer, multiplier, aggregates), which StartNewGame resets. Level stepping wraps
 * over the 12 levels and skips any level the demo flags bar.
 */
using System;
using System.Text;
using UnityEngine;
using HSGlobals;

// One player's saved settings and progress (PlayerPrefs keys start with the player number),
// plus the values of the current run.
public class PlayerSettings
{
    internal const int LevelCount = 12;
    internal const int MedalsPerLevel = 5;
    private const int FullEnergy = 10;

    private readonly string _prefix;
    /// <summary>
    /// This is the mode that gets saved and restored. GameMode can differ from it while a mixer
    /// game forces Horde.
    /// </summary>
    private GameGlobals.GameMode _lastGameMode;
    /// <summary>
    /// Medal m of level l, both 1-based, is at index (l-1)*5 + m-1, so level 3, medal 2 is index
    /// 11.
    /// </summary>
    private readonly bool[] _medals = new bool[LevelCount * MedalsPerLevel];

    public int HiScore { get; set; }
    public bool DayNightCycle { get; private set; }
    public GraphicsMode GraphicsMode { get; set; }
    public VolumeLevel MusicVolume { get; set; }
    public VolumeLevel SoundVolume { get; set; }
    public GameGlobals.GameMode GameMode { get; private set; }
    public GameGlobals.SkillLevel SkillLevel { get; set; }
    public int CurrentLevel { get; set; }
    public int MedalInfoCurrentLevel { get; set; }
    public MissionRecords MissionRecords { get; private set; }

    // Run values, not saved.
    public bool MixerOn { get; private set; }
    public bool MixerModeOn { set { MixerOn = value; } }
    public int CurrentEnergy { get; set; }
    public float CurrentTimer { get; set; }
    public Multiplier CurrentMultiplier { get; private set; }
    public LevelAggregates CurrentLevelAggregates { get; } = new LevelAggregates();

    // The digit of the level's name: 1A-1C are sector 1, ... 5A is sector 5.
    public int CurrentSector
    {
        // This subtracts '0' from the first character of the level name, so a name starting '3'
        // gives 3; the name must begin with a digit.
        get { return LevelMapper.LevelName(CurrentLevel)[0] - '0'; }
    }

    internal PlayerSettings(int playerNumber)
    {
        _prefix = playerNumber + "_";
        // Load must run first, because StartNewGame takes the loaded CurrentLevel, already clamped
        // to 1-12.
        Load();
        StartNewGame(CurrentLevel);
    }

    public void SetGameMode(GameGlobals.GameMode gameMode)
    {
        GameMode = gameMode;
        _lastGameMode = gameMode;
    }

    // Back to the mode last chosen in the mission menu (a mixer game forces Horde).
    public void ResetToLastGameMode()
    {
        GameMode = _lastGameMode;
    }

    public void IncrementLevel()
    {
        StepLevel(1);
    }

    public void DecrementLevel()
    {
        StepLevel(-1);
    }

    public bool IsStartGameValid()
    {
        // CurrentLevel is 1-based, hence the -1 when indexing the records for the current mode and
        // skill.
        return IsLevelAllowed(CurrentLevel) && MissionRecords.Records(GameMode, SkillLevel)[CurrentLevel - 1].IsUnlocked;
    }

    public void StartNewGame(int level)
    {
        CurrentLevel = level;
        CurrentEnergy = FullEnergy;
        CurrentTimer = 0f;
        // Multiplier.Reset keeps the hit count and timer, so a fresh one is used.
        CurrentMultiplier = new Multiplier();
        CurrentLevelAggregates.Reset();
    }

    public void StartNewMixerGame(int level)
    {
        StartNewGame(level);
        // This is set after StartNewGame, and _lastGameMode is left alone, so ResetToLastGameMode
        // restores the menu's choice.
        GameMode = GameGlobals.GameMode.Horde;
        MixerOn = true;
    }

    public int GetBestSurvivalTime(GameGlobals.GameMode gameMode, int level, GameGlobals.SkillLevel skillLevel)
    {
        // This returns 0 when no time is stored.
        return PlayerPrefs.GetInt(SurvivalKey(gameMode, level, skillLevel), 0);
    }

    // Written to PlayerPrefs at once; PlayerSettingManager.Save writes the file.
    public void SetBestSurvivalTime(GameGlobals.GameMode gameMode, int level, GameGlobals.SkillLevel skillLevel, int seconds)
    {
        PlayerPrefs.SetInt(SurvivalKey(gameMode, level, skillLevel), seconds);
    }

    public MedalInfo GetMedalInfo(int level, int medal)
    {
        return GameGlobals.medalManager.GetMedalInfo(level, medal);
    }

    public bool IsMedalAchieved(int level, int medal)
    {
        // The range check runs first, so a pair it rejects gives false before the array is
        // indexed.
        return MedalManager.IsInRange(level, medal) && _medals[(level - 1) * MedalsPerLevel + medal - 1];
    }

    // Medals once achieved stay achieved.
    public void AwardMedals(int level, bool[] earned)
    {
        for (int medal = 0; medal < MedalsPerLevel; medal++)
        {
            // OR-ing keeps medals already won. earned is 0-based and needs at least 5 entries, and
            // level must be 1-12 to stay inside the array.
            _medals[(level - 1) * MedalsPerLevel + medal] |= earned[medal];
        }
    }

    // Demo builds hold levels 1-3, or 1, 2 and 5 (the medal screen's demo order).
    internal static bool IsLevelAllowed(int level)
    {
        // This flag is checked before Demo_Game and overrides it.
        if (GameGlobals.AllowOnlyFirst3Level)
        {
            return level <= 3;
        }
        return !GameGlobals.Demo_Game || level == 1 || level == 2 || level == 5;
    }

    internal void Save()
    {
        SetInt("HiScore", HiScore);
        SetInt("DayNightCycle", DayNightCycle ? 1 : 0);
        SetInt("GraphicsMode", (int)GraphicsMode);
        SetInt("MusicVolume", (int)MusicVolume);
        SetInt("SoundVolume", (int)SoundVolume);
        // _lastGameMode is saved rather than GameMode, so a mixer game's forced Horde is never
        // stored.
        SetInt("GameMode", (int)_lastGameMode);
        SetInt("SkillLevel", (int)SkillLevel);
        SetInt("CurrentLevel", CurrentLevel);
        SetInt("MedalInfoCurrentLevel", MedalInfoCurrentLevel);

        StringBuilder medals = new StringBuilder();
        foreach (bool achieved in _medals)
        {
            medals.Append(achieved ? '1' : '0');
        }
        // One character per flag, in array order: 60 characters of '0' or '1'.
        PlayerPrefs.SetString(_prefix + "Medals", medals.ToString());
        MissionRecords.Save(_prefix);
    }

    private void Load()
    {
        HiScore = GetInt("HiScore", 0);
        // Day/night cycling defaults to on when no value is stored.
        DayNightCycle = GetInt("DayNightCycle", 1) == 1;
        GraphicsMode = (GraphicsMode)GetInt("GraphicsMode", (int)GraphicsMode.Standard);
        MusicVolume = (VolumeLevel)GetInt("MusicVolume", (int)VolumeLevel.High);
        SoundVolume = (VolumeLevel)GetInt("SoundVolume", (int)VolumeLevel.High);
        _lastGameMode = (GameGlobals.GameMode)GetInt("GameMode", (int)GameGlobals.GameMode.Arcade);
        GameMode = _lastGameMode;
        SkillLevel = (GameGlobals.SkillLevel)GetInt("SkillLevel", (int)GameGlobals.SkillLevel.Normal);
        // Clamping pulls a stored value back into 1-12, so 0 becomes 1 and 20 becomes 12.
        CurrentLevel = Math.Clamp(GetInt("CurrentLevel", 1), 1, LevelCount);
        MedalInfoCurrentLevel = Math.Clamp(GetInt("MedalInfoCurrentLevel", 1), 1, LevelCount);

        string medals = PlayerPrefs.GetString(_prefix + "Medals", "");
        for (int i = 0; i < _medals.Length; i++)
        {
            // A short or absent string leaves the remaining medals false, and any character other
            // than '1' reads as not achieved.
            _medals[i] = i < medals.Length && medals[i] == '1';
        }
        MissionRecords = new MissionRecords();
        MissionRecords.Load(_prefix);
    }

    // Steps through the allowed levels, wrapping 12 to 1 and 1 to 12.
    private void StepLevel(int step)
    {
        int level = CurrentLevel;
        do
        {
            // The level is shifted to 0-based, stepped, wrapped and shifted back: 12 stepped by +1
            // gives (11+1+12)%12+1 = 1, and 1 stepped by -1 gives (0-1+12)%12+1 = 12. Adding
            // LevelCount keeps the operand non-negative.
            level = (level - 1 + step + LevelCount) % LevelCount + 1;
        }
        while (!IsLevelAllowed(level));
        CurrentLevel = level;
    }

    private string SurvivalKey(GameGlobals.GameMode gameMode, int level, GameGlobals.SkillLevel skillLevel)
    {
        // For example, prefix "1_", Arcade, level 4 and Normal give
        // "1_BestSurvival_Arcade_4_Normal".
        return _prefix + "BestSurvival_" + gameMode + "_" + level + "_" + skillLevel;
    }

    private int GetInt(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(_prefix + key, defaultValue);
    }

    private void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(_prefix + key, value);
    }
}
