using MoreMountains.CorgiEngine;
using UnityEngine;

/// <summary>
/// Base of the bosses and wall guns. A hit routes to TakeDamage(), and the hit that brings health to
/// zero to Die(). Setting IsDie back to false revives it with full health. StopTime counts down the
/// time it stands still.
/// </summary>
public abstract class BaseMonster : MonoBehaviour, CanTakeDamage
{
    public int health = 10;
    public float StopTime;

    int damageTaken;
    bool isDie;

    public int CurrentHealth
    {
        get { return health - damageTaken; }
    }

    public bool IsDie
    {
        get { return isDie; }
        set
        {
            isDie = value;
            if (!value)
            {
                damageTaken = 0;
            }
        }
    }

    protected virtual void Update()
    {
        if (StopTime > 0)
        {
            StopTime -= Time.deltaTime;
        }
    }

    public void TakeDamage(int damage, GameObject instigator)
    {
        if (IsDie)
        {
            return;
        }
        damageTaken += damage;
        TakeDamage();
        if (CurrentHealth <= 0)
        {
            Die();
        }
    }

    public virtual void TakeDamage()
    {
    }

    public virtual void Die()
    {
        IsDie = true;
    }

    public void StopMove(float time)
    {
        StopTime = time;
    }

    /// <summary>
    /// True while its position is inside the main camera's view.
    /// </summary>
    public bool isVisible()
    {
        Camera cam = Camera.main;
        if (cam == null)
        {
            return false;
        }
        Vector3 offset = transform.position - cam.transform.position;
        float halfHeight = cam.orthographicSize;
        float halfWidth = halfHeight * Screen.width / Screen.height;
        return Mathf.Abs(offset.x) <= halfWidth && Mathf.Abs(offset.y) <= halfHeight;
    }

    public abstract void Reset();
}
