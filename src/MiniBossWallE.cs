/*
 * Runs a mini boss through a fixed loop of moves and attacks on a small state machine. Each of the
 * four action classes wraps one state. When its step ends (rocket done, burst done, pause over or
 * target reached), it asks the boss for the next entry of the eight-step sequence and sends that
 * as the FSM event. The boss holds the step index, the three x targets it walks between, the
 * StopTime pause and every projectile it spawned, which Die hides. Update ticks the FSM only while
 * the game is not stopped and the boss is alive.
 */
using Common.FSM;
using DG.Tweening;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using PathologicalGames;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stops the boss and launches the rocket on entry, then waits each frame for
/// IsShootRocketComplete.
/// </summary>
public class WallEAttack1Action : FSMAction
{
    MiniBossWallE wallE;
    string finishEvent;
    public WallEAttack1Action(FSMState owner) : base(owner)
    {
    }

    public void Init(MiniBossWallE wallE, string finishEvent = null)
    {
        this.wallE = wallE;
        this.finishEvent = finishEvent;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        wallE.StopMove();
        wallE.ShootRocket();
    }

    public override void OnUpdate()
    {
        if (wallE.IsShootRocketComplete)
        {
            // The next state comes from the boss's script rather than finishEvent. GetTask
            // advances the shared step index on every call.
            GetOwner().SendEvent(wallE.GetTask());
        }
    }
}

/// <summary>
/// StartCoroutine runs ShootMulti up to its first wait at once, so ShootComplete is already false
/// when OnUpdate first checks it.
/// </summary>
public class WallEAttack2Action : FSMAction
{
    MiniBossWallE wallE;
    string finishEvent;
    public WallEAttack2Action(FSMState owner) : base(owner)
    {
    }

    public void Init(MiniBossWallE wallE, string finishEvent = null)
    {
        this.wallE = wallE;
        this.finishEvent = finishEvent;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        wallE.StopMove();
        wallE.ShootBullet();
    }

    public override void OnUpdate()
    {
        if (wallE.ShootComplete)
        {
            GetOwner().SendEvent(wallE.GetTask());
        }
    }
}

public class WallEIdleAction : FSMAction
{
    string[] finishEvent;
    MiniBossWallE wallE;
    public WallEIdleAction(FSMState owner) : base(owner)
    {
    }

    public void Init(MiniBossWallE wallE, string[] finishEvent = null)
    {
        this.wallE = wallE;
        this.finishEvent = finishEvent;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // Integer Random.Range excludes 3, so the argument is 1 or 2. The step ends once IsMoving
        // finds StopTime at or below zero, and the boss's Update counts it down.
        int randTime = UnityEngine.Random.Range(1, 3);
        wallE.StopMove(randTime);
        wallE.StopMove();
    }

    public override void OnUpdate()
    {
        if (wallE.IsMoving())
        {
            int randIndex = Random.Range(0, finishEvent.Length);
            GetOwner().SendEvent(wallE.GetTask());
        }
    }
}

/// <summary>
/// Each frame pushes the boss along its direction and checks whether the current step's target has
/// been passed.
/// </summary>
public class WallEMoveAction : FSMAction
{
    string[] finishEvent;
    MiniBossWallE wallE;
    public WallEMoveAction(FSMState owner) : base(owner)
    {
    }

    public void Init(MiniBossWallE wallE, string[] finishEvent = null)
    {
        this.wallE = wallE;
        this.finishEvent = finishEvent;
    }

    public override void OnEnter()
    {
        base.OnEnter();
    }

    public override void OnUpdate()
    {
        wallE.Move();
        if (wallE.IsCompleteMove())
        {
            GetOwner().SendEvent(wallE.GetTask());
        }
    }
}
//----------------------------------------------------------------------------------------------------------
public class MiniBossWallE : BaseMonster
{
    [Header("WallE Config")]
    public Animator _animator;
    protected CorgiController _controller;
    public SkeletonRenderer skeletonRenderer;
    public bool IsShootRocketComplete { get; private set; }
    public bool ShootComplete { get; private set; }

    float initPositionX;
    protected Vector2 _direction;
    private float moveSpeed;
    private float moveStep;

    public float MoveRange = 10f;
    [Header("Move Speed")]
    public float Speed = 1;
    public bool GoesRightInitially = false;

    [Header("Rocket")]
    [SerializeField] Transform rocketShootPosition;
    [SerializeField] Transform rocket;
    [SerializeField] float rocketHeight = 12;

