/*
 * Drives an enemy gun that aims at and fires on the player, found by type CharacterBehavior. Each
 * frame Update reads the facing from the sign of the x scale, counts down the cooldown, may turn
 * the body toward the player, and then takes one of two paths. With canShootAnyAngle it rotates
 * rootRotation toward the player inside an angle window. Otherwise it fires straight ahead when a
 * raycast finds the player, or at once when auto-fire is on. Update and the volley coroutine share
 * canShoot and timeOut, so a new volley cannot begin while one is still running.
 */
using Common.FSM;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using PathologicalGames;
using System.Collections;
using UnityEngine;

public class EnemyShooting : EnemyBaseShooting
{
    public float minAngle;
    public float maxAngle;
    public int numberBulletEachShoot = 1;
    public bool canShootAnyAngle;
    public bool canChangeDirection;
    public bool canMove;
    public bool canAutoShoot;
    public float distanceShoot;
    public float timeOutEachBullet;
    /// <summary>
    /// Seconds until the next volley may start. It only counts down while canShoot is set, so the
    /// time a volley takes is not deducted from it.
    /// </summary>
    protected float timeOut;

    private int directionShooting = 1;
    private GameObject player;
    public GameObject bulletPrefab;
    public Transform bulletSpawm;
    public Transform rootRotation;
    public LayerMask playerLayer;
    public LayerMask objectlayer;
    private LayerMask layerShooting;
    protected bool canShoot = true;
    /// <summary>
    /// Set by CheckAngle only when the player lies inside the minAngle to maxAngle window; the
    /// any-angle path fires only while it is true.
    /// </summary>
    protected bool findPlayer;
    protected Animator animator;
    public GameObject gunBurst;
    public AudioClip soundShoot;
    protected AISimpleWalk aiSimpleWalk;
    protected Health health;
    public bool isDrawRay = false;
    public LineRenderer lineRender;

    public virtual void Start()
    {
        player = FindObjectOfType<CharacterBehavior>().gameObject;
        animator = GetComponent<Animator>();
        health = GetComponent<Health>();
        aiSimpleWalk = GetComponent<AISimpleWalk>();
        // Gives a 2-second delay before the first shot.
        timeOut = 2f;

        // Rays used for turning around stop at whichever comes first, the player or an object on
        // the obstacle layer.
        layerShooting = playerLayer | objectlayer;
    }

    void OnEnable()
    {
        // aiSimpleWalk is still null the first time OnEnable runs, because OnEnable runs before
        // Start, so the walker is only reset on later re-enables.
        if (aiSimpleWalk != null)
        {
            aiSimpleWalk.enabled = true;
            GetComponent<AISimpleWalk>().Reset();
        }
        // On first activation Start runs after this and sets its 2 seconds. On later re-enables
        // the enemy may fire at once.
        timeOut = 0;
        canShoot = true;
    }

