/*
 * Holds a LevelMissionData list for every game mode and skill pair, all built by the constructor,
 * so Records finds any valid pair. Load and Save go through PlayerPrefs under keys made from a
 * caller-given prefix and the enum names, so renaming a mode or skill leaves its saved progress
 * unread.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using HSGlobals;

// Each mode's and skill's levels, indexed [level - 1]. Saved as one string per mode and skill:
// '0' locked, '1' unlocked, '2' completed.
public class MissionRecords
{
    private readonly Dictionary<(GameGlobals.GameMode, GameGlobals.SkillLevel), List<LevelMissionData>> _records =
        new Dictionary<(GameGlobals.GameMode, GameGlobals.SkillLevel), List<LevelMissionData>>();

    // The first level of each mode and skill starts unlocked; the QA skills start with all unlocked.
    internal MissionRecords()
    {
        foreach (GameGlobals.GameMode mode in Enum.GetValues(typeof(GameGlobals.GameMode)))
        {
            foreach (GameGlobals.SkillLevel skill in Enum.GetValues(typeof(GameGlobals.SkillLevel)))
            {
                List<LevelMissionData> levels = new List<LevelMissionData>();
                for (int i = 0; i < PlayerSettings.LevelCount; i++)
                {
                    // Relies on enum order: QALevels and every skill after it count as QA skills.
                    levels.Add(new LevelMissionData { IsUnlocked = i == 0 || skill >= GameGlobals.SkillLevel.QALevels });
                }
                _records[(mode, skill)] = levels;
            }
        }
    }

    public List<LevelMissionData> ArcadeMissionData(GameGlobals.SkillLevel skillLevel)
    {
        return Records(GameGlobals.GameMode.Arcade, skillLevel);
    }

    public List<LevelMissionData> HordeMissionData(GameGlobals.SkillLevel skillLevel)
    {
        return Records(GameGlobals.GameMode.Horde, skillLevel);
    }

    public List<LevelMissionData> BossRunMissionData(GameGlobals.SkillLevel skillLevel)
    {
        return Records(GameGlobals.GameMode.BossRun, skillLevel);
    }

    // For the level-complete step: marks the level completed and unlocks the next one.
    public void CompleteLevel(GameGlobals.GameMode gameMode, GameGlobals.SkillLevel skillLevel, int level)
    {
        // level is 1-based; 0 or a level past the list throws from the list indexer.
        List<LevelMissionData> levels = Records(gameMode, skillLevel);
        levels[level - 1].IsCompleted = true;
        levels[level - 1].IsUnlocked = true;
        // Completing the last level, 12 of 12, unlocks nothing further.
        if (level < levels.Count)
        {
            levels[level].IsUnlocked = true;
        }
    }

    internal List<LevelMissionData> Records(GameGlobals.GameMode gameMode, GameGlobals.SkillLevel skillLevel)
    {
        return _records[(gameMode, skillLevel)];
    }

    internal void Load(string prefix)
    {
        foreach (var entry in _records)
        {
            // A missing key reads as empty and keeps the constructor's defaults; a short string
            // updates only its leading levels, and extra characters are ignored.
            string saved = PlayerPrefs.GetString(Key(prefix, entry.Key), "");
            for (int i = 0; i < saved.Length && i < entry.Value.Count; i++)
            {
                entry.Value[i].IsCompleted = saved[i] == '2';
                // Any character but '0' unlocks, so '2' gives completed and unlocked, and an
                // unknown character gives unlocked but not completed.
                entry.Value[i].IsUnlocked = saved[i] != '0';
            }
        }
    }

    internal void Save(string prefix)
    {
        foreach (var entry in _records)
        {
            char[] states = new char[entry.Value.Count];
            for (int i = 0; i < states.Length; i++)
            {
                // Completed wins over the unlocked flag, and Load reads a '2' back as unlocked
                // too.
                states[i] = entry.Value[i].IsCompleted ? '2' : entry.Value[i].IsUnlocked ? '1' : '0';
            }
            PlayerPrefs.SetString(Key(prefix, entry.Key), new string(states));
        }
    }

    private static string Key(string prefix, (GameGlobals.GameMode mode, GameGlobals.SkillLevel skill) key)
    {
        // With an example prefix P1_, Arcade at Normal is stored under P1_Missions_Arcade_Normal.
        return prefix + "Missions_" + key.mode + "_" + key.skill;
    }
}
