/*
 * Runs a locked arena fight in waves. When the player enters the trigger, the camera's numeric
 * boundaries close around the area and the bound objects turn on. Update then spawns each wave's
 * enemies from the pool on their timers, and moves to the next wave once all have spawned and none
 * is still active. After the last wave, EndFighting restores one camera boundary at once, and
 * Update slides the other outward until the camera passes the player, then turns the area off.
 */
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using Com.LuisPedroFonseca.ProCamera2D;
using MoreMountains;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
using DG.Tweening;

public class FightingArea : MonoBehaviour {
    public GameObject playerBound;
    public GameObject enemyBound;

    private WaveConfig config;
    public WaveConfig[] listWave;
    public GameObject[] enemyPrefab;

    private bool isStartFighting;
    private bool isEndFighting;
    private float timeFight;

    public int numberEnemySpawm = 0;
    private bool isMoveCamToRight;

    private C_Enemy[] listEnemy;

    private ProCamera2D proCam;
    private ProCamera2DNumericBoundaries camBound;

    private int indexEnemy = 0;
    private int indexTurn = 0;

    public float speedZoom = 10;
    public float boundLock = 10;

    public List<GameObject> enemySpawm = new List<GameObject>();

    private Vector3 offSet;

    private float originFollowSmoothness = 0.1f;

    void Start()
    {        
        proCam = FindObjectOfType<ProCamera2D>();        
        SetupTurn(0);
    }

    public void SetupTurn(int index)
    {
        config = listWave[index];
        // Entries are copied so that marking spawned ones with timeOut -1 leaves listWave
        // untouched.
        listEnemy = new C_Enemy[config.listEnemy.Length];
        for (int i = 0; i < config.listEnemy.Length; i++)
        {
            listEnemy[i] = new C_Enemy();
            listEnemy[i].type = config.listEnemy[i].type;
            listEnemy[i].timeOut = config.listEnemy[i].timeOut;
            listEnemy[i].position = config.listEnemy[i].position;
            listEnemy[i].speedMove = config.listEnemy[i].speedMove;
            listEnemy[i].fireRate = config.listEnemy[i].fireRate;
            listEnemy[i].isMoveRight = config.listEnemy[i].isMoveRight;
        }
        enemySpawm.Clear();
        numberEnemySpawm = 0;
        indexEnemy = 0;
        // Spawn times count from the start of each wave.
        timeFight = 0;
        // Wave positions were saved in world space, with localPos as the reference; the offset
        // moves them here. With the area at (50,0,0) and localPos (10,0,0), an enemy saved at
        // (12,3,0) spawns at (52,3,0).
        offSet = transform.position - config.localPos;
    }
	
