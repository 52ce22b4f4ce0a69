/*
 * Moves an enemy projectile by Verlet integration. Each physics step adds the last step's
 * displacement, any impulse queued since, and gravity scaled by dt squared, and keeps z fixed on
 * one layer. The spawner calls Initialize and then AddImpulse. After DestroyProjectile stops the
 * movement and shows the hit effect, TimeToLive counts down and the bullet returns to its pool.
 */
using UnityEngine;

public class AxitBullet : BaseEnemyBullets
{
    private Vector3  lastPos;
    private Vector3  impulse;
    private float    gravity;
    private int zPos;

    public GameObject _spriteRenderer;

    protected override void Awake()
    {
        base.Awake();
    }
    public override void OnEnable()
    {
        base.OnEnable();
        Direction.Set(0, 0);
        Reset();
    }
    protected override void FixedUpdate()
    {
        if (!isDestroy)
        {
            if(drawRaycast)
                Raycast();

            float dt = Time.fixedDeltaTime;

            Vector3 gravityForce = -gravity * Vector3.up;
            Vector3 pos = transform.position;
            // Velocity is held implicitly in pos - lastPos. An impulse of (5,5,0) at dt 0.02 moves
            // the bullet 0.1 units per axis in one step, and that displacement is then carried
            // every step, about 5 units per second. A gravity of 9.8 bends it down by about 0.0039
            // units more each step.
            Vector3 result = pos + (pos - lastPos) + impulse * dt + gravityForce * dt * dt;
            lastPos = pos;
            result.z = zPos;
            transform.position = result;
            // An impulse lasts one step; its effect survives only through lastPos.
            impulse = Vector3.zero;

            if (transform.position.y < -5)
            {
                DestroyBullet();
            }
        }
        else
        {
            if ((TimeToLive -= Time.deltaTime) <= 0f)
            {
                DestroyBullet();
            }
        }
        
    }

    public void Initialize(Vector3 pos, float gravity, int zPos)
    {
        Initialize(null, Vector2.zero, Vector2.zero);
        pos.z = this.zPos = zPos;
        transform.position = pos;
        // Setting lastPos to the start position makes the first step carry no motion, so the
        // launch comes only from AddImpulse.
        lastPos = transform.position;
        this.gravity = gravity;
    }

    public void AddImpulse(Vector3 impulse)
    {
        this.impulse += impulse;
    }

    public override void DestroyProjectile()
    {
        if(!isDestroy)
        {
            isDestroy = true;
            _spriteRenderer.SetActive(false);
            _collider2D.enabled = false;
            DestroyedEffect.SetActive(true);
            // Snaps the hit effect to the last raycast hit point and keeps the current depth.
            transform.position = new Vector3(raycast.point.x, raycast.point.y, transform.position.z);            
            Direction.Set(0, 0);
        }           
    }
    private void DestroyBullet()
    {                  
        if(!string.IsNullOrEmpty(poolName))
        {            
            // Only a bullet with a pool name is despawned, after 0.05 s, and it is reparented
            // under the pool.
            PathologicalGames.PoolManager.Pools[poolName].Despawn(transform, 0.05f, PathologicalGames.PoolManager.Pools[poolName].transform);                 
        }
    }
    void Reset()
    {
        isDestroy = false;           
        DestroyedEffect.SetActive(false);
        isDestroy = false;        
        _spriteRenderer.SetActive(true);
        _collider2D.enabled = true;
    }
}
