// Stand-in for the 2dxFX "Color" sprite effect: the code enables it briefly to flash an enemy when hit.
using UnityEngine;

public class _2dxFX_Color : MonoBehaviour
{
}
