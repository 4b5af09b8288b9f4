using UnityEngine;
using UnityEngine.UI;
using GlobalExtensions;
using HSGlobals;
using HyperSentinel.Localization;

/// <summary>
/// Information sidebar for Mixer Interactive; positioned against the HUD camera's
/// orthographic bounds.
/// </summary>
public class MixerSidebar : MonoBehaviour
{
    // Could extend if we decide to add additional types of sidebars.
    public enum SidebarTypes
    {
        /// <summary>
        /// Unity serializes enum fields as integers, so reordering these values changes which
        /// option saved scenes select.
        /// </summary>
        EnemyTop5,      // Original player info sidebar.
        EnemyStats,     // Original player info sidebar, which now includes host stats.
        AllyTop5,       // Parallel to original player info sidebar, but this one will report on the "good guys".
        AllyStats,      // Parallel to original player info sidebar, but will report "good guy" stats only.

    };

    // Location of the dockable sidebar; The anchor point for the sidebar is the bottom left
    // corner, so the aim here is to figure out not only the side, but whether the anchor for the
    // panel is at the bottom or top of the screen. This is important info because the screen is
    // dynamically sized depending on the device being used, so we cannot account for "safe zones"
    // (i.e. not skewing the look of the sidebar due to being cut off or clipped because of being
    // disproportionately located) otherwise - it must be computed.
    public enum SidebarDockPosition
    {
        /// <summary>
        /// Docks are stored as integers from 0, so inserting or reordering values changes existing
        /// inspector settings.
        /// </summary>
        TopLeft = 0,
        BottomLeft,
        TopRight,
        BottomRight,
    };

    public SidebarTypes SidebarType;
    public SidebarDockPosition DockPosition = SidebarDockPosition.TopLeft;
    
    private GameplayManager _gameplayManager;
    private Camera _HUDCamera;
    private GameObject _sidebarPanel;
    private Text _textCaption;
    private Text _text;
    
    /// <summary>
    /// These are in the same local units as the HUD camera's orthographic extents, not screen
    /// pixels.
    /// </summary>
    public float SafeAreaPaddingX = 40f;    // In world distance units; distance from screen edge to the side for the sidebar.
    public float SafeAreaPaddingY = 10f;    // In world distance units; distance from the top screen edge to the top of the sidebar; bottom is taken care of.

////////////////////////////////////////////////////////////////////////
// MonoBehaviour Impl
////////////////////////////////////////////////////////////////////////  
    void Awake()
    {
        // If the tagged HUD camera is missing, _HUDCamera stays null and is still passed to
        // OrthographicBounds in BuildSidebar.
        GameObject hudCamera = GameObject.FindGameObjectWithTag( GameGlobals.GameObjectTags.HUD );
        if (hudCamera != null)
        {
            _HUDCamera = hudCamera.GetComponent<Camera>();
        }
        
        GameObject gameMgr = GameObject.FindGameObjectWithTag( GameGlobals.GameObjectTags.Game );
        if (gameMgr != null)
        {
            _gameplayManager = gameMgr.GetComponent<GameplayManager>();
        }
        
        Transform sidebarTf = this.transform.Find( "SidebarPanel" );
        if (sidebarTf != null)
        {
            _sidebarPanel = sidebarTf.gameObject;
        }
        
        _textCaption = this.GetPanelTextElement( "SidebarPanel/TextArea" );
        _text = this.GetPanelTextElement( "SidebarPanel/TextArea/ValueList" );
    }

    /// <summary>
    /// This returns null when either the path or its Text component is missing. The caption and
    /// value setters then do nothing.
    /// </summary>
    Text GetPanelTextElement( string namePath )
    {
        var found_tf = this.transform.Find( namePath );
        if (found_tf == null) return null;

        return found_tf.GetComponent<Text>();
    }