    void Update()
    {
        // Scale x positive means facing right here; directionShooting is +1 for right, -1 for
        // left.
        directionShooting = transform.localScale.x > 0 ? 1 : -1;
        // A dead enemy stops counting down, aiming and firing, though the facing above is still
        // updated.
        if (health.CurrentHealth <= 0)
        {
            return;
        }
        if (canShoot && timeOut > 0)
        {
            timeOut -= Time.deltaTime;
        }
        if (player == null)
        {
            player = FindObjectOfType<CharacterBehavior>().gameObject;
            return;
        }
        CheckChangeDirection();
        if (canShootAnyAngle)
        {
            // Distance is measured in the x-y plane only. The same radius guards the shot below,
            // so the gun aims and fires over the same range.
            Vector3 direction = player.transform.position - bulletSpawm.position;
            direction.z = 0;
            if (direction.magnitude < distanceShoot)
            {
                CheckAngle();
            }
            else
            {
                // Out of range the gun returns to its neutral angle.
                rootRotation.transform.localEulerAngles = Vector3.zero;
            }
            if (timeOut <= 0 && canShoot && findPlayer)
            {
                Vector3 target = player.transform.position - bulletSpawm.position;
                target.z = 0;
                if (target.magnitude < distanceShoot)
                {
                    Shoot();
                }
            }
        }
        else if (timeOut <= 0 && canShoot)
        {
            if (!canAutoShoot)
            {
                // Fires only if a ray ahead on the facing side hits the player layer within
                // distanceShoot.
                RaycastHit2D hit = MMDebug.RayCast(bulletSpawm.position, transform.right * directionShooting, distanceShoot, playerLayer, Color.red, true);
                if (hit)
                {
                    Shoot();
                }
            }
            else
            {
                Shoot();
            }
        }
    }
    /// <summary>
    /// Turns the enemy when the player is behind it. playerDirection is positive when the player is
    /// to the left, so with directionShooting +1 for right a positive product means the enemy faces
    /// away. Example: enemy at x 5 facing right, player at x 2 gives 3 * 1 &gt; 0, so it turns. A
    /// walking enemy turns only if a backward ray two units longer than distanceShoot first hits
    /// something on the Player layer. A stationary enemy turns at once.
    /// </summary>
    void CheckChangeDirection()
    {
        if (canChangeDirection && player.activeInHierarchy)
        {
            float playerDirection = transform.position.x - player.transform.position.x;
            if (playerDirection * directionShooting > 0)
            {
                bool changeDirect = false;
                if (aiSimpleWalk != null)
                {
                    RaycastHit2D hit = MMDebug.RayCast(bulletSpawm.position, -transform.right * directionShooting, distanceShoot + 2, layerShooting, Color.red, true);
                    if (hit)
                    {
                        Debug.Log(hit.collider.gameObject.layer);
                        if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Player"))
                        {
                            changeDirect = true;
                        }
                    }
                }
                else
                {
                    changeDirect = true;
                }
                if (changeDirect)
                {
                    // A walker turns through AISimpleWalk so its own direction stays in step.
                    // Otherwise the x scale is flipped directly, and Update reads it as the new
                    // facing on the next frame.
                    if (GetComponent<AISimpleWalk>() != null && GetComponent<AISimpleWalk>().enabled)
                    {
                        GetComponent<AISimpleWalk>().ChangeDirection();
                        rootRotation.transform.localEulerAngles = Vector3.zero;
                    }
                    else
                    {
                        Vector3 direction = transform.localScale;
                        direction.x = -direction.x;
                        transform.localScale = direction;
                        rootRotation.transform.localEulerAngles = Vector3.zero;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Computes the player's angle around rootRotation and accepts it only within the window. sign
    /// is 0 when facing right and 1 when facing left. Facing left, the angle is mirrored to 180
    /// minus itself to match the flipped local frame, and values above 180 wrap to negative.
    /// Example facing left with the player at (-4, 4): Atan gives -45, plus 180 is 135, mirrored to
    /// 45. Facing right with the player at (4, -4), the angle stays -45.
    /// </summary>
    void CheckAngle()
    {
        Vector3 direction = transform.localScale;
        int sign = direction.x > 0 ? 0 : 1;
        Vector3 target = player.transform.position - rootRotation.transform.position;
        float angle = Mathf.Atan(target.y / target.x) * Mathf.Rad2Deg + sign * 180;
        // Cleared first, so an angle outside the window stops the any-angle path from firing while
        // the gun keeps its last rotation.
        findPlayer = false;
        if (sign == 1)
        {
            angle = 180 - angle;
        }
        if (angle > 180)
        {
            angle -= 360;
        }
        if (angle > minAngle && angle < maxAngle)
        {
            rootRotation.transform.localEulerAngles = new Vector3(0, 0, angle);
            findPlayer = true;
        }
    }
    /// <summary>
    /// Starts a volley only when the inherited fireRate is positive. Update has already checked
    /// canShoot.
    /// </summary>
    public virtual void Shoot()
    {
        if (fireRate > 0)
        {
            StartCoroutine(IEShoot());
        }
    }
    /// <summary>
    /// Works like Shoot but waits half a second in real time before the volley, and does not check
    /// canShoot itself.
    /// </summary>
    public void ShootDelay()
    {
        if (fireRate > 0)
        {
            StartCoroutine(IEShoot(0.5f));
        }
    }

    /// <summary>
    /// Clearing canShoot first keeps Update from starting a second volley during the delay and the
    /// gaps between bullets.
    /// </summary>
    private IEnumerator IEShoot(float timeDelayShoot = 0)
    {
        canShoot = false;
        // Realtime wait ignores the time scale, unlike the later waits in this coroutine.
        yield return new WaitForSecondsRealtime(timeDelayShoot);

        // Optionally draws a line from the muzzle to the player for 0.1 s before the shots.
        if (isDrawRay)
        {
            lineRender.enabled = true;
            lineRender.SetVertexCount(2);
            lineRender.SetPosition(0, bulletSpawm.position);
            lineRender.SetPosition(1, player.transform.position);
            yield return new WaitForSeconds(0.1f);
            lineRender.enabled = false;
        }

        if (aiSimpleWalk != null)
        {
            aiSimpleWalk.enabled = false;
            if (animator != null)
            {
                animator.UpdateAnimatorFloat("Speed", 0);
                animator.UpdateAnimatorBool("Grounded", true);
            }
            // The pause covers the gaps between bullets plus 0.1 s. For example, 3 bullets 0.2 s
            // apart give 0.5 s.
            aiSimpleWalk.StopMove((numberBulletEachShoot - 1) * timeOutEachBullet + 0.1f);
            aiSimpleWalk.StopMove();
        }
        if (animator != null)
        {
            animator.UpdateAnimatorBool("Firing", true);
        }
        for (int i = 0; i < numberBulletEachShoot; i++)
        {
            if (!gunBurst.activeInHierarchy)
            {
                gunBurst.SetActive(true);
            }
            // 0 when facing right, 1 when facing left; a left-facing bullet is turned to 180 minus
            // the gun's local angle, the way the flipped scale draws the gun.
            int direction = transform.localScale.x > 0 ? 0 : 1;
            // The first bullet leaves at once and each later one waits timeOutEachBullet. Facing
            // is read again for every bullet.
            if (i != 0)
            {
                yield return new WaitForSeconds(timeOutEachBullet);
            }
            if (animator != null)
            {
                animator.UpdateAnimatorBool("Firing", true);
            }
            Transform bullet = PoolManager.Pools["Objects"].Spawn(bulletPrefab.transform);
            if (soundShoot != null)
            {
                SoundManager.Instance.PlayOneShot(soundShoot);
            }
            // Parenting to the muzzle sets the bullet's origin, unit scale and a small z offset in
            // its frame. Without canShootAnyAngle it is detached before the rotation, so the angle
            // below is then a world angle.
            bullet.transform.parent = bulletSpawm;
            bullet.transform.localScale = new Vector3(1, 1, 1);
            bullet.transform.localPosition = new Vector3(0, 0, 0.1f);
            if (!canShootAnyAngle)
            {
                bullet.transform.parent = null;
            }
            // Facing right the z angle is 0. Facing left it is 180 minus twice the gun's local
            // angle, so a gun at 30 gives 120.
            bullet.transform.localEulerAngles = new Vector3(0, 0, direction * (180 - 2 * rootRotation.localEulerAngles.z));
            bullet.transform.parent = null;
            bullet.gameObject.SetActive(true);
            bullet.GetComponent<BulletBehavior>().canFly = true;
        }
        // One more gap passes after the last bullet, then the cooldown restarts from fireRate,
        // since timeOut did not run during the volley.
        yield return new WaitForSeconds(timeOutEachBullet);
        timeOut = fireRate;
        canShoot = true;
        if (animator != null)
        {
            animator.UpdateAnimatorBool("Firing", false);
        }
        if (aiSimpleWalk != null)
        {
            aiSimpleWalk.enabled = true;
        }
    }
}
