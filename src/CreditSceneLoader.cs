/*
 * Plays the level-complete music, snaps and shows the child image prompts on start, and fades to
 * the Title scene when BackButtonWasPressed is received. Awake caches the prompts and music player
 * for Start.
 */
using UnityEngine;
using GlobalExtensions;

public class CreditSceneLoader : MonoBehaviour 
{
	private ImagePrompt[] m_Prompts;
	private MusicPlayer m_MusicPlayer;

	void Awake()
	{
		// GetComponentsInChildren also searches this GameObject itself and returns an empty array
		// when nothing is found.
		m_Prompts = GetComponentsInChildren<ImagePrompt>();
		m_MusicPlayer = AudioUtils.GetMusicPlayer();
	}

	// Use this for initialization
	void Start () 
	{
		m_MusicPlayer.Play("MusicLevelComplete", 1);
		SnapPrompts();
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

	void BackButtonWasPressed()
	{
		LoadTitleScene();
	}

	void SpeedButtonIsPressed()
	{
	}
}
