using UnityEngine;
using HSGlobals;

// Stand-in for the platform's rich presence (what the player is doing, as shown to friends): it goes to the log.
public static class SocialPresence
{
    public static void SetRichPresenceInMenu()
    {
        SetPresence("In the menus");
    }

    public static void SetRichPresencePlaying(GameGlobals.GameMode mode, GameGlobals.SkillLevel skill, int level)
    {
        SetPresence("Playing " + mode + " " + skill + " level " + level);
    }

    private static void SetPresence(string presence)
    {
        Debug.Log("Presence: " + presence);
    }
}
