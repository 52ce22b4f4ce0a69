using MoreMountains.Tools;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// Enemy projectile. It flies along Direction at the speed it was given, casts a ray over each
/// step's path against TargetLayer and is destroyed (DestroyProjectile) on a hit; when its
/// TimeToLive runs out it goes back to its pool (poolName).
/// </summary>
public class BaseEnemyBullets : MonoBehaviour
{
    public string poolName = "Objects";
    public float LifeTime = 5f;
    public GameObject DestroyedEffect;
    public LayerMask TargetLayer;
    public bool drawRaycast = true;
    public float TimeToLive;
    public Vector2 Direction;

    protected Vector2 Speed;
    protected GameObject owner;
    protected bool isDestroy;
    protected Collider2D _collider2D;
    protected RaycastHit2D raycast;

    Vector3 lastPosition;
    bool isRayStarted;

    protected virtual void Awake()
    {
        _collider2D = GetComponent<Collider2D>();
    }

    public virtual void OnEnable()
    {
        isDestroy = false;
        TimeToLive = LifeTime;
        isRayStarted = false;
    }

    public void Initialize(GameObject owner, Vector2 direction, Vector2 speed)
    {
        this.owner = owner;
        Direction = direction;
        Speed = speed;
        isRayStarted = false;
    }

    protected virtual void FixedUpdate()
    {
        if (!isDestroy)
        {
            transform.position += (Vector3)(Direction.normalized * Speed.magnitude * Time.deltaTime);
            if (drawRaycast)
            {
                Raycast();
            }
        }
        TimeToLive -= Time.deltaTime;
        if (TimeToLive <= 0f)
        {
            Despawn();
        }
    }

    /// <summary>
    /// Casts from where the last ray ended to where the projectile is now; after the projectile is
    /// enabled or initialised, the first ray starts where it is then, not where it was before.
    /// </summary>
    protected void Raycast()
    {
        if (!isRayStarted)
        {
            lastPosition = transform.position;
            isRayStarted = true;
        }
        Vector3 step = transform.position - lastPosition;
        raycast = MMDebug.RayCast(lastPosition, step, step.magnitude, TargetLayer, Color.red, true);
        lastPosition = transform.position;
        if (raycast)
        {
            DestroyProjectile();
        }
    }

    public virtual void DestroyProjectile()
    {
        isDestroy = true;
        if (DestroyedEffect != null)
        {
            DestroyedEffect.SetActive(true);
        }
    }

    void Despawn()
    {
        if (!string.IsNullOrEmpty(poolName) && PoolManager.Pools.ContainsKey(poolName))
        {
            PoolManager.Pools[poolName].Despawn(transform);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