    void Update ()
    {        
        if(isStartFighting && !isEndFighting)
        {
            timeFight += Time.deltaTime;

            // Entries spawn strictly in array order, at most one per frame. An entry waits for its
            // own time even if a later one is already due. A timeOut of -1 marks an entry as
            // spawned.
            if (indexEnemy < listEnemy.Length && listEnemy[indexEnemy].timeOut >= 0 && listEnemy[indexEnemy].timeOut < timeFight)
            {
                // type is one-based: type 1 uses enemyPrefab[0].
                Transform transNew = PoolManager.Pools["Objects"].Spawn(enemyPrefab[listEnemy[indexEnemy].type - 1].transform);
                transNew.gameObject.SetActive(true);
                if (transNew.GetComponent<BaseEnemy>() != null)
                {
                    transNew.GetComponent<BaseEnemy>().enabled = true;
                }
                
                transNew.transform.position = listEnemy[indexEnemy].position + offSet;
                transNew.parent = transform;
                if (transNew.GetComponent<EnemyBaseShooting>() != null)
                {
                    transNew.GetComponent<EnemyBaseShooting>().fireRate = listEnemy[indexEnemy].fireRate;
                }
                if (transNew.GetComponent<AISimpleWalk>() != null)
                {
                    transNew.GetComponent<AISimpleWalk>().Speed = listEnemy[indexEnemy].speedMove;
                    transNew.GetComponent<AISimpleWalk>().SetDirection(listEnemy[indexEnemy].isMoveRight);
                }

                listEnemy[indexEnemy].timeOut = -1;
                numberEnemySpawm++;
                enemySpawm.Add(transNew.gameObject);
                indexEnemy++;
            }

            // An enemy destroyed outright (null) counts as cleared; only an active one blocks the
            // wave. An empty wave passes at once, since 0 equals 0.
            if(numberEnemySpawm == listEnemy.Length)
            {
                bool canNextWave = true;
                for (int i = 0; i < enemySpawm.Count; i++)
                {
                    if(enemySpawm[i] != null)
                    {
                        if (enemySpawm[i].activeInHierarchy)
                        {
                            canNextWave = false;
                            break;
                        }
                    }                    
                }
                if (canNextWave)
                {
                    NextWave();
                }
            }
        }
        else if(isEndFighting)
        {            
            if (isMoveCamToRight)
            {
                // The right boundary grows by speedZoom units per second (10 by default) until the
                // camera is past the player's x + 1. It then snaps to the level bound and the area
                // switches itself off.
                if (Camera.main.transform.position.x < GameManager.Instance.Player.PlayerTransform.position.x + 1)                
                {
                    camBound.RightBoundary += speedZoom * Time.deltaTime;
                }                
                else
                {
                    camBound.RightBoundary = LevelManager.Instance.levelConfig.Bound_Right;
                    this.gameObject.SetActive(false);
                }
            }
            else
            {
                // This mirrors the right-hand case for the left boundary.
                if (Camera.main.transform.position.x > GameManager.Instance.Player.PlayerTransform.position.x - 1)
                {
                    camBound.LeftBoundary -= speedZoom * Time.deltaTime;
                }                    
                else
                {
                    camBound.LeftBoundary = LevelManager.Instance.levelConfig.Bound_Left;
                    this.gameObject.SetActive(false);
                }
            }            
        }
	}

    public void OnTriggerEnter2D(Collider2D collision)
    {        
        // Boundaries lock when the player enters before the fight starts.
        if (!isStartFighting)
        {
            if (collision.tag == "Player")
            {
                playerBound.SetActive(true);
                enemyBound.SetActive(true);
                GUIManager.Instance.panelFight.SetActive(true);
                isStartFighting = true;
                camBound = FindObjectOfType<ProCamera2DNumericBoundaries>();
                // The lock spans 2 * boundLock. At x 100 with boundLock 10, the camera stays
                // between 90 and 110.
                camBound.LeftBoundary = this.transform.position.x - boundLock;
                camBound.RightBoundary = this.transform.position.x + boundLock;
            }
                
        }
    }

    public void EndFighting()
    {        
        isEndFighting = true;
        GUIManager.Instance.panelGo.SetActive(true);        
        camBound = FindObjectOfType<ProCamera2DNumericBoundaries>();
        // The boundary on the camera's side of the player is restored at once, and the one on the
        // player's side slides out in Update. Setting isEndFighting switches Update to that
        // sliding branch.
        if (Camera.main.transform.position.x > GameManager.Instance.Player.PlayerTransform.position.x)
        {
            camBound.RightBoundary = LevelManager.Instance.levelConfig.Bound_Right;            
            isMoveCamToRight = false;
        }
        else
        {
            camBound.LeftBoundary = LevelManager.Instance.levelConfig.Bound_Left;
            isMoveCamToRight = true;
        }

        playerBound.SetActive(false);
        enemyBound.SetActive(false);
    }

    public void NextWave()
    {
        // indexTurn counts from 0. With three waves, SetupTurn runs for 1 and 2, and clearing the
        // third wave ends the fight.
        if(indexTurn < listWave.Length - 1)
        {
            SetupTurn(indexTurn += 1);
        }
        else
        {
            EndFighting();
        }       
    }
}
