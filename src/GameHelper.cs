/*
 * Sets the engine's global time scale, where 1 is normal speed.
 */
using UnityEngine;

public static class GameHelper
{
    public static void SetTimeScale(float scale)
    {
        Time.timeScale = scale;
    }
}
