using System.Collections.Generic;
using UnityEngine;
using HSGlobals;

// The mission list: a MissionPanelElement row per level, and the completion panels among the
// children.
public class MissionPanel : MonoBehaviour
{
    public GameObject MissionPanelElementPrefab;
    public float RowSpacing = 12.0f;

    private readonly List<MissionPanelElement> _rows = new List<MissionPanelElement>();

    void Start()
    {
        BuildPanel();
    }

    // Rows are made once; their Start draws the medal stars, which cannot change in the menu.
    public void BuildPanel()
    {
        if (_rows.Count == 0)
        {
            for (int level = 1; level <= PlayerSettings.LevelCount; level++)
            {
                GameObject row = Instantiate(MissionPanelElementPrefab);
                row.transform.parent = transform;
                row.transform.localPosition = new Vector3(0.0f, -(level - 1) * RowSpacing, 0.0f);
                MissionPanelElement element = row.GetComponent<MissionPanelElement>();
                element.LevelNumber = level;
                _rows.Add(element);
            }
        }

        // The chosen level is white, the others yellow, as on the medal screen.
        int currentLevel = PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).CurrentLevel;
        foreach (MissionPanelElement row in _rows)
        {
            row.LevelColour = row.LevelNumber == currentLevel ? ColourHelper.WhiteColour : ColourHelper.YellowColour;
            row.UpdateLevelObject();
            row.UpdateModePips(false, !PlayerSettings.IsLevelAllowed(row.LevelNumber));
        }

        MedalCompletionPanel medalCompletion = GetComponentInChildren<MedalCompletionPanel>();
        if (medalCompletion != null)
        {
            medalCompletion.BuildPanel();
        }

        TotalCompletionPanel totalCompletion = GetComponentInChildren<TotalCompletionPanel>();
        if (totalCompletion != null)
        {
            totalCompletion.BuildPanel();
        }
    }
}
