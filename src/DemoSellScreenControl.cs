/*
 * Shows a demo sales image picked from the platform language code and fades to the Title scene on
 * a left click or a new continue press. Start creates the action set with its default bindings and
 * sets the texture once. Update polls input on each frame that no system prompt is shown.
 * OnDestroy releases the action set.
 */
using UnityEngine;
using InControl;
using HSGlobals;
using UnityEngine.UI;

public class DemoSellScreenControl : MonoBehaviour 
{
	public RawImage _rawImage;

	public Texture2D _demoSellEnglish;
	public Texture2D _demoSellFrench;
	public Texture2D _demoSellItalian;
	public Texture2D _demoSellGerman;
	public Texture2D _demoSellSpanish;
	public Texture2D _demoSellPortuguese;

	/// <summary>
	/// Not read in this class; the texture comes only from PlatformServiceManager.GetLanguageCode.
	/// </summary>
	public string _languageCodeOverride;

	private ControlActions m_ControlActions;

	void Start ()
	{
		// Create controls.
		m_ControlActions = new ControlActions();

		// continue button
		m_ControlActions.ContinueButton.AddDefaultBinding(Key.M);
		m_ControlActions.ContinueButton.AddDefaultBinding(Key.Space);
		m_ControlActions.ContinueButton.AddDefaultBinding(GameGlobals.RemappedAction1);
		m_ControlActions.ContinueButton.AddDefaultBinding(InputControlType.LeftTrigger);
		m_ControlActions.ContinueButton.AddDefaultBinding(InputControlType.RightTrigger);
		m_ControlActions.ContinueButton.AddDefaultBinding(InputControlType.LeftBumper);
		m_ControlActions.ContinueButton.AddDefaultBinding(InputControlType.RightBumper);

		//Now get the platform specific L.Code
		switch (PlatformServiceManager.GetLanguageCode())
		{
		// Cases compare exact lowercase two-letter codes, so a code in any other form misses them.
		case "fr":
			_rawImage.texture = _demoSellFrench;
			break;
		case "de":
			_rawImage.texture = _demoSellGerman;
			break;
		case "es":
			_rawImage.texture = _demoSellSpanish;
			break;
		case "pt":
			_rawImage.texture = _demoSellPortuguese;
			break;
		case "it":
			_rawImage.texture = _demoSellItalian;
			break;
		// Any code not listed above, including a null one, shows the English image.
		default:
			_rawImage.texture = _demoSellEnglish;
			break;

		}

	}

	void OnDestroy()
	{
		// The check covers destruction before Start has created the set.
		if (m_ControlActions != null)
		{
			m_ControlActions.Destroy();
		}
	}

	void LoadTitleScene()
	{
		SceneFader.Instance.FadeToScene("Title", false);
	}

	void Update()
	{
		// The device is reassigned every frame, so whichever controller is active drives the
		// continue action.
		m_ControlActions.Device = PlatformUserManager.GetActiveInputDevice();

		if (GameGlobals.IsSystemPromptDisplayed)
			return;

		bool runContinueButton = false;

		// A left click continues just like the bound continue button, with no device check.
		if(Input.GetMouseButtonDown(0))
		{
			runContinueButton = true;
		}

		// cross-platform controls
		if(m_ControlActions.ContinueButton.WasPressed)
		{
			// Only a new press continues, so a button held into or on this screen does not skip it.
			runContinueButton = true;
		}

		// Nothing stops this from firing again on a later frame while the fade is running.
		if(runContinueButton)
		{
			LoadTitleScene();
		}
	}

	public class ControlActions : PlayerActionSet
	{
		public PlayerAction ContinueButton;

		public ControlActions()
		{
			ContinueButton = CreatePlayerAction("ContinueButton");
		}
	}
}
