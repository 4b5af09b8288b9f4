/*
 * Declares no members; its only use is as a component attached to GameObjects.
 */
using UnityEngine;

public class CauseSentinelDamageHigh : MonoBehaviour 
{
}
