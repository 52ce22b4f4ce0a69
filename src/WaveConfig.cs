using UnityEngine;

/// <summary>
/// Asset holding one fight wave: its enemies in spawn order and the position it was authored at.
/// </summary>
public class WaveConfig : ScriptableObject
{
    public C_Enemy[] listEnemy;
    public Vector3 localPos;
}

/// <summary>
/// One enemy of a wave: its 1-based type, the fight time it spawns at, where, and how it moves and
/// fires.
/// </summary>
[System.Serializable]
public class C_Enemy
{
    public int type;
    public float timeOut;
    public Vector3 position;
    public float speedMove;
    public float fireRate;
    public bool isMoveRight;
    public string data;
}
