/*
 * Replaces the aimed volley with a fan of bullets spawned in a single frame. Bullet j gets
 * startAngle + (j - half) * angleEachBullet around the muzzle, then 180 more when facing left.
 * Start derives half and the even-count offset from numberBullet, while the loop runs
 * numberBulletEachShoot times. Cooldown, canShoot and walker handling follow the inherited volley.
 */
using System.Collections;
using MoreMountains.Tools;
using PathologicalGames;
using UnityEngine;

public class EnemySpreadShoot: EnemyShooting
{
    public int numberBullet;
    public int angleEachBullet;
    private int half;
    private float startAngle;

    public override void Start()
    {
        base.Start();
        half = numberBullet/2;
        // Example with angleEachBullet 10. With 3 bullets, half is 1 and the angles are -10, 0 and
        // 10. With 4 bullets, half is 2 and start is 5, giving -15, -5, 5 and 15.
        startAngle = (numberBullet%2 == 0) ? (angleEachBullet/2f) : 0;
    }

    public override void Shoot()
    {
        if (fireRate > 0)
        {
            StartCoroutine(IEShootSpread());
        }
    }
    IEnumerator IEShootSpread()
    {
        if (aiSimpleWalk != null)
        {
            aiSimpleWalk.enabled = false;
            if (animator != null)
            {
                animator.UpdateAnimatorFloat("Speed", 0);
                animator.UpdateAnimatorBool("Grounded", true);
            }
            // All bullets leave together, so the walker pauses only for one gap plus 0.1 s.
            aiSimpleWalk.StopMove(timeOutEachBullet + 0.1f);
        }
        if (animator != null)
        {
            animator.UpdateAnimatorBool("Firing", true);
        }
        canShoot = false;
        for (int j = 0; j < numberBulletEachShoot; ++j)
        {
            float angleBullet = startAngle + (j - half) * angleEachBullet;
            if (!gunBurst.activeInHierarchy)
            {
                gunBurst.SetActive(true);
            }
            int direction = transform.localScale.x > 0 ? 0 : 1;
            Transform bullet = PoolManager.Pools["Objects"].Spawn(bulletPrefab.transform);
            bullet.transform.parent = bulletSpawm;
            bullet.transform.localScale = new Vector3(1, 1, 1);
            bullet.transform.localPosition = new Vector3(0, 0, 0.1f);
            // The angle is local to the muzzle until the bullet is detached on the next line.
            bullet.transform.localEulerAngles = new Vector3(0, 0, angleBullet + direction * 180);
            bullet.transform.parent = null;
            bullet.gameObject.SetActive(true);
            bullet.GetComponent<BulletBehavior>().canFly = true;
        }
        yield return new WaitForSeconds(timeOutEachBullet);
        // The gun returns to neutral after the fan.
        rootRotation.transform.localEulerAngles = new Vector3(0, 0, 0);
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
