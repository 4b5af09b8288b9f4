// What kind of enemy a destroyed-enemy game event is about.
public enum EntityType
{
    Aliennoid,
    BattleOrb,
    BlasterControl,
    BlasteraxControl,
    DualCannon,
    EnergizerShell,
    GroundCannon,
    Horde,
    Hunter,
    MechoidControl,
    PythargControl,
    Sauceroid,
    Sentient,
    Spider,
    SpikeMine,
    TrianoidControl,
    ViperBody,
    ViperShell
}
