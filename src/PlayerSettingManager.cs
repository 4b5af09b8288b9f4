/*
 * A lazily created single instance maps player numbers to PlayerSettings. Player creates an entry
 * on first access, and its constructor reads PlayerPrefs. Load always replaces the entry with a
 * freshly read one and then calls onLoaded at once. Save writes the player's values and then has
 * PlayerPrefs write them to disk.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Holds each player's settings; Load and Save go through PlayerPrefs.
public class PlayerSettingManager
{
    private static PlayerSettingManager _instance;
    private readonly Dictionary<int, PlayerSettings> _players = new Dictionary<int, PlayerSettings>();

    public static PlayerSettingManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PlayerSettingManager();
            }
            return _instance;
        }
    }

    // A player not loaded yet is read from PlayerPrefs on first use.
    public PlayerSettings Player(int playerNumber)
    {
        PlayerSettings settings;
        if (!_players.TryGetValue(playerNumber, out settings))
        {
            settings = new PlayerSettings(playerNumber);
            _players[playerNumber] = settings;
        }
        return settings;
    }

    public void Load(int playerNumber, Action onLoaded)
    {
        // The previous entry is discarded, so any change not yet written by Save is lost.
        _players[playerNumber] = new PlayerSettings(playerNumber);
        if (onLoaded != null)
        {
            onLoaded();
        }
    }

    public void Save(int playerNumber)
    {
        // Player creates the entry if it is absent, so saving an unused player writes back its
        // stored or default values.
        Player(playerNumber).Save();
        PlayerPrefs.Save();
    }
}
