using UnityEngine;

/// <summary>
/// Base of the shooting enemies: fireRate is the cool-down between volleys; zero or less never
/// fires.
/// </summary>
public class EnemyBaseShooting : MonoBehaviour
{
    public float fireRate;
}
