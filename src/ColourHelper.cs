/*
 * Keeps named colours built from 0-255 triples. The overloads convert byte-range values to Unity's
 * 0-1 range, or set the alpha from a byte.
 */
using UnityEngine;

public static class ColourHelper
{
    public static Color WhiteColour = RGBToUnity(255, 255, 255);
    public static Color GreenColour = RGBToUnity(0, 255, 0);
    public static Color RedColour = RGBToUnity(255, 0, 0);
    public static Color CyanColour = RGBToUnity(0, 255, 255);
    public static Color YellowColour = RGBToUnity(255, 255, 0);
    public static Color GrayColour = RGBToUnity(128, 128, 128);
    public static Color OrangeColour = RGBToUnity(255, 128, 0);
    public static Color BlackColour = RGBToUnity(0, 0, 0);

    public static Color RGBToUnity(int r, int g, int b)
    {
        return new Color(r / 255f, g / 255f, b / 255f, 1f);
    }

    // Components typed in 0-255 are scaled down to 0-1; ones already in 0-1 are kept.
    public static Color RGBToUnity(Color c)
    {
        // A colour with any component above 1 is treated as 0-255. For example, (255,128,0)
        // becomes (1, about 0.5, 0), while (1,1,1) stays as it is. Alpha is checked on its own.
        float scale = (c.r > 1f || c.g > 1f || c.b > 1f) ? 255f : 1f;
        return new Color(c.r / scale, c.g / scale, c.b / scale, c.a > 1f ? c.a / 255f : c.a);
    }

    public static Color RGBToUnity(Color c, int alpha)
    {
        return new Color(c.r, c.g, c.b, alpha / 255f);
    }
}
