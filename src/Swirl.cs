using UnityEngine;

/// <summary>
/// Marks the flip and dodge swirl prefabs; SentinelMotion spins and fades them.
/// </summary>
public class Swirl : MonoBehaviour
{
}
