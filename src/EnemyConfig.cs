using UnityEngine;

/// <summary>
/// Enemy marker placed under a WaveEnemyBuilder while authoring a wave.
/// </summary>
public class EnemyConfig : MonoBehaviour
{
    public int type = 1;
    public float timeOut;
    public float fireRate;
    public float speedMove;
    public bool isMoveRight;
    public string data;
}
