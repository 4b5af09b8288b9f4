/*
 * Turns touch, mouse, keyboard and pad input into one of two messages sent with SendMessage to
 * this GameObject's components: speed or back. Start must build the action set before Update reads
 * it. At most one message goes out per frame, and speed takes priority.
 */
using UnityEngine;
using InControl;
using HSGlobals;

public class CreditSceneControls : MonoBehaviour 
{
	private ControlActions m_ControlActions;

	void Start () 
	{
		// Create controls.
		m_ControlActions = new ControlActions();

		// speed button
		m_ControlActions.SpeedButton.AddDefaultBinding(Key.M);
		m_ControlActions.SpeedButton.AddDefaultBinding(Key.Space);
		m_ControlActions.SpeedButton.AddDefaultBinding(GameGlobals.RemappedAction1);
		m_ControlActions.SpeedButton.AddDefaultBinding(InputControlType.LeftTrigger);
		m_ControlActions.SpeedButton.AddDefaultBinding(InputControlType.RightTrigger);
		m_ControlActions.SpeedButton.AddDefaultBinding(InputControlType.LeftBumper);
		m_ControlActions.SpeedButton.AddDefaultBinding(InputControlType.RightBumper);


		// back button
		m_ControlActions.BackButton.AddDefaultBinding(Key.Escape);
		m_ControlActions.BackButton.AddDefaultBinding(GameGlobals.RemappedAction2);
		m_ControlActions.BackButton.AddDefaultBinding(InputControlType.Menu);
	}

	void Update () 
	{
		// Set before the prompt check, so the action set keeps following the active device even
		// while input is ignored.
		m_ControlActions.Device = PlatformUserManager.GetActiveInputDevice();

		if (GameGlobals.IsSystemPromptDisplayed)
			return;

		bool handleBackButton = false;
		bool handleSpeedButton = false;

		// Touch controls
		if(Input.touchSupported && Input.touchCount > 0)
		{
			// Any touch at all counts as back, unless a speed input is also active this frame.
			handleBackButton = true;
		}

		// Mouse controls
		if(Input.GetMouseButtonDown(0))
		{
			handleSpeedButton = true;
		}
		else if(Input.GetMouseButtonDown(1))
		{
			handleBackButton = true;
		}

		// cross-platform controls
		if(m_ControlActions.SpeedButton.IsPressed)
		{
			// IsPressed is true on every held frame, so speed repeats each frame. Back uses
			// WasPressed and fires once per press.
			handleSpeedButton = true;
		}
		else if(m_ControlActions.BackButton.WasPressed)
		{
			handleBackButton = true;
		}

		// When both are requested in the same frame, only speed is sent.
		if(handleSpeedButton)
		{
			SendMessage("SpeedButtonIsPressed");
		}
		else if(handleBackButton)
		{
			SendMessage("BackButtonWasPressed");
		}
	}

	public class ControlActions : PlayerActionSet
	{
		public PlayerAction SpeedButton;
		public PlayerAction BackButton;

		public ControlActions()
		{
			// These names identify the two actions inside the set.
			BackButton = CreatePlayerAction("BackButton");
			SpeedButton = CreatePlayerAction("SpeedButton");
		}
	}
}