    [SerializeField] float shooTime = 2;
    [Header("Shoot")]
    [SerializeField] Transform gun1Position;
    [SerializeField] Transform gun2Position;

    public GameObject rocketPrefab;
    public GameObject bulletPrefab;
    private float shootCooldown = 0.2f;
    public float BulletSpeed = 5;

    bool isShootRocketComplete = false;

    string poolName;

    /// <summary>
    /// The scripted loop of states. GetTask walks through it and wraps from the last entry to the
    /// first.
    /// </summary>
    private string[] sequene = new string[8] { "Move", "Attack1", "Attack2", "Move", "Move", "Attack1", "Move", "Idle" };
    private float[] targetPos = new float[3];
    /// <summary>
    /// For each sequence step, the targetPos entry a Move step walks to. The -1 entries are never
    /// used as indices, since IsCompleteMove reads only steps 0, 3, 4 and 6.
    /// </summary>
    private int[] indextargets = new int[] { 1, -1, -1, 2, 1, -1, 0, -1 };
    /// <summary>
    /// Index into sequene of the running step. It starts at 0, matching the initial Move state.
    /// </summary>
    int taskIndex;
    /// <summary>
    /// Every projectile this boss spawns is added here so Die can hide it.
    /// </summary>
    List<Transform> listBulletPool = new List<Transform>();

    #region FSM

    Common.FSM.FSM fsm;

    FSMState Attack1State;
    FSMState Attack2State;
    FSMState IdleState;
    FSMState MoveState;

    WallEAttack1Action Attack1Action;
    WallEAttack2Action Attack2Action;
    WallEIdleAction idleAction;
    WallEMoveAction MoveAction;
    #endregion
    private void Awake()
    {
        _controller = GetComponent<CorgiController>();
    }
    // Use this for initialization
    void Start()
    {
        // Targets start 2 units left of the spawn point. targetPos[1] is half of MoveRange further
        // left, rounded, and targetPos[2] is a full MoveRange left. With the boss at x 20 and
        // MoveRange 10 they are 18, 13 and 8.
        initPositionX = transform.position.x - 2;
        targetPos[0] = initPositionX;
        targetPos[1] = initPositionX - Mathf.RoundToInt(MoveRange/2);
        targetPos[2] = initPositionX - MoveRange;
        _direction = GoesRightInitially ? Vector2.right : -Vector2.right;
        moveSpeed = Speed;
        // Rocket fragments and gun bullets both come from the pool named on the rocket prefab.
        poolName = rocketPrefab.GetComponent<BaseEnemyBullets>().poolName;

        //Set up FSM
        fsm = new Common.FSM.FSM("MiniBoss WallE");

        Attack1State = fsm.AddState("Attack1");
        Attack2State = fsm.AddState("Attack2");
        IdleState = fsm.AddState("Idle");
        MoveState = fsm.AddState("Move");
        Attack1Action = new WallEAttack1Action(Attack1State);
        Attack2Action = new WallEAttack2Action(Attack2State);
        idleAction = new WallEIdleAction(IdleState);
        MoveAction = new WallEMoveAction(MoveState);

        Attack1State.AddAction(Attack1Action);
        Attack2State.AddAction(Attack2Action);
        IdleState.AddAction(idleAction);
        MoveState.AddAction(MoveAction);

        // Only these event names lead anywhere from each state. The names sent are the sequence
        // entries returned by GetTask.
        Attack1State.AddTransition("Attack2", Attack2State);
        Attack1State.AddTransition("Move", MoveState);
        Attack2State.AddTransition("Move", MoveState);
        IdleState.AddTransition("Move", MoveState);
        MoveState.AddTransition("Idle", IdleState);
        MoveState.AddTransition("Attack1", Attack1State);

        // ----------- Init action --------------
        Attack1Action.Init(this, "Attack2");
        Attack2Action.Init(this, "Idle");
        idleAction.Init(this, new string[] { "Move", "Move", "Attack1", "Attack2" });
        MoveAction.Init(this, new string[] { "Idle", "Idle", "Move", "Attack1", "Attack2" });

        // Starts in Move, the state of sequence step 0.
        fsm.Start("Move");
    }

