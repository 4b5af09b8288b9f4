/*
 * Plays the theme music on start, snaps and shows the child image prompts, and fades to the Title
 * scene when any key or controller button is pressed while no system prompt is up. Awake caches
 * the prompts and music player before Start uses them.
 */
using UnityEngine;
using GlobalExtensions;

public class ControlsSceneLoader : MonoBehaviour 
{
	private ImagePrompt[] m_Prompts;
	private MusicPlayer m_MusicPlayer;

	void Awake()
	{
		m_Prompts = GetComponentsInChildren<ImagePrompt>();
		m_MusicPlayer = AudioUtils.GetMusicPlayer();
	}

	// Use this for initialization
	void Start () 
	{
		m_MusicPlayer.Play("MusicTheme", 1);
		SnapPrompts();
	}

	void Update()
	{
		// Any keyboard key or any button on the active input device counts; SendMessage calls
		// ButtonWasPressed on every component of this GameObject that has it, this one included.
		if (Input.anyKeyDown || PlatformUserManager.GetActiveInputDevice().AnyButton.WasPressed)
			SendMessage("ButtonWasPressed");
	}

	void ButtonWasPressed()
	{
		// Ignore button inputs whilst a system prompt is being displayed.
		if (HSGlobals.GameGlobals.IsSystemPromptDisplayed)
			return;
		
		LoadTitleScene();
	}

	private void LoadTitleScene()
	{
		SceneFader.Instance.FadeToScene("Title");
	}

	void SnapPrompts()
	{
		if (m_Prompts != null)
		{
			foreach(ImagePrompt prompt in m_Prompts)
			{
				prompt.SnapToPosition();
				prompt.Show();
			}
		}
	}
}
