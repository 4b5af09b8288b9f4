// One per title-screen menu panel (the panels are named Menu<Type>).
public enum MenuType
{
    Main,
    MissionSelect,
    Mixer,
    Settings,
    Controls,
    MedalInfo
}