    // Use this for initialization
    void Start ()
    {
        // When Mixer is on, BuildSidebar ends by hiding the sidebar, so Show must be called before
        // anything is visible. The text set afterwards is kept while the object is inactive.
        if ( false == _gameplayManager.IsMixerOn )
        {
            this.gameObject.SetActive( false );
        }
        else
        {
            BuildSidebar();
            SetPanelTextCaption();
            SetPanelTextValues( string.Empty );
        }
    }
    
    /// <summary>
    /// Set the caption for the sidebar based on SidebarType parameter setting...
    /// </summary>
    public void SetPanelTextCaption()
    {
        if (_textCaption == null) return;
        
        // A SidebarType without a case leaves the caption empty.
        string caption = string.Empty;
        switch ( this.SidebarType )
        {
            case SidebarTypes.AllyTop5:
                caption = LocalizationManager.Instance.Value( "defenders-top5").FirstCharToUpper();
                break;
                
            case SidebarTypes.AllyStats:
                caption = LocalizationManager.Instance.Value( "defender-stats").FirstCharToUpper();
                break;
                
            case SidebarTypes.EnemyTop5:
                caption = LocalizationManager.Instance.Value( "attackers-top5").FirstCharToUpper();
                break;
                
            case SidebarTypes.EnemyStats:
                caption = LocalizationManager.Instance.Value( "attacker-stats").FirstCharToUpper();
                break;
        }
        
        _textCaption.text = caption;
    }
    
    /// <summary>
    /// Set the values for the sidebar as a concatenation of lines passed in as string value...
    /// </summary>
    /// <param name="valueList">Value list.</param>
    public void SetPanelTextValues( string valueList )
    {
        if (_text == null) return;
        
        _text.text = valueList;
    }

    public void Show()
    {
        this.gameObject.SetActive( true );
    }
    
    public void Hide()
    {
        this.gameObject.SetActive( false );
    }
    
    void BuildSidebar()
    {
        if (_sidebarPanel == null)
        {
            Debug.Log( "Unable to find SidebarPanel object" );
            return;
        }
        
        // The extents are half the view width and height around the camera centre. That is why the
        // edges sit at negative and positive extents.
        Bounds ortho = CameraExtensions.OrthographicBounds( _HUDCamera );
        
        RectTransform backgroundRect = new RectTransform();
        var background = _sidebarPanel.transform.Find( "Background" );
        if (background != null)
        {
            backgroundRect = background.GetComponent<RectTransform>();
        }
        
        
        float xPos = 0f;
        float yPos = 0f;
        // The position is the panel's bottom-left anchor, so top docks subtract the panel height
        // and right docks subtract its width. With extents (320,180), size (200,100) and padding
        // 40/10, TopRight gives x = 320 - 240 = 80 and y = 180 - 110 = 70.
        switch( DockPosition )
        {
            case SidebarDockPosition.TopLeft:
                xPos = -ortho.extents.x + SafeAreaPaddingX;
                yPos = ortho.extents.y - (backgroundRect.sizeDelta.y + SafeAreaPaddingY );
                break;
                
            case SidebarDockPosition.BottomLeft:  // BottomLeft
                xPos = -ortho.extents.x + SafeAreaPaddingX;
                // Bottom docks need no height term because the anchor is already the bottom edge.
                yPos = -ortho.extents.y + SafeAreaPaddingY;
                break;
                
            case SidebarDockPosition.TopRight:
                xPos = ortho.extents.x - (backgroundRect.sizeDelta.x + SafeAreaPaddingX);
                yPos = ortho.extents.y - (backgroundRect.sizeDelta.y + SafeAreaPaddingY );
                break;
                
            case SidebarDockPosition.BottomRight:
                xPos = ortho.extents.x - (backgroundRect.sizeDelta.x + SafeAreaPaddingX);
                yPos = -ortho.extents.y + SafeAreaPaddingY;
                break;
        }
        
        // Z is kept so the sidebar's depth relative to the HUD camera is unchanged.
        this.transform.localPosition = new Vector3( xPos, yPos, this.transform.localPosition.z );
        
        Hide();
    }
}
