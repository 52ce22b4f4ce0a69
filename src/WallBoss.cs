/*
 * Drives a wall boss that cycles between attacking and a weak phase. In Attack it lobs five acid
 * shots, one every 2.7 seconds, alternating two guns. In Weak the hittable target and warning
 * particles are on for ten seconds, and then the counts reset. Each shot solves a ballistic arc,
 * tweens the gun to aim, and launches an AxitBullet with the solved velocity and gravity. It also
 * respawns a sniper from the pool when the previous one is inactive, and Die swaps in the broken
 * pieces.
 */
using UnityEngine;
using PathologicalGames;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
using DG.Tweening;

public class WallBoss : BaseMonster
{
    public enum BossState
    {
        Attack,
        Weak,
        Die
    }

    [SerializeField]
    private GameObject gun1;
    [SerializeField]
    private GameObject gun1ShootPosition;
    [SerializeField]
    private GameObject gun1ShootEffect;
    [SerializeField]
    private GameObject gun2;
    [SerializeField]
    private GameObject gun2ShootPosition;
    [SerializeField]
    private GameObject gun2ShootEffect;
    [SerializeField]
    private GameObject bulletPrefab;
    [SerializeField]
    private SpawnPool bulletAxitPool;

    [SerializeField]
    private GameObject[] broken;
    [SerializeField]
    private BoxCollider2D colliderWall;
    
    [SerializeField]
    private GameObject targetShoot;

    [SerializeField]
    private GameObject sniperPrefab;
    [SerializeField]
    private Transform spawnSnipperPosition;

    private Transform snipper;

    [SerializeField]
    public GameObject DestroyEffect;
    
    private int gun = 0;

    private Tweener twween;

    private float cooldownShoot = 2.7f;

    public float angle = 45f;

    private float cooldownSpawnSnipper = 5f;

    public int shootCount = 5;

    public float CooldownWeak = 10f;

    public BossState bossState = BossState.Attack;

    [Header("Refercence")]
    [SerializeField]
    private GameObject particleWarning;
    [SerializeField]
    private BoxCollider2D weakTarget;

    public float arcPeak = 1.0f;

    /// <summary>
    /// The arc solver overwrites this on every shot, and the value is handed to the bullet.
    /// </summary>
    public float gravity = -9.8f;

    public float projSpeed = 1.0f;

    void Start()
    {
        SpawnSnipper();
        Undie();
    }

    protected override void Update()
    {
        base.Update();
        // base.Update still runs after death; only the boss logic stops.
        if (IsDie) return;
        if (bossState == BossState.Attack)
        {            
            if (shootCount > 0)
            {
                cooldownShoot -= Time.deltaTime;
                if (cooldownShoot < 0)
                {
                    Shoot();

                    // The count drops at each timer expiry, even when Shoot skips the shot because
                    // the player is out of range.
                    shootCount--;

                    cooldownShoot = 2.7f;
                }
            }
            else
            {
                bossState = BossState.Weak;                
            }
        }
        else if (bossState == BossState.Weak)
        {
            // Weak() is reapplied every frame of the phase. On expiry, Undie hides the target
            // again and the attack counts restart.
            CooldownWeak -= Time.deltaTime;
            if (CooldownWeak <= 0)
            {
                Undie();
                bossState = BossState.Attack;
                shootCount = 5;
                CooldownWeak = 10;
            }
            else
                Weak();
        }        

        cooldownSpawnSnipper -= Time.deltaTime;
        // The first check comes 5 seconds in and later ones every 10. A sniper that is still
        // active is left alone.
        if (cooldownSpawnSnipper <= 0)
        {
            if (!snipper.gameObject.activeInHierarchy)
            {
                SpawnSnipper();
            }
            cooldownSpawnSnipper = 10;
        }
    }
    
    private void Shoot()
    {
        // Fires only when the player is within 20 units. gun alternates between 0 and 1: gun1
        // fires at depth -4, then gun2 at depth -3, then back to gun1.
        if ((GameManager.Instance.Player.PlayerTransform.position - this.transform.position).magnitude < 20)        
        {
            if (gun == 0)
            {
                gun++;
                Shoot(gun1.transform, gun1ShootPosition.transform, -4, GameManager.Instance.Player.PlayerTransform, gun1ShootEffect);
            }              
            else
            {
                Shoot(gun2.transform, gun2ShootPosition.transform,-3,GameManager.Instance.Player.PlayerTransform,  gun2ShootEffect);
                gun++;
                if (gun > 1)
                    gun = 0;
            }
        }
    }

