/*
 * Runs the main title menu. OptionRun is called with the chosen option type and either changes the
 * title caption and swaps the parent menu to a submenu, or starts a scene fade, a profile switch,
 * a web page or quit. When the menu starts, Awake finds the title loader and Start finds the
 * parent menu. Start then hides some option children, moves others up to close the gaps, and links
 * the options that are still active into a wrap-around ring of previous and next options.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using HSGlobals;
using HyperSentinel.Localization;

public class MainOptionsRun : MonoBehaviour {

    /// <summary>
    /// Stays null when no title object is found in Awake, and then every caption fade below is
    /// skipped.
    /// </summary>
    private TitleLoader     m_titleLoader;
    /// <summary>
    /// Found in Start from this object or its parents; it must exist before OptionRun handles Play,
    /// Mixer or Options.
    /// </summary>
    private MenuSelector    m_ParentMenu;

    ////////////////////////////////////////////////////////////////////////
    // main options
    public void OptionRun(GameGlobals.MenuOptionType optionType) {
        // Submenu options fade the caption to the localised name with a space on each side, then
        // swap menus. Tutorial, Profile, Kickstarter and Quit take other actions.
        switch(optionType)
        {
            case GameGlobals.MenuOptionType.Play:       
                if(m_titleLoader != null) {
                    m_titleLoader.FadeToCaption(" " + LocalizationManager.Instance.Value("missions") + " ");
                }
                m_ParentMenu.SwapMenuTo("MenuMissionSelect", true);
                break;

            case GameGlobals.MenuOptionType.Mixer:       
                if(m_titleLoader != null) {
                    m_titleLoader.FadeToCaption(" " + LocalizationManager.Instance.Value("mixer") + " ");
                }
                m_ParentMenu.SwapMenuTo("MenuMixer", true);
                break;

            case GameGlobals.MenuOptionType.Options:      
                if(m_titleLoader != null) {
                    m_titleLoader.FadeToCaption(" " + LocalizationManager.Instance.Value("options") + " ");
                }
                m_ParentMenu.SwapMenuTo("MenuSettings", true);
                break;

            case GameGlobals.MenuOptionType.Tutorial:   
                SceneFader.Instance.FadeToScene("Help", false); 
                break;

            case GameGlobals.MenuOptionType.Profile:    
                ChangeProfile();                        
                break;

            case GameGlobals.MenuOptionType.Leaderboards:
                break;

            case GameGlobals.MenuOptionType.Kickstarter:
                OpenKickstarterWeb();                   
                break;

            case GameGlobals.MenuOptionType.DLC:
                if(m_titleLoader != null) {
                    m_titleLoader.FadeToCaption(" " + LocalizationManager.Instance.Value("Store") + " ");
                }

                // The no-service prompt only opens while no scene fade is running. A choice made
                // during a transition just logs, and only the caption changes.
                if(!SceneFader.Instance.Fading()) {
                    SceneUtils.SystemPrompt(LocalizationManager.Instance.Value("dlc-error_noservice"), LocalizationManager.Instance.Value("back"), "Title");
                }else {
                    Debug.Log("Leaderboard Fading");
                }
                break;                

            case GameGlobals.MenuOptionType.Quit:
                Application.Quit();
                break;
        }
    }
    
    //////////////////////////////////////////////////////////////
    private void Awake() {
        // Awake runs before Start, so the title loader is already known when the options are
        // configured and run.
        GameObject GOTitle = GameObject.Find(GameGlobals.GameObjectTags.HyperSentinelTitle);
        if(GOTitle != null) {
            m_titleLoader = GOTitle.GetComponent<TitleLoader>();
        }
    }

    private void Start() {
        m_ParentMenu = GetComponentInParent<MenuSelector>();
        // Hiding, moving and linking happen once, when the menu first starts.
        ConfigureButtonVisbility();
    }

    private void OpenKickstarterWeb() {
        try{
            Application.OpenURL("http://www.game-homepage.example");
        }catch{
           
        }
    }

    private void ChangeProfile() {
        InitialEngagementPrompt.SwitchProfile();
    }
        
    private void AddActiveObjectToList(ref System.Collections.Generic.List<OptionAction> activeList, string name) {

        // A missing child is ignored. Inactive children, including those hidden by OptionHide, and
        // children without an OptionAction are also left out.
        Transform option = transform.Find(name);
        if(option == null) {
            return;
        }
        GameObject OptionObj = transform.Find(name).gameObject;

        if(OptionObj != null && OptionObj.activeSelf) {
            OptionAction optObj = OptionObj.GetComponent<OptionAction>();
            if(optObj != null) {
                activeList.Add(optObj);
            }
        }
    }
    
    // FixOptionMoves : this function assimilates the script options and tries to determine the position of the "visible" options and align the MenuOption accordingly
    private void FixOptionMoves() {

        System.Collections.Generic.List<OptionAction> activeActions = new System.Collections.Generic.List<OptionAction>();
        // The order of these calls sets the navigation order, top to bottom.
        AddActiveObjectToList(ref activeActions, "OptionPlay");
        AddActiveObjectToList(ref activeActions, "OptionMixer");
        AddActiveObjectToList(ref activeActions, "OptionLeaderboards");
        AddActiveObjectToList(ref activeActions, "OptionSettings");
        AddActiveObjectToList(ref activeActions, "OptionHelp");
        AddActiveObjectToList(ref activeActions, "OptionDLC");
        AddActiveObjectToList(ref activeActions, "OptionQuit");
        
        // Links the active options into a ring. For Play, Settings, Help, DLC and Quit, Quit's
        // next is Play, Play's previous is Quit, and so on up to DLC's next being Quit. At least
        // one option must be active, because Last throws on an empty list. A single option becomes
        // its own previous and next.
        OptionAction previous = activeActions.Last();
        previous.NextOption = activeActions.First().OptionType;
        foreach(OptionAction opt in activeActions) {
            opt.PreviousOption = previous.OptionType;
            previous.NextOption = opt.OptionType;
            previous = opt;
        }
    }

    // ConfigureButtonVisbility : this function hides the options that are unavaiable on this platform (but are in the list) and then fixes the inter option actions
    private void ConfigureButtonVisbility() {

        Transform play = transform.Find("OptionPlay");
        Transform mixer = transform.Find("OptionMixer");
        Transform leaderboards = transform.Find("OptionLeaderboards");
        Transform settings = transform.Find("OptionSettings");
        Transform help = transform.Find("OptionHelp");
        Transform dlc = transform.Find("OptionDLC");
        Transform quit = transform.Find("OptionQuit");

        // First pass, with Mixer hidden: Mixer goes to 0, Leaderboards to -20, Settings to -40 and
        // Help to -60. Play and Quit keep their positions.
        float buttonSep = 20.0f;
        float cur_y = 0.0f;

        OptionHide(mixer);
        OptionMoveToYPos(mixer, cur_y);
        OptionMoveToYPos(leaderboards, cur_y = cur_y - buttonSep);
        OptionMoveToYPos(settings, cur_y = cur_y - buttonSep);
        OptionMoveToYPos(help, cur_y = cur_y - buttonSep);

        // Second pass, with Leaderboards also hidden: Settings moves to -20 and Help to -40,
        // overwriting the first pass.
        cur_y = 0.0f;
        OptionHide(leaderboards);
        OptionMoveToYPos(settings, cur_y = cur_y - buttonSep);
        OptionMoveToYPos(help, cur_y = cur_y - buttonSep);

        // DLC sits one gap below wherever Help ended up, so with the values above it lands at -60.
        cur_y = help.transform.localPosition.y;
        OptionMoveToYPos(dlc, cur_y = cur_y - buttonSep);

        // Runs after the hiding, so hidden options drop out of the navigation ring.
        FixOptionMoves();
    }

    private void OptionHide(Transform option) {
        if(option == null) {
            return;
        }
        option.gameObject.SetActive(false);
    }

    private void OptionMoveToYPos(Transform option, float yPos) {
        if(option == null) {
            return;
        }
        option.transform.localPosition = new Vector3(option.transform.localPosition.x, yPos, option.transform.localPosition.z);
    }
}
