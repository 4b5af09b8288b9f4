using UnityEngine;
using HSGlobals;

// The scene after a completed level: the level-complete music plays until a button press fades
// to the title.
public class LevelCompleteSceneLoader : MonoBehaviour
{
    private MusicPlayer m_MusicPlayer;

    void Awake()
    {
        m_MusicPlayer = AudioUtils.GetMusicPlayer();
    }

    void Start()
    {
        m_MusicPlayer.Play("MusicLevelComplete", 1);
    }

    void Update()
    {
        // Ignore button inputs whilst a system prompt is being displayed.
        if (GameGlobals.IsSystemPromptDisplayed)
            return;

        if (Input.anyKeyDown || PlatformUserManager.GetActiveInputDevice().AnyButton.WasPressed)
            SceneFader.Instance.FadeToScene("Title");
    }
}
