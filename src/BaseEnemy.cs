using UnityEngine;

/// <summary>
/// Marks an enemy that a fight zone enables when it spawns it.
/// </summary>
public class BaseEnemy : MonoBehaviour
{
}
