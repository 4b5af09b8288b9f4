/*
 * Builds one entry of a mission list for a single level: a level-name label, a row of medal stars
 * and three pips for the arcade, horde and boss-run modes. Awake finds the named child objects,
 * Start builds the label and medals, and UpdateLevelObject, UpdateModePips and UpdateMedalStars
 * rebuild parts on demand. Each pip's sprite and colour come from the player's mission records for
 * the current skill level, and from whether this level and mode are the ones currently selected.
 */
using UnityEngine;
using HyperSentinel;
using HSGlobals;

public class MissionPanelElement : MonoBehaviour
{
    public GameObject MissionElementMedalPrefab;
    public Sprite GameModeCompleteSprite;
    public Sprite GameModeUnlockedSprite;
    public Sprite GameModeLockedSprite;
    public Sprite GameModeSelectedSprite;

    /// <summary>
    /// Children found by name in Awake; each stays null when its child is absent, and only
    /// UpdateLevelObject checks for that.
    /// </summary>
    private GameObject _levelObject;
    private GameObject _medalPanel;
    private GameObject _arcadeModePip, _hordeModePip, _bossModePip;

    private GameObject _levelText;
    /// <summary>
    /// One-based: UpdateModePips indexes the mission records with LevelNumber - 1, so level 1 reads
    /// element 0.
    /// </summary>
    public int LevelNumber = 1;
    public float LevelScale = 1.0f;
    public Color LevelColour = ColourHelper.YellowColour;

    void Awake()
    {
        Transform levelChildTransform = this.transform.Find("Level");
        if (levelChildTransform != null)
        {
            _levelObject = levelChildTransform.gameObject;
        }

        Transform medalChildTransform = this.transform.Find("Medals");
        if (medalChildTransform != null)
        {
            _medalPanel = medalChildTransform.gameObject;
        }

        Transform arcadeModeChildTransform = this.transform.Find("ArcadeMode");
        if (arcadeModeChildTransform != null)
        {
            _arcadeModePip = arcadeModeChildTransform.gameObject;
        }

        // The "SurgeMode" child supplies the horde pip.
        Transform surgeModeChildTransform = this.transform.Find("SurgeMode");
        if (surgeModeChildTransform != null)
        {
            _hordeModePip = surgeModeChildTransform.gameObject;
        }

        Transform bossModeChildTransform = this.transform.Find("BossMode");
        if (bossModeChildTransform != null)
        {
            _bossModePip = bossModeChildTransform.gameObject;
        }
    }

    void Start()
    {
        UpdateLevelObject();
        CreateMedalStars();
    }

    public void UpdateLevelObject()
    {
        if (_levelObject == null)
        {
            return;
        }

        // Removes the previous label so that repeated calls leave only one.
        if (_levelText != null)
        {
            Destroy(_levelText);
        }

        Rect levelTextSize;
        _levelText = Charset.Instance.GetStringAsSprite(LevelMapper.LevelName(this.LevelNumber), out levelTextSize, HSGlobals.GameGlobals.SortingLayers.HUDElement, HSGlobals.GameGlobals.GameLayers.HUD);
        _levelText.transform.parent = _levelObject.transform;
        // Shifting by half the width offsets the label from the Level object's origin, so a
        // 24-wide name sits at x = 12. The scale is set afterwards and does not change this
        // offset.
        _levelText.transform.localPosition = new Vector3(levelTextSize.width * 0.5f, 0.0f);
        _levelText.transform.localScale = new Vector3(LevelScale, LevelScale, LevelScale);
        Charset.ColourCharSetSprite(_levelText, LevelColour);
    }

    /// <summary>
    /// ignoreSelected turns off the highlight for the current level and mode, and setAllLocked
    /// draws every pip as locked whatever the records say. Each mode reads its own record list for
    /// the player's current skill level.
    /// </summary>
    public void UpdateModePips(bool ignoreSelected = false, bool setAllLocked = false)
    {
        //Show Arcade stats
        PlayerSettings playerSettings = PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber);

        LevelMissionData arcadeMissionData = playerSettings.MissionRecords.ArcadeMissionData(playerSettings.SkillLevel)[this.LevelNumber - 1];
        SpriteRenderer modeSpriteRenderer = _arcadeModePip.GetComponent<SpriteRenderer>();
        DrawPip(arcadeMissionData, modeSpriteRenderer, GameGlobals.GameMode.Arcade, ignoreSelected, setAllLocked);

        //Show Horde stats
        LevelMissionData hordeMissionData = playerSettings.MissionRecords.HordeMissionData(playerSettings.SkillLevel)[this.LevelNumber - 1];
        modeSpriteRenderer = _hordeModePip.GetComponent<SpriteRenderer>();
        DrawPip(hordeMissionData, modeSpriteRenderer, GameGlobals.GameMode.Horde, ignoreSelected, setAllLocked);

