using UnityEngine;
using HSGlobals;

/// <summary>
/// The HUD score: points come in through the multiplier and a beaten hi-score is written to the
/// player's settings (saved when the level ends).
/// </summary>
[RequireComponent(typeof(Camera))]
public class ScoreHandler : MonoBehaviour
{
    private const int Digits = 7;

    public float SafeAreaPaddingX = 15f;
    public float SafeAreaPaddingY = 15f;
    public Color ScoreColour = ColourHelper.WhiteColour;

    private Bounds _screenBounds;
    private GameplayManager _gameplayManager;
    private GameObject _scoreSprite;
    private int _score;

    void Awake()
    {
        _screenBounds = GetComponent<Camera>().OrthographicBounds();

        GameObject game = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.Game);
        if (game != null)
        {
            _gameplayManager = game.GetComponent<GameplayManager>();
        }
    }

    void Start()
    {
        // A mixer game shows the host's score from the start.
        DrawScore(_gameplayManager != null && _gameplayManager.IsMixerOn ? _gameplayManager.MixerHostStat.Score : _score);
    }

    /// <summary>
    /// applyMultiplier false adds the points as they are (bonuses, boss hits).
    /// </summary>
    public void UpdateScore(int points, bool applyMultiplier = true)
    {
        PlayerSettings player = PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber);
        int added = applyMultiplier ? player.CurrentMultiplier.MultiplyScore(points) : points;
        _score += added;
        Debug.Log("Score: " + (applyMultiplier ? points + " x" + player.CurrentMultiplier.MultiplierValue + " = " : "") + added + ", total " + _score);

        if (_score > player.HiScore)
        {
            player.HiScore = _score;
        }

        // In mixer mode the HUD shows the host's score instead.
        if (_gameplayManager == null || !_gameplayManager.IsMixerOn)
        {
            DrawScore(_score);
        }
    }

    public void MixerHostDisplayScore(int score)
    {
        DrawScore(score);
    }

    private void DrawScore(int score)
    {
        if (_scoreSprite != null)
        {
            Destroy(_scoreSprite);
        }

        Rect rect;
        _scoreSprite = Charset.Instance.GetIntAsSprite(score, out rect, Digits, GameGlobals.SortingLayers.Foreground, GameGlobals.GameLayers.HUD);
        Charset.ColourCharSetSprite(_scoreSprite, ScoreColour);
        _scoreSprite.layer = GameGlobals.GameLayers.HUD;
        _scoreSprite.transform.parent = transform;
        _scoreSprite.transform.localPosition = new Vector3(-_screenBounds.extents.x + SafeAreaPaddingX + rect.width * 0.5f, _screenBounds.extents.y - SafeAreaPaddingY, 1f);
    }
}
