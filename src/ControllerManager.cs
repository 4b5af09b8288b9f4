using InControl;

using UnityEngine;

public class ControllerManager : MonoBehaviour {

    /// <summary>
    /// Cycles attach, then removal, then reattach while the prompt is shown, then back to removal.
    /// </summary>
    private enum State
    {
        WaitingForControllerAttach = 0,
        WaitingForControllerRemoval,
        WaitingForControllerReAttach
    };

    private State _state;

    void Start()
    {
        Start_WaitingForControllerAttach();
    }

    private void Start_WaitingForControllerAttach()
    {
        _state = State.WaitingForControllerAttach;
    }

    private void Start_WaitingForControllerRemoval()
    {
        _state = State.WaitingForControllerRemoval;
    }

    private void Start_WaitingForControllerReAttach()
    {
        // Use the system prompt to freeze as this one knows not to unfreeze until the user touches something
        

        SceneUtils.SystemPrompt( "A wireless controller has been disconnected. Please reconnect it.","","");
        _state = State.WaitingForControllerReAttach;
    }

    void Update()
    {
        var device = PlatformUserManager.GetActiveInputDevice();

        switch (_state)
        {
            case State.WaitingForControllerAttach:
                {
                    // Wait until we find that the controller assigned to the player is attached
                    if (device != null && device.IsAttached)
                    {
                        Start_WaitingForControllerRemoval();
                    }
                    break;
                }
            case State.WaitingForControllerRemoval:
                {
                    // With no active user signed in, watching for removal is pointless, so
                    // detection starts over from the attach state.
                    if (PlatformUserManager.GetActiveUser() == null)
                    {
                        Start_WaitingForControllerAttach();
                        return;
                    }

                    // Both a missing device and a detached one count as a disconnect.
                    if (device == null || !device.IsAttached)
                    {
                        Start_WaitingForControllerReAttach();
                    }

                    break;
                }
            case State.WaitingForControllerReAttach:
                {
                   

                    // After system prompt has been hidden, we need to start detecting from the state when there is no controller attached
                    // This means when we spot the controller use, after having forced the level again to remove the system prompt
                    // we can safely return to the state waiting for removal, becuase we've already handled the re-attach state
                    
                    if (HSGlobals.GameGlobals.IsSystemPromptDisplayed == false)
                    {
                        Start_WaitingForControllerRemoval();
                    }

                    // Runs even after the branch above changed state, so a reattach in that same
                    // frame still cancels the prompt.
                    if (device != null && device.IsAttached)
                    {
                        //We've re-attached the controller, the system prompt will then freeze the level
                        // the next call to update will not display the system prompt
                        SceneUtils.CancelSystemPrompt();
                        Start_WaitingForControllerRemoval();
                    
                    }
                    break;
                }
        }
    }
}
