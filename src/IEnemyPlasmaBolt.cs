// Anything that hurts the ship on contact: how much energy it takes.
public interface IEnemyPlasmaBolt
{
    int SentinelHitAmount { get; }
}