        //Show Boss stats
        LevelMissionData bossMissionData = playerSettings.MissionRecords.BossRunMissionData(playerSettings.SkillLevel)[this.LevelNumber - 1];
        modeSpriteRenderer = _bossModePip.GetComponent<SpriteRenderer>();
        DrawPip(bossMissionData, modeSpriteRenderer, GameGlobals.GameMode.BossRun, ignoreSelected, setAllLocked);
    }

    public void UpdateMedalStars()
    {
        // Unity's Destroy takes effect at the end of the frame, so the old stars still exist while
        // CreateMedalStars adds the new set.
        MissionElementMedal[] medals = _medalPanel.transform.GetComponentsInChildren<MissionElementMedal>();
        foreach (MissionElementMedal medal in medals)
        {
            Destroy(medal.gameObject);
        }

        CreateMedalStars();
    }

    /// <summary>
    /// The order of priority is setAllLocked, then completed, then unlocked, then locked. The
    /// colour is reset to white first because only some branches below set a colour, and without
    /// this the renderer would keep its previous tint.
    /// </summary>
    private void DrawPip(LevelMissionData missionData, SpriteRenderer renderer, GameGlobals.GameMode gameMode, bool ignoreSelected, bool setAllLocked)
    {
        renderer.color = ColourHelper.WhiteColour;
        if (setAllLocked)
        {
            DrawPipLocked(renderer, gameMode, ignoreSelected);
        }
        else if (missionData.IsCompleted)
        {
            DrawPipComplete(renderer, gameMode, ignoreSelected);
        }
        else if (missionData.IsUnlocked)
        {
            DrawPipUnlocked(renderer, gameMode, ignoreSelected);
        }
        else
        {
            DrawPipLocked(renderer, gameMode, ignoreSelected);
        }
    }

    private void DrawPipComplete(SpriteRenderer renderer, GameGlobals.GameMode gameMode, bool ignoreSelected)
    {
        PlayerSettings playerSettings = PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber);
        // A pip counts as selected when it matches the player's current level and game mode and
        // ignoreSelected is false. Selected completed pips are white; all other completed pips are
        // green.
        if (!ignoreSelected && (playerSettings.CurrentLevel == this.LevelNumber) && (playerSettings.GameMode == gameMode))
        {
            renderer.sprite = GameModeCompleteSprite;
            renderer.color = ColourHelper.WhiteColour;
        }
        else
        {
            renderer.sprite = GameModeCompleteSprite;
            renderer.color = ColourHelper.GreenColour;
        }
    }

    /// <summary>
    /// Unselected pips keep the white that DrawPip sets first.
    /// </summary>
    private void DrawPipUnlocked(SpriteRenderer renderer, GameGlobals.GameMode gameMode, bool ignoreSelected = false)
    {
        PlayerSettings playerSettings = PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber);
        if (!ignoreSelected && (playerSettings.CurrentLevel == this.LevelNumber) && (playerSettings.GameMode == gameMode))
        {
            // Selected pips use the complete sprite in every state and differ only by colour.
            renderer.sprite = GameModeCompleteSprite;
            renderer.color = ColourHelper.WhiteColour;
        }
        else
        {
            renderer.sprite = GameModeUnlockedSprite;
        }
    }

    /// <summary>
    /// Selected locked pips use the complete sprite tinted gray; unselected ones show the locked
    /// sprite in the white that DrawPip set.
    /// </summary>
    private void DrawPipLocked(SpriteRenderer renderer, GameGlobals.GameMode gameMode, bool ignoreSelected = false)
    {
        PlayerSettings playerSettings = PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber);
        if (!ignoreSelected && (playerSettings.CurrentLevel == this.LevelNumber) && (playerSettings.GameMode == gameMode))
        {
            renderer.sprite = GameModeCompleteSprite;
            renderer.color = ColourHelper.GrayColour;
        }
        else
        {
            renderer.sprite = GameModeLockedSprite;
        }
    }

    /// <summary>
    /// Builds PlayerSettings.MedalsPerLevel stars under the Medals child at half scale, 10 units
    /// apart, so the first sits at x = 0, the second at 10 and the third at 20. This needs both the
    /// Medals child and MissionElementMedalPrefab to be set.
    /// </summary>
    private void CreateMedalStars()
    {
        float currentMedalStarX = 0.0f;

        for (int medalIndex = 0; medalIndex < PlayerSettings.MedalsPerLevel; ++medalIndex)
        {
            GameObject medalStar = GameObject.Instantiate(MissionElementMedalPrefab);
            // Parenting first makes the x position and the scale relative to the Medals panel.
            medalStar.transform.parent = _medalPanel.transform;
            medalStar.transform.localPosition = new Vector3(currentMedalStarX, 0.0f, 0.0f);
            medalStar.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);

            BuildMedalStar(medalStar, medalIndex);

            currentMedalStarX += 10.0f;
        }
    }

    private void BuildMedalStar(GameObject medalStar, int medalIndex)
    {
        if (medalStar == null)
        {
            return;
        }

        MissionElementMedal medalElement = medalStar.GetComponent<MissionElementMedal>();
        // Loop index 0 becomes MedalIndex 1, so medals are numbered from 1.
        medalElement.MedalIndex = medalIndex + 1;
        medalElement.LevelNumber = LevelNumber;
        medalElement.SetMedalState();
    }
}
