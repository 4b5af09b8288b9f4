using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Restores normal time scale in case it was paused or slowed before this loader scene.
/// </summary>
public class CurrentLevelLoader : MonoBehaviour 
{
	void Start () 
	{
		Time.timeScale = 1f;

		LoadCurrentLevelScene();
	}

	private void LoadCurrentLevelScene()
	{
		// A leading 0 and the last two characters give a two-digit level: 3 becomes "03", 12 stays
		// "12".
		string currentLevel = "0" + PlayerSettingManager.Instance.Player(HSGlobals.GameGlobals.PlayerNumber).CurrentLevel;

		// Trim the excess
		currentLevel = currentLevel.Substring(currentLevel.Length - 2);

		// now Use current level string to load the appropriate scenes.
		string loadScene = string.Format("Level{0}", currentLevel);

		SceneManager.LoadScene(loadScene);
	}
}
