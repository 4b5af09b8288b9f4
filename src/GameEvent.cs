using System.Globalization;
using UnityEngine;
using HSGlobals;

// The game-event feed: each event is logged with the time of the clock it holds.
public class GameEvent
{
    public static class Types
    {
        public class BossBattleEvent
        {
            public enum Phase { Started, Ended }
        }

        public class SurgeEvent
        {
            public enum Phase { Started, Ended }
        }
    }

    public interface ITimeProvider
    {
        float Time();
        void Reset();
    }

    private const float SurvivalMilestoneSeconds = 60f;

    private int _survivalMilestones;

    // The level clock; until one is given, the engine's time is used.
    public ITimeProvider TimeProvider { get; set; }

    public void SendEnemyDestroyedEvent(Vector3 position, EntityType type)
    {
        Send(string.Format(CultureInfo.InvariantCulture, "EnemyDestroyed {0} at ({1:0.#}, {2:0.#})", type, position.x, position.y));
    }

    public void SendLevelStartEvent(int level)
    {
        if (TimeProvider != null)
            TimeProvider.Reset();
        _survivalMilestones = 0;
        Send("LevelStart " + level);
    }

    public void SendLevelCompleteEvent(int level, GameGlobals.GameMode mode)
    {
        Send("LevelComplete " + level + " " + mode);
    }

    // Called every frame; logs only when another whole minute of survival has passed.
    public void SendSurvivalTimeEvent(int level, GameGlobals.GameMode mode)
    {
        if (mode != GameGlobals.GameMode.Horde)
            return;

        int milestones = (int)(Now() / SurvivalMilestoneSeconds);
        // A clock that went back means a new run.
        if (milestones < _survivalMilestones)
            _survivalMilestones = milestones;
        if (milestones == _survivalMilestones)
            return;

        _survivalMilestones = milestones;
        Send("SurvivalTime " + level + " " + mode + " " + milestones + " min");
    }

    public void SendBossBattleEvent(Types.BossBattleEvent.Phase phase)
    {
        Send("BossBattle " + phase);
    }

    public void SendSurgeEvent(Types.SurgeEvent.Phase phase)
    {
        Send("Surge " + phase);
    }

    public void SendMultiplierEvent(int level)
    {
        Send("Multiplier " + level);
    }

    public void SendFormationDestroyedEvent()
    {
        Send("FormationDestroyed");
    }

    private float Now()
    {
        return TimeProvider != null ? TimeProvider.Time() : UnityEngine.Time.time;
    }

    private void Send(string text)
    {
        Debug.Log(string.Format(CultureInfo.InvariantCulture, "GameEvent: {0} t={1:0.0}", text, Now()));
    }
}
