/*
 * Enemy spawner that runs the base pool spawn and then copies fireRate into the new enemy's
 * EnemyBaseShooting or, failing that, its WallGunController. For shooters without AISimpleWalk, it
 * sets facing from isFlip through the sign of the x scale.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
public class ObjectEnemySpawner : ObjectSpawner
{
    public float fireRate;
    public bool isFlip = false;
    

    public override void Spawn()
    {
        base.Spawn();
            if (enemySpawn.GetComponent<EnemyBaseShooting>() != null) 
        {
            enemySpawn.GetComponent<EnemyBaseShooting>().fireRate = fireRate;
            if (enemySpawn.GetComponent<AISimpleWalk>() == null) 
            {
                // The x scale is made absolute and then signed, so the facing does not depend on
                // the sign the pooled instance already had.
                var scale = enemySpawn.transform.localScale;
                if (isFlip)
                {
                    enemySpawn.localScale = new Vector3(-Mathf.Abs(scale.x), scale.y, scale.z);
                }
                else
                {
                    enemySpawn.localScale = new Vector3(Mathf.Abs(scale.x), scale.y, scale.z);
                }
            }
        }
        
        else if (enemySpawn.GetComponent<WallGunController>() != null)
        {
            enemySpawn.GetComponent<WallGunController>().fireRate = fireRate;
        }
            
    }
}