    protected override void Update()
    {
        if (GameManager.Instance.IsStop)
        {
            return;
        }
        // StopTime is also counted down in Move, so while moving it falls twice per frame.
        if (StopTime > 0)
        {
            StopTime -= Time.deltaTime;
        }
        if (!IsDie)
        {
            // Once IsDie is set, the FSM and every action stop, though the animator still updates.
            fsm.Update();
        }
        UpdateAnimator();
    }

    protected virtual void UpdateAnimator()
    {
        if (_animator != null)
        {
            _animator.UpdateAnimatorFloat("Speed", Mathf.Abs(_controller.Speed.x));
        }
    }
    #region Action support

    public void StopMove()
    {
        _controller.StopMoveHorizontal();
    }
    /// <summary>
    /// While a pause is pending the horizontal force is zero. After that it is Speed along
    /// _direction.
    /// </summary>
    public void Move()
    {
        if (StopTime > 0)
        {
            StopTime -= Time.deltaTime;
            moveSpeed = 0;
        }
        else
        {
            moveSpeed = Speed;
        }

        _controller.SetHorizontalForce(_direction.x * moveSpeed);
    }

    /// <summary>
    /// Ends a Move step when the boss passes that step's target in the expected direction. Steps 0
    /// and 3 walk left and end at or past their target; steps 4 and 6 walk right. Steps 3 and 6
    /// also turn the boss, so step 3 ends at targetPos[2] ready to walk right, and step 6 ends at
    /// targetPos[0] ready to walk left. Any other mix of step and direction returns false.
    /// </summary>
    public bool IsCompleteMove()
    {
        if (_direction.x == -1 && taskIndex == 3)
        {
            if (transform.position.x <= targetPos[indextargets[taskIndex]])
            {
                ChangeDirection();
                return true;
            }
        }
        if (_direction.x == -1 && taskIndex == 0)
        {
            if (transform.position.x <= targetPos[indextargets[taskIndex]])
            {
                return true;
            }
        }
        if (_direction.x == 1 && taskIndex == 4)
        {
            if (transform.position.x >= targetPos[indextargets[taskIndex]])
            {
                return true;
            }
        }
        if (_direction.x == 1 && taskIndex == 6)
        {
            if (transform.position.x >= targetPos[indextargets[taskIndex]])
            {
                ChangeDirection();
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Flips the movement direction and the x scale together so they stay in step.
    /// </summary>
    public virtual void ChangeDirection()
    {
        _direction = -_direction;
        transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
    }

    /// <summary>
    /// Compares the boss's world x with the player's local x. Boss at 10 and player at 4 gives
    /// sign(6) = 1, so the scale x becomes 1 and the boss moves toward negative x.
    /// </summary>
    public void FaceToPlayer()
    {
        int direction = (int)Mathf.Sign(transform.position.x - GameManager.Instance.Player.PlayerTransform.localPosition.x);
        _direction.x = -direction;
        transform.localScale = new Vector3(direction, transform.localScale.y, transform.localScale.z);
    }

    #endregion

    public override void TakeDamage()
    {
        base.TakeDamage();
        Color flickerColor = new Color32(255, 20, 20, 255);
        StartCoroutine(Flicker(Color.white, flickerColor, 0.02f));
    }
    protected virtual IEnumerator Flicker(Color initialColor, Color flickerColor, float flickerSpeed)
    {
        if (skeletonRenderer != null)
        {
            // Alternates the two colours ten times at 0.02 s each, about 0.4 s in all, and ends on
            // the initial colour.
            for (int i = 0; i < 10; i++)
            {
                skeletonRenderer.skeleton.SetColor(initialColor);
                yield return new WaitForSeconds(flickerSpeed);
                skeletonRenderer.skeleton.SetColor(flickerColor);
                yield return new WaitForSeconds(flickerSpeed);
            }
            skeletonRenderer.skeleton.SetColor(initialColor);
        }
    }

    public void ShootRocket()
    {
        rocket.gameObject.SetActive(true);
        rocket.position = rocketShootPosition.position;
        // Cleared before the tween starts, so the attack step can only end once the tween callback
        // has run.
        IsShootRocketComplete = false;
        // After a half-second delay the rocket rises to local y rocketHeight over one second.
        rocket.DOLocalMoveY(rocketHeight, 1f).SetDelay(0.5f).OnComplete(() =>
        {
            Vector2 cameraPos = Camera.main.transform.position;
            for (int i = 0;i < 6;++i)
            {
                // small bullet
                Transform bullet = PoolManager.Pools[poolName].Spawn(rocketPrefab, null);
                listBulletPool.Add(bullet);
                bullet.SetParent(null);
                // Six projectiles spread across the camera view 3 units apart, at x offsets -7.5
                // to 7.5 from the camera centre, each 0.5 higher than the last, all sent downward.
                bullet.transform.position = new Vector3(cameraPos.x + (-7.5f + 3*i), rocketHeight + i*0.5f, 0);
                bullet.GetComponent<BaseEnemyBullets>().Initialize(gameObject, Vector2.down, Vector2.down * 5f);
            }
            rocket.gameObject.SetActive(false);
            IsShootRocketComplete = true;
        });
        _animator.SetTrigger("Attack1");
    }
    public void ShootBullet()
    {
        _animator.SetTrigger("Attack2");
        StartCoroutine(ShootMulti());
    }
    /// <summary>
    /// Fires one bullet from each of the two guns. direction is the right vector turned by gun1's
    /// parent z angle, and both bullets use it. A positive x scale sends them along that vector
    /// with sprites turned 90 degrees past their gun's angle. A negative scale sends them along the
    /// reverse with 270.
    /// </summary>
    void Shoot()
    {
        Transform bullet1 = PoolManager.Pools[poolName].Spawn(bulletPrefab, null);
        listBulletPool.Add(bullet1);
        Vector2 direction = (Quaternion.Euler(0, 0, gun1Position.parent.eulerAngles.z) * Vector2.right);
        Vector3 position1 = gun1Position.position;
        position1.z = -1;
        bullet1.transform.position = position1;

        if (transform.localScale.x > 0)
        {
            bullet1.GetComponent<BaseEnemyBullets>().Initialize(gameObject, direction, Vector2.left * BulletSpeed);
            bullet1.eulerAngles = new Vector3(0, 0, 90 + gun1Position.parent.eulerAngles.z);
        }
        else
        {
            bullet1.GetComponent<BaseEnemyBullets>().Initialize(gameObject, -direction, Vector2.left * BulletSpeed);
            bullet1.eulerAngles = new Vector3(0, 0, 270 + gun1Position.parent.eulerAngles.z);
        }


        Transform bullet2 = PoolManager.Pools[poolName].Spawn(bulletPrefab, null);
        listBulletPool.Add(bullet2);
        Vector3 position2 = gun2Position.position;
        position2.z = -1;
        bullet2.transform.position = position2;
        if (transform.localScale.x > 0)
        {
            bullet2.GetComponent<BaseEnemyBullets>().Initialize(gameObject, direction, Vector2.left * BulletSpeed);
            bullet2.eulerAngles = new Vector3(0, 0, 90 + gun2Position.parent.eulerAngles.z);
        }
        else
        {
            bullet2.GetComponent<BaseEnemyBullets>().Initialize(gameObject, -direction, Vector2.left * BulletSpeed);
            bullet2.eulerAngles = new Vector3(0, 0, 270 + gun2Position.parent.eulerAngles.z);
        }
    }
    /// <summary>
    /// After a 1.2 s wind-up, fires eight double shots 0.2 s apart, so ShootComplete is set about
    /// 2.8 s after the start.
    /// </summary>
    private IEnumerator ShootMulti()
    {
        ShootComplete = false;
        yield return new WaitForSeconds(1.2f);
        for (int i = 0; i < 8; i++)
        {
            Shoot();
            yield return new WaitForSeconds(shootCooldown);
        }
        ShootComplete = true;
    }

    public override void Reset()
    {
    }

    /// <summary>
    /// True once any pause has run out. The idle step uses it as its end condition.
    /// </summary>
    public bool IsMoving()
    {
        return StopTime <= 0;
    }
    #region Task Boss
    /// <summary>
    /// Advances first and then reads, so taskIndex names the state about to start. After step 7
    /// (Idle) it wraps to step 0 (Move).
    /// </summary>
    public string GetTask()
    {
        taskIndex++;
        if (taskIndex >= sequene.Length)
        {
            taskIndex = 0;
        }
        return sequene[taskIndex];
    }
    #endregion
    public override void Die()
    {
        base.Die();
        StopMove();
        // Hides each projectile this boss spawned; the null checks skip any that have been
        // destroyed.
        foreach (Transform bullet in listBulletPool)
        {
            if (bullet != null && bullet.gameObject != null)
            {
                bullet.gameObject.SetActive(false);
            }
        }
    }
}