    private void SpawnSnipper()
    {
        snipper = PoolManager.Pools["Objects"].Spawn(sniperPrefab);
        snipper.position = spawnSnipperPosition.position;
    }

    private void Shoot(Transform gun, Transform shootPosition,int zPos, Transform target, GameObject shooterEffect)
    {
        Vector3 fireVel;
        Vector3 acc;

        Vector3 targetPos = target.position;
        // Both positions are read now, so the bullet starts where the muzzle was when aiming
        // began, not after the 2-second turn.
        Vector3 projPos = shootPosition.position;
        
        fts.solve_ballistic_arc_lateral(projPos, projSpeed, targetPos, Vector3.zero, arcPeak, out fireVel, out gravity, out acc);
        
        // Vector3.Angle is unsigned. A level shot gives 0 degrees and a shot rising at 45 degrees
        // gives -45, whichever side it goes to.
        Vector3 rotate = new Vector3(0, 0, Vector3.Angle(fireVel.normalized, Vector3.up) - 90f);
        
        var seq = DOTween.Sequence();
        var tweenner = gun.transform.DORotate(rotate, 2, RotateMode.Fast).OnComplete(() =>
        {
            shooterEffect.gameObject.SetActive(true);
            var bullet = bulletAxitPool.Spawn(bulletPrefab);
            var bulletAxit = bullet.GetComponent<AxitBullet>();

            // Detaching the bullet puts its movement in world space. Initialize comes before
            // AddImpulse so that lastPos is set before the launch.
            bullet.SetParent(null);
            bulletAxit.Initialize(projPos, gravity, zPos);
            bulletAxit.AddImpulse(fireVel);
        });        
        seq.Append(tweenner);
        // After firing, the gun waits 1 second, returns to -7 degrees in 0.5 seconds, and hides
        // the muzzle effect.
        tweenner = gun.transform.DORotate(new Vector3(0, 0, -7), 0.5f, RotateMode.Fast).SetDelay(1).OnComplete(() =>
        {
            shooterEffect.SetActive(false);
        });

        seq.Append(tweenner);
    }

    private void Undie()
    {
        particleWarning.SetActive(false);
        // The weak target's collider is on only in the Weak phase, and grayscale marks it as
        // closed.
        weakTarget.enabled = false;
        weakTarget.GetComponent<_2dxFX_GrayScale>().enabled = true;
    }

    private void Weak()
    {
        particleWarning.SetActive(true);
        weakTarget.enabled = true;
        weakTarget.GetComponent<_2dxFX_GrayScale>().enabled = false;
    }

    public override void Reset()
    {
        
    }
    
    public override void Die()
    {
        base.Die();
        StopAllCoroutines();

        for (int i = 0; i < broken.Length; i++)
        {
            broken[i].SetActive(true);
        }
        colliderWall.enabled = false;
        targetShoot.transform.parent.gameObject.SetActive(false);
        snipper.gameObject.SetActive(false);
        gun1.transform.DOKill();
        gun2.transform.DOKill();
        var destroyFx = Instantiate(DestroyEffect);
        destroyFx.transform.localScale = Vector3.one;
        destroyFx.transform.position = this.transform.position;
        destroyFx.gameObject.SetActive(true);
    }

    public override void TakeDamage()
    {        
        // A new flash starts only when none is playing. It runs five 0.15-second red loops, about
        // 0.75 seconds, then returns to white.
        if (twween == null || (twween != null && !twween.IsPlaying()))
        {
            var spriteRender = targetShoot.transform.parent.GetComponentInChildren<SpriteRenderer>();
            twween = spriteRender.DOColor(Color.red, 0.15f).SetLoops(5).SetEase(Ease.Flash).OnComplete(() =>
            {
                spriteRender.color = Color.white;
            });
        }
    }
}
