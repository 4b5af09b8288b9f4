using UnityEngine;
using DG.Tweening;
using HSGlobals;

/// <summary>
/// Shows the ship's energy (0-10) as a number coloured green, yellow or red; in the red the
/// optional child "EdgeFader" (a screen-edge overlay) pulses.
/// </summary>
public class EnergyGauge : MonoBehaviour
{
    private const int RedEnergy = 3;
    private const int YellowEnergy = 6;

    private SpriteRenderer _edgeFader;
    private Sequence _edgePulse;
    private GameObject _energySprite;
    private int _shownEnergy = -1;

    private PlayerSettings Player
    {
        get { return PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber); }
    }

    void Awake()
    {
        Transform edgeFader = transform.Find("EdgeFader");
        if (edgeFader != null)
        {
            _edgeFader = edgeFader.GetComponent<SpriteRenderer>();
        }
    }

    // Hits, pickups and the level start all change the energy, so the gauge follows the value.
    void Update()
    {
        if (Player.CurrentEnergy != _shownEnergy)
        {
            DrawEnergyGauge();
        }
    }

    public void DrawEnergyGauge()
    {
        int energy = Player.CurrentEnergy;
        // Dropping into the red counts for the level's medals.
        if (energy <= RedEnergy && _shownEnergy > RedEnergy)
        {
            Player.CurrentLevelAggregates.NoOfTimesInRedHealth++;
        }
        _shownEnergy = energy;
        Debug.Log("Energy: " + energy);

        if (_energySprite != null)
        {
            Destroy(_energySprite);
        }

        Rect rect;
        _energySprite = Charset.Instance.GetIntAsSprite(energy, out rect, 2, GameGlobals.SortingLayers.Foreground, GameGlobals.GameLayers.HUD);
        Color colour = energy <= RedEnergy ? ColourHelper.RedColour : energy <= YellowEnergy ? ColourHelper.YellowColour : ColourHelper.GreenColour;
        Charset.ColourCharSetSprite(_energySprite, colour);
        _energySprite.layer = GameGlobals.GameLayers.HUD;
        _energySprite.transform.parent = transform;
        _energySprite.transform.localPosition = new Vector3(0f, 0f, 1f);

        UpdateEdgeFader();
    }

    /// <summary>
    /// Starts or stops the red edge pulse to match the energy.
    /// </summary>
    public void UpdateEdgeFader()
    {
        if (_edgeFader == null)
        {
            return;
        }

        if (_edgePulse != null)
        {
            _edgePulse.Kill();
            _edgePulse = null;
        }

        _edgeFader.color = new Color(1f, 0f, 0f, 0f);
        if (Player.CurrentEnergy > RedEnergy)
        {
            return;
        }

        _edgePulse = DOTween.Sequence();
        _edgePulse.Append(_edgeFader.DOFade(0.5f, 0.5f));
        _edgePulse.Append(_edgeFader.DOFade(0f, 0.5f));
        _edgePulse.SetLoops(-1);
    }
}
