/*
 * Bakes the enemies placed under this object into a WaveConfig. SaveConfig sorts them by spawn
 * time and writes each one's type, timing, world position and movement settings, plus the parent's
 * position as the reference point.
 */
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public class WaveEnemyBuilder : MonoBehaviour {

    public WaveConfig config;
    public EnemyConfig[] enemies;
    private List<int> listEnemyConfig = new List<int>();
    

    public void SaveConfig()
    {
        this.listEnemyConfig.Add(0);
        // FightingArea spawns entries in array order, so sorting lets each entry wait only for its
        // own time. Timeouts 3, 1, 2 become 1, 2, 3. The enemies array is reordered in place.
        for (int i = 0; i < enemies.Length - 1; i++)
        {
            for (int j = i + 1; j < enemies.Length; j++)
            {
                if(enemies[i].timeOut > enemies[j].timeOut)
                {
                    EnemyConfig temp = enemies[i];
                    enemies[i] = enemies[j];
                    enemies[j] = temp;
                }    
            }
        }

        config.listEnemy = new C_Enemy[enemies.Length];
        for (int i = 0; i < config.listEnemy.Length; i++)
        {
            config.listEnemy[i] = new C_Enemy();
            config.listEnemy[i].type = enemies[i].type;
            config.listEnemy[i].timeOut = enemies[i].timeOut;
            config.listEnemy[i].position = enemies[i].transform.position;
            config.listEnemy[i].fireRate = enemies[i].fireRate;
            config.listEnemy[i].speedMove = enemies[i].speedMove;
            config.listEnemy[i].data = enemies[i].data;
            config.listEnemy[i].isMoveRight = enemies[i].isMoveRight;
        }        
        // FightingArea subtracts this from its own position to relocate the saved positions.
        config.localPos = transform.parent.position;
        config.SetDirty();
    }
}
