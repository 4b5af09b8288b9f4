/*
 * Handles input on the medal info screen. Focusing a medal selector highlights that medal's name
 * and shows its details. Left, right or run on the level selector changes the level stored in
 * player settings, then redraws the level label, every medal name and the info panel. The stored
 * level is the state these render methods share: they read it rather than receiving it.
 */
using UnityEngine;
using HSGlobals;

public class MedalInfoOptionsRun : MonoBehaviour {

    public MedalInfoOptionsRun() {
    }


    /////////////////////////////////////////////////////////////////////////////////////////////////
    public void OptionFocus(GameGlobals.MenuOptionType optionType) {

        // Stays 0 for any other option type, so only the yellow reset below happens.
        int medalToRender = 0;

        switch(optionType)
        {
            case GameGlobals.MenuOptionType.MedalInfoMedalSelect1:
                medalToRender = 1;
                break;

            case GameGlobals.MenuOptionType.MedalInfoMedalSelect2:
                medalToRender = 2;
                break;

            case GameGlobals.MenuOptionType.MedalInfoMedalSelect3:
                medalToRender = 3;
                break;

            case GameGlobals.MenuOptionType.MedalInfoMedalSelect4:
                medalToRender = 4;
                break;

            case GameGlobals.MenuOptionType.MedalInfoMedalSelect5:
                medalToRender = 5;
                break;
        }

        // Every medal name is redrawn yellow first, then the focused medal is redrawn white, so
        // only the focused medal is shown in white.
        RenderMedalText(0, Color.yellow);

        if(medalToRender > 0) {
            RenderMedalText(medalToRender, Color.white);
            RenderMedalDescription(medalToRender);
        }
    }

    public void OptionLeft(GameGlobals.MenuOptionType optionType) {
        
        switch(optionType)
        {
            case GameGlobals.MenuOptionType.MedalInfoLevelSelect:
                // The level is changed before anything is redrawn, because the render methods read
                // it back from player settings. The panel then resets to medal 1.
                DecrementLevel();
                RenderLevelText();
                RenderMedalText(0, Color.yellow);
                RenderMedalDescription(1);
                break;
        }
    }

    public void OptionRight(GameGlobals.MenuOptionType optionType) {
        
        switch(optionType)
        {
            case GameGlobals.MenuOptionType.MedalInfoLevelSelect:
                IncrementLevel();
                RenderLevelText();
                RenderMedalText(0, Color.yellow);
                RenderMedalDescription(1);
                break;
        }
    }

    public void OptionRun(GameGlobals.MenuOptionType optionType) {
        
        switch(optionType)
        {
            case GameGlobals.MenuOptionType.MedalInfoLevelSelect:
                // Running the level selector steps forward, the same as pressing right.
                OptionRight(optionType);
                break;
        }
    }
    
    /////////////////////////////////////////////////////////////////////////////////////////////////
    public void RenderLevelText() {

        // Update the "top nav menu" selection
        MedalLevelSetting comp = GetComponentInChildren<MedalLevelSetting>();
        if(comp != null) {
            comp.RenderSetting();
        }
    }

    public void RenderMedalText(int medalToRender, Color colour) {
        // Update the medal selection text
        MedalTypeSetting[] medalTypes = GetComponentsInChildren<MedalTypeSetting>();
        foreach(MedalTypeSetting mt in medalTypes) {
            // A medalToRender of 0 acts as a wildcard and selects every MedalTypeSetting child.
            if(medalToRender == 0 || medalToRender == mt.MedalNumber) {
                mt.RenderSetting(colour);
            }
        }
    }

    public void RenderMedalDescription(int medalToRender) {

        // Update the medal panel
        MedalInfoPanel panel = GetComponentInChildren<MedalInfoPanel>();
        if(panel != null) {
            // Reads the level that DecrementLevel or IncrementLevel stored, so the panel matches
            // the level label.
            panel.LevelNumber = PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).MedalInfoCurrentLevel;
            panel.MedalIndex = medalToRender;
            panel.UpdatePanel(false);
        }
    }

    //////////////////////////////////////////////////////////////////////////////
    private void DecrementLevel() {
        
        int level = PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).MedalInfoCurrentLevel;

        // if we are following the demo order
        if(GameGlobals.AllowOnlyFirst3Level) {
            // Cycles through 1, 2 and 3 backwards: 1 gives (1 − 2 + 3) % 3 + 1 = 3, 2 gives 1, and
            // 3 gives 2.
            level = (level - 1 - 1 + 3) % 3 + 1;
        }else if(GameGlobals.Demo_Game) {
            // The demo order is the reverse of the order in IncrementLevel: 1 goes to 5, 5 goes to
            // 2, and 2 goes to 1.
            if(level == 1) {
                level = 5;
            }else if(level == 5) {
                level = 2;
            }else {
                level --;
            }
        }else{
            level --;
        }
        // Going below the first level wraps around to the last one.
        if(level < 1) {
            level = PlayerSettings.LevelCount;
        }

        PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).MedalInfoCurrentLevel = level;
    }

    private void IncrementLevel() {

        int level = PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).MedalInfoCurrentLevel;

        // if we are following the demo order
        if(GameGlobals.AllowOnlyFirst3Level) {
            // Cycles forwards through 1, 2 and 3: level % 3 + 1 gives 1 to 2, 2 to 3, and 3 to 1.
            level = (level - 1 + 1) % 3 + 1;
        } else if(GameGlobals.Demo_Game) {
            // Matches the demo order in DecrementLevel: after 2 comes 5, and after 5 comes 1.
            if(level == 2) {
                level = 5;
            }else if(level == 5) {
                level = 1;
            }else {
                level ++;
            }
        }else{
            level ++;
        }

        
        // Going past the last level wraps around to level 1.
        if(level > PlayerSettings.LevelCount) {
            level = 1;
        }

        PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).MedalInfoCurrentLevel = level;
    }
}
