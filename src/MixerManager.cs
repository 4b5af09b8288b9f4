using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using HyperSentinel.Mixer;
using UnityEngine;

/// <summary>
/// The mixer game's side of the streaming service: it makes the viewers' calls, tagged with each
/// viewer's stats, adds the host's kills of viewers' enemies and dodges to the host score and fills
/// the sidebars.
/// </summary>
public class MixerManager : MonoBehaviour
{
    private readonly Dictionary<string, MixerPlayerStat> _viewers = new Dictionary<string, MixerPlayerStat>();
    private GameplayManager _gameplayManager;
    private MixerSidebar[] _sidebars;

    void Awake()
    {
        _gameplayManager = FindObjectOfType<GameplayManager>();
        // Found while still shown: they hide themselves until the surge starts.
        _sidebars = FindObjectsOfType<MixerSidebar>();
    }

    /// <summary>
    /// A call names a SurgeManager or AttackDirector method after its "Mixer". Returns what the
    /// method made (a mixeroid, for the viewer to steer), else null.
    /// </summary>
    public object Call(string call, string viewer)
    {
        MethodInfo method = typeof(SurgeManager).GetMethod("Mixer" + call) ?? typeof(AttackDirector).GetMethod("Mixer" + call);
        if (method == null)
        {
            Debug.Log("Unknown mixer call " + call + " from " + viewer);
            return null;
        }

        if (!_viewers.TryGetValue(viewer, out MixerPlayerStat stat))
        {
            _viewers[viewer] = stat = new MixerPlayerStat { NameTagText = viewer };
        }
        stat.SpawnCount++;
        object target = method.DeclaringType == typeof(SurgeManager) ? SurgeManager.instance : FindObjectOfType<AttackDirector>();
        object made = method.Invoke(target, new object[] { stat });
        ShowStats();
        return made;
    }

    // Armour calls this on a kill: a viewer's enemy scores for the host.
    public void EnemyKilled(GameObject enemy)
    {
        if (enemy.GetComponents<IMixerTaggable>().Any(t => t.PlayerStat != null))
        {
            _gameplayManager.MixerHostStat.RecordEnemyKill();
            HostScored();
        }
    }

    public void Dodged()
    {
        _gameplayManager.MixerHostStat.RecordDodge();
        HostScored();
    }

    void HostScored()
    {
        _gameplayManager.MixerHostScoreUpdate();
        ShowStats();
        Debug.Log("Host score " + _gameplayManager.MixerHostStat.Score);
    }

    void ShowStats()
    {
        MixerHostStat host = _gameplayManager.MixerHostStat;
        foreach (MixerSidebar sidebar in _sidebars)
        {
            if (sidebar.SidebarType == MixerSidebar.SidebarTypes.EnemyTop5)
            {
                sidebar.SetPanelTextValues(string.Join("\n", _viewers.Values.OrderByDescending(v => v.SpawnCount).Take(5).Select(v => v.NameTagText + " " + v.SpawnCount)));
            }
            else if (sidebar.SidebarType == MixerSidebar.SidebarTypes.EnemyStats)
            {
                sidebar.SetPanelTextValues("kills " + host.Kills + "\ndodges " + host.Dodges);
            }
        }
    }
}
