// Stand-in for the 2dxFX "ColorRGB" sprite effect: the tint the code cycles on the spin shield.
using UnityEngine;

public class _2dxFX_ColorRGB : MonoBehaviour
{
    public float _ColorR = 1f;
    public float _ColorG = 1f;
    public float _ColorB = 1f;
}
