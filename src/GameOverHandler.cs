using UnityEngine;
using DG.Tweening;
using HSGlobals;

/// <summary>
/// The game-over screen. It saves the player's settings (the hi-score, and in survival the best
/// survival time), then returns to the title.
/// </summary>
[RequireComponent(typeof(Camera))]
public class GameOverHandler : MonoBehaviour
{
    public float ReturnToTitleDelay = 4f; // real seconds
    public Color TextColour = ColourHelper.RedColour;

    public void Run()
    {
        SaveResults();

        Rect rect;
        GameObject text = Charset.Instance.GetStringAsSprite("game over", out rect, GameGlobals.SortingLayers.HUDElement, GameGlobals.GameLayers.HUD);
        Charset.ColourCharSetSprite(text, TextColour);
        text.layer = GameGlobals.GameLayers.HUD;
        text.transform.parent = transform;
        text.transform.localPosition = new Vector3(0f, 0f, 1f);
        text.transform.localScale = Vector3.zero;
        text.transform.DOScale(3f, 0.5f).SetUpdate(true);

        // The game runs slowed down at this point: the delay is in real time, and the title gets
        // normal speed back.
        DOVirtual.DelayedCall(ReturnToTitleDelay, () =>
        {
            GameHelper.SetTimeScale(1f);
            SceneFader.Instance.FadeToScene("Title");
        });
    }

    private void SaveResults()
    {
        PlayerSettings player = PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber);

        // The level timer stops at game over, so it holds the time survived.
        if (player.GameMode == GameGlobals.GameMode.Horde)
        {
            int seconds = (int)player.CurrentTimer;
            if (seconds > player.GetBestSurvivalTime(player.GameMode, player.CurrentLevel, player.SkillLevel))
            {
                player.SetBestSurvivalTime(player.GameMode, player.CurrentLevel, player.SkillLevel, seconds);
                Debug.Log("Best survival time " + seconds + " s");
            }
        }

        PlayerSettingManager.Instance.Save(GameGlobals.PlayerNumber);
        Debug.Log("Saved, hi-score " + player.HiScore);
    }
}
