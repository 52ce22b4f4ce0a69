/*
 * Checks the bosses and level hazards of the first Contra map by building them in code, stepping
 * the host frame by frame and asserting on positions, active flags, animator states, sounds and
 * camera shakes. Each test loads the map through the constructor and builds its objects inside
 * Host.Build. It then drives time with Host.Frame, Host.Run or RunUntil and pokes the objects
 * directly through Hit or their trigger methods. Several tests read and write private fields by
 * name through Get and Set, and some end by requiring that Host.errors stayed empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Common.FSM;
using MoreMountains.CorgiEngine;
using PathologicalGames;
using Spine.Unity;
using UnityEngine;
using Xunit;
using static SceneKit;
using Object = UnityEngine.Object;

/// <summary>
/// xUnit creates a new instance for every test, so the constructor loads the map afresh before each
/// one.
/// </summary>
public class BossTests : GameTest
{
    public BossTests() => Load("Contra_Map1");

    static CharacterBehavior Player => LevelScene.Current.Player;
    static Collider2D PlayerBox => Player.GetComponent<Collider2D>();
    /// <summary>
    /// Calls TakeDamage through the CanTakeDamage interface with the player as the instigator; a
    /// damage equal to CurrentHealth kills in one call, as the death checks use.
    /// </summary>
    static void Hit(BaseMonster monster, int damage) => ((CanTakeDamage)monster).TakeDamage(damage, Player.gameObject);
    /// <summary>
    /// Names must match exactly, so a copy made from a prefab is looked up under its clone name, as
    /// with WallBlast(Clone).
    /// </summary>
    static GameObject[] Live(string name) => Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.name == name).ToArray();
    /// <summary>
    /// Passes within 0.01 units of distance; Vector2 arguments widen with z = 0, so those calls
    /// ignore depth.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.01f);

    /// <summary>
    /// Checks done before each frame, so no frame runs when it already holds; passed counts 1/60 s
    /// per frame, so the default 20 s allows 1200 frames before the timed-out assertion fails.
    /// </summary>
    static void RunUntil(Func<bool> done, float seconds = 20f)
    {
        for (float passed = 0; !done(); passed += 1f / 60f)
        {
            Assert.True(passed < seconds, "timed out");
            Host.Frame();
        }
    }

    /// <summary>
    /// Sets the local position, so x and y are relative to the parent, or to the world when parent
    /// is null.
    /// </summary>
    static GameObject At(string name, Transform parent, float x, float y)
    {
        GameObject go = Go(name, parent);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    [Fact]
    public void WallGunFiresAimsAtThePlayerAndDiesUntilEnabledAgain()
    {
        GameObject bullet = Prefab("GunBullet");
        Box(bullet, 0.4f, 0.2f);
        bullet.AddComponent<BulletBehavior>();
        WallGunController wall = null;
        Host.Build(() =>
        {
            GameObject go = At("WallGun", null, 5, 2);
            go.AddComponent<GiveDamageToPlayer>();
            Box(go, 1, 1);
            go.AddComponent<Animator>().enabled = false;
            wall = go.AddComponent<WallGunController>();
            wall.gun = Go("Gun", go.transform).transform;
            wall.bulletSpawm = At("Muzzle", wall.gun, -1, 0).transform;
            wall.bulletPrefab = wall.bulletCirclePrefab = bullet;
            wall.numberBulletCircle = 4;
            wall.fireRate = 1f;
            wall.timeCheckRotation = 0.5f;
            wall.soundFire = Clip("gunFire");
        });
        Animator animator = wall.GetComponent<Animator>();
        Host.Frame();
        // The first frame must already have played one of the two attack states.
        Assert.Contains(animator.playingState, new[] { "WallGun", "WallGunCircle" });
        wall.Fire();
        BulletBehavior shot = Object.FindObjectsOfType<BulletBehavior>().Single();
        Assert.True(shot.canFly);
        Near((Vector2)wall.bulletSpawm.position, (Vector2)shot.transform.position);
        Assert.Equal("gunFire", SoundManager.Instance.lastSound.name);
        // Fire2 with numberBulletCircle 4 must give one bullet every 90° starting at 45°, read
        // back as rounded z angles in sorted order: 45, 135, 225, 315.
        wall.Fire2();
        Assert.Equal(new[] { 45, 135, 225, 315 },
            Object.FindObjectsOfType<BulletBehavior>().Where(b => b != shot).Select(b => Mathf.RoundToInt(b.transform.eulerAngles.z)).OrderBy(a => a));

        // Rebind clears playingState, so null at 0.9 s and a state again at 1.1 s pin the next
        // attack to about one fireRate of 1 s.
        animator.Rebind();
        Host.Run(0.9f);
        Assert.Null(animator.playingState);
        Host.Run(0.2f);
        Assert.NotNull(animator.playingState);
        Vector3 toPlayer = Player.transform.position - wall.gun.position;
        // The muzzle sits at local x -1, so the barrel points along the gun's -x axis and its z
        // angle is the angle to the player plus 180°, checked to two decimals.
        Assert.Equal(0f, Mathf.DeltaAngle(wall.gun.localEulerAngles.z, Mathf.Atan2(toPlayer.y, toPlayer.x) * Mathf.Rad2Deg + 180), 2);

        wall.Fire();
        // At x 30 nothing is played for 1.5 s, longer than the fire rate, so the wall gun must not
        // attack from there.
        wall.transform.position = new Vector3(30, 2, 0);
        animator.Rebind();
        Host.Run(1.5f);
        Assert.Null(animator.playingState);

        Collider2D box = wall.GetComponent<Collider2D>();
        Behaviour damage = wall.GetComponent<GiveDamageToPlayer>();
        // Killing it must hide the gun and switch off its collider and damage; switching the
        // object off and on must restore full health and all three.
        Hit(wall, wall.health);
        Assert.False(wall.gun.gameObject.activeSelf || box.enabled || damage.enabled);
        wall.gameObject.SetActive(false);
        wall.gameObject.SetActive(true);
        Assert.Equal(wall.health, wall.CurrentHealth);
        Assert.True(wall.gun.gameObject.activeSelf && box.enabled && damage.enabled);
        Assert.Empty(Host.errors);
    }

    static WallBoss Boss(float x)
    {
        // The acid prefab is built outside Host.Build; the boss gets it as bulletPrefab and the
        // pool and the bullet both use the name "Axit".
        GameObject acid = Prefab("Acid");
        Box(acid, 0.3f, 0.3f);
        AxitBullet axit = acid.AddComponent<AxitBullet>();
        axit._spriteRenderer = Go("Sprite", acid.transform);
        axit.DestroyedEffect = Go("Splash", acid.transform, false);
        axit.poolName = "Axit";
        axit.LifeTime = 0.3f;
        // In the LayerMask layer table Player is layer 8, so this mask is 1 << 8 = 256.
        axit.TargetLayer = LayerMask.GetMask("Player");
        WallBoss boss = null;
        Host.Build(() =>
        {
            SpawnPool pool = Go<SpawnPool>("PoolAxit");
            pool.poolName = "Axit";
            boss = At("WallBoss", null, x, 0).AddComponent<WallBoss>();
            Transform t = boss.transform;
            GameObject target = Go("Target", t), weak = Go("Weak", target.transform), gun1 = At("Gun1", t, -1, 2), gun2 = At("Gun2", t, -1, -0.5f);
            target.AddComponent<SpriteRenderer>();
            weak.AddComponent<_2dxFX_GrayScale>();
            // The chained Set calls fill the boss's fields by name; colliderWall and weakTarget
            // take the colliders that Box returns.
            boss.Set("gun1", gun1).Set("gun1ShootPosition", gun1).Set("gun1ShootEffect", Go("Flash1", gun1.transform, false))
                .Set("gun2", gun2).Set("gun2ShootPosition", gun2).Set("gun2ShootEffect", Go("Flash2", gun2.transform, false))
                .Set("bulletPrefab", acid).Set("bulletAxitPool", pool).Set("broken", new[] { Go("Broken", t, false) })
                .Set("colliderWall", Box(boss.gameObject, 2, 6)).Set("targetShoot", weak).Set("sniperPrefab", Prefab("Sniper"))
                .Set("spawnSnipperPosition", At("SniperSpot", t, 0, 4).transform).Set("particleWarning", Go("Warning", t, false))
                .Set("weakTarget", Box(weak, 1, 1));
            boss.DestroyEffect = Prefab("WallBlast");
            boss.projSpeed = 7f;
            boss.arcPeak = 2f;
            boss.shootCount = 2;
            boss.CooldownWeak = 3f;
        });
        return boss;
    }

    static AxitBullet Acid => Object.FindObjectOfType<AxitBullet>();

    [Fact]
    public void WallBossShootsAcidFlashesWhenHitAndBreaksOnDeath()
    {
        WallBoss boss = Boss(8);
        Transform gun1 = ((GameObject)boss.Get("gun1")).transform;
        GameObject flash = (GameObject)boss.Get("gun1ShootEffect");
        Vector3 from = gun1.position;
        // Solves the arc the boss should use: lateral speed 7 and peak offset 2 match projSpeed
        // and arcPeak, fired from gun1 at the standing player.
        fts.solve_ballistic_arc_lateral(from, 7f, Player.transform.position, Vector3.zero, 2f, out Vector3 velocity, out float _, out Vector3 _);
        RunUntil(() => Acid != null);
        Near(new Vector3(from.x, from.y, -4), Acid.transform.position);
        // Vector3.Angle(velocity, up) - 90 turns the launch direction into a z angle: a level shot
        // gives 90 - 90 = 0, and one 30° above level gives 60 - 90 = -30.
        Assert.Equal(0f, Mathf.DeltaAngle(gun1.eulerAngles.z, Vector3.Angle(velocity, Vector3.up) - 90f), 2);
        Assert.True(flash.activeSelf);
        Host.Run(1.6f);
        // After 1.6 s the gun must be back at -7° with its muzzle flash off.
        Assert.Equal(-7f, Mathf.DeltaAngle(0, gun1.eulerAngles.z), 2);
        Assert.False(flash.activeSelf);

        SpriteRenderer sprite = boss.GetComponentInChildren<SpriteRenderer>();
        // Each hit must tint the target sprite away from white within 0.4 s, and 0.4 s after the
        // second hit the tint must be gone.
        Hit(boss, 1);
        Host.Run(0.4f);
        Assert.NotEqual(Color.white, sprite.color);
        Hit(boss, 1);
        Host.Run(0.4f);
        Assert.Equal(Color.white, sprite.color);

        // Death must show the broken parts, hide the target sprite and wall collider, leave no
        // sniper and make one WallBlast copy at the boss's position.
        Hit(boss, boss.CurrentHealth);
        Assert.True(Live("Broken")[0].activeSelf);
        Assert.False(((Collider2D)boss.Get("colliderWall")).enabled || sprite.gameObject.activeSelf);
        Assert.Empty(Live("Sniper"));
        Near(boss.transform.position, Live("WallBlast(Clone)").Single().transform.position);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void WallBossCyclesAttackAndWeakAndRespawnsItsSniper()
    {
        // Look renders the weak collider, the grayscale effect and the warning particles as three
        // booleans, in that order.
        WallBoss boss = Boss(30);
        BoxCollider2D weak = (BoxCollider2D)boss.Get("weakTarget");
        string Look() => weak.enabled + " " + weak.GetComponent<_2dxFX_GrayScale>().enabled + " " + ((GameObject)boss.Get("particleWarning")).activeSelf;
        Host.Frame();
        // The sniper spawned on the first frame is switched off, so its respawn in the weak phase
        // can be seen.
        Live("Sniper").Single().SetActive(false);
        Host.Run(2.75f);
        Assert.Equal((1, "False True False"), (boss.shootCount, Look()));
        // After 5.5 s the boss must be Weak with the flags reversed and a live sniper standing at
        // spawnSnipperPosition.
        Host.Run(2.75f);
        Assert.Equal((WallBoss.BossState.Weak, "True False True"), (boss.bossState, Look()));
        Near(((Transform)boss.Get("spawnSnipperPosition")).position, Live("Sniper").Single().transform.position);
        // The 3 s CooldownWeak ends the weak phase; the boss returns to Attack with shootCount 5
        // and CooldownWeak 10, not the 2 and 3 set in Boss, and no acid is alive.
        Host.Run(3f);
        Assert.Equal((WallBoss.BossState.Attack, 5, 10f, "False True False"), (boss.bossState, boss.shootCount, boss.CooldownWeak, Look()));
        Assert.Null(Acid);
    }

    [Fact]
    public void AcidShotsArcThroughTheirPeakOntoThePlayerAndDespawnWhenTheyMiss()
    {
        Boss(8);
        RunUntil(() => Acid != null);
        AxitBullet acid = Acid;
        float peak = 0;
        // Records the highest y and requires z -4 on every frame until the splash effect turns on.
        RunUntil(() =>
        {
            peak = Mathf.Max(peak, acid.transform.position.y);
            Assert.Equal(-4f, acid.transform.position.z);
            return acid.DestroyedEffect.activeSelf;
        });
        // gun1 sits 2 above the boss at y 0, so while the player stands lower the peak is max(2,
        // impact y) + arcPeak 2 = 4, within 0.1.
        Assert.Equal(2f + 2f, peak, 0.1f);
        Assert.True(Vector2.Distance(acid.transform.position, Player.transform.position) < 1.2f);
        Host.Run(0.4f);
        Assert.False(acid.gameObject.activeSelf);

        // The next shot reuses the same object, now at z -3.
        RunUntil(() => acid.gameObject.activeSelf);
        Assert.Equal(-3f, acid.transform.position.z);
        // With the player at x -12 the shot misses; once it falls below y -5 it must be gone
        // within 0.1 s without a splash.
        Player.transform.position = new Vector3(-12, 0, 0);
        RunUntil(() => acid.transform.position.y < -5f);
        Host.Run(0.1f);
        Assert.False(acid.gameObject.activeSelf || acid.DestroyedEffect.activeSelf);
    }

    static MiniBossWallE WallE()
    {
        MiniBossWallE boss = null;
        Host.Build(() =>
        {
            GameObject go = At("WallE", null, 12, 0), rocket = Prefab("Rocket"), shot = Prefab("WallEBullet");
            Box(go, 2, 2);
            go.AddComponent<CorgiController>();
            boss = go.AddComponent<MiniBossWallE>();
            boss._animator = go.AddComponent<Animator>();
            boss.skeletonRenderer = go.AddComponent<SkeletonRenderer>();
            rocket.AddComponent<BaseEnemyBullets>();
            shot.AddComponent<BaseEnemyBullets>();
            boss.rocketPrefab = rocket;
            boss.bulletPrefab = shot;
            boss.Speed = 5f;
            Transform guns = Go("Guns", go.transform).transform;
            // The Guns parent is turned 180°, so the gun spots at local x 1 sit on the boss's left
            // and their shots head along -x, as the Vector2.left check expects.
            guns.eulerAngles = new Vector3(0, 0, 180);
            boss.Set("rocketShootPosition", At("RocketSpot", go.transform, 0, 1).transform).Set("rocket", Go("RocketUp", go.transform, false).transform)
                .Set("gun1Position", At("Gun1", guns, 1, 0.3f).transform).Set("gun2Position", At("Gun2", guns, 1, -0.3f).transform);
        });
        return boss;
    }

    /// <summary>
    /// Reads the name of the current state held in the boss's private fsm field.
    /// </summary>
    static string State(MiniBossWallE boss) => ((FSM)boss.Get("fsm")).CurrentState.Name;

    [Fact]
    public void MiniBossWalksRainsRocketsFiresEightPairsFlickersAndClearsItsShotsOnDeath()
    {
        MiniBossWallE boss = WallE();
        RunUntil(() => boss.IsShootRocketComplete);
        // WallE must walk from x 12 to about 5 and be in Attack1 when its rocket volley completes.
        Assert.Equal((5, "Attack1"), (Mathf.RoundToInt(boss.transform.position.x), State(boss)));
        GameObject[] rockets = Live("Rocket");
        // Six rockets spread across the camera, 3 apart and 0.5 higher each: i = 0 is 7.5 left of
        // the camera's x at height 12, and i = 5 is 7.5 right of it at 14.5.
        for (int i = 0; i < 6; i++) Near(new Vector3(Camera.main.transform.position.x - 7.5f + 3 * i, 12 + i * 0.5f, 0), rockets[i].transform.position);

        RunUntil(() => State(boss) == "Attack2");
        // No bullet may exist for 1.15 s after Attack2 begins; when shooting completes there are
        // 16, eight pairs from the two guns, all heading left.
        Host.Run(1.15f);
        Assert.Empty(Live("WallEBullet"));
        RunUntil(() => boss.ShootComplete);
        GameObject[] shots = Live("WallEBullet");
        Assert.Equal(16, shots.Length);
        Assert.All(shots, s => Near(Vector2.left, s.GetComponent<BaseEnemyBullets>().Direction));

        // A hit drops the skeleton's green to 20/255 within 0.04 s, and within 1 s more the colour
        // is white again.
        Hit(boss, 1);
        Host.Run(0.04f);
        Assert.Equal(20 / 255f, boss.skeletonRenderer.skeleton.color.g, 0.01f);
        Host.Run(1f);
        Assert.Equal(Color.white, boss.skeletonRenderer.skeleton.color);
        RunUntil(() => State(boss) == "Move");
        Host.Run(0.1f);
        // Killed while moving, the boss must remove all its bullets and stay at the same x for the
        // next 2 s.
        Hit(boss, boss.CurrentHealth);
        Assert.Empty(Live("WallEBullet"));
        float x = boss.transform.position.x;
        Host.Run(2f);
        Assert.Equal(x, boss.transform.position.x);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void MiniBossRunsItsSequenceBetweenItsStopsAndWrapsUnlessTheGameIsStopped()
    {
        MiniBossWallE boss = WallE();
        Host.Frame();
        var steps = new List<string>();
        string last = null;
        // Logs each new state and taskIndex pair with the rounded x and scale x at that moment,
        // until ten entries are seen or 30 s pass.
        RunUntil(() =>
        {
            string step = State(boss) + " " + boss.Get("taskIndex");
            if (last != step) steps.Add((last = step) + " " + Mathf.RoundToInt(boss.transform.position.x) + " " + boss.transform.localScale.x);
            return steps.Count == 10;
        }, 30f);
        // Task 3 walks from 5 to 0, task 4 starts there with scale -1 and walks back to 5, task 6
        // walks to 10, task 7 idles there with scale 1, and then the index wraps to 0 and the
        // cycle repeats.
        Assert.Equal(new[] { "Move 0 12 1", "Attack1 1 5 1", "Attack2 2 5 1", "Move 3 5 1", "Move 4 0 -1", "Attack1 5 5 -1", "Move 6 5 -1", "Idle 7 10 1", "Move 0 10 1", "Attack1 1 5 1" }, steps);

        // With IsStop set, Attack1 must not advance in the 1 s after its rockets finish; clearing
        // it lets the very next frame switch to Attack2.
        GameManager.Instance.IsStop = true;
        RunUntil(() => boss.IsShootRocketComplete);
        Host.Run(1f);
        Assert.Equal("Attack1", State(boss));
        GameManager.Instance.IsStop = false;
        Host.Frame();
        Assert.Equal("Attack2", State(boss));
    }

    [Fact]
    public void LaserWipesInPulsesPushesTheShooterBackAndExplodes()
    {
        // Created inactive, so the clipping, collider and timings are set before it is switched
        // on.
        BulletLaser laser = Go<BulletLaser>("Laser", null, false);
        laser.clipping = laser.gameObject.AddComponent<_2dxFX_Clipping>();
        laser.gameObject.AddComponent<Animator>();
        Collider2D beam = Box(laser.gameObject, 8, 0.5f);
        laser.timeScaleUp = 0.5f;
        laser.timeOutDamage = 0.1f;
        laser.timeWait = 1f;
        laser.forceBack = 2f;
        laser.gameObject.SetActive(true);
        // Switching it on must push the player back at -forceBack = -2 and start _ClipLeft at 1.
        Assert.Equal((-2f, 1f), (Player.GetComponent<CorgiController>().Speed.x, laser.clipping._ClipLeft));
        Host.Run(0.25f);
        // After 0.25 s, half of timeScaleUp 0.5, _ClipLeft must be about halfway, 0.5 within 0.05.
        Assert.Equal(0.5f, laser.clipping._ClipLeft, 0.05f);
        int pulses = 0;
        // Counts frames with the beam collider enabled: 12 to 18 out of 30 means the damage is on
        // about half the time, in pulses.
        for (int i = 0; i < 30; i++, Host.Frame()) pulses += beam.enabled ? 1 : 0;
        Assert.InRange(pulses, 12, 18);
        Assert.False(laser.clipping.enabled);
        Host.Run(0.3f);
        // The explosion state is spelled Exploision here, as the laser plays it; 0.5 s later the
        // beam collider must be off.
        Assert.Equal("Exploision", laser.GetComponent<Animator>().playingState);
        Host.Run(0.5f);
        Assert.False(beam.enabled);
    }

    static ExplosionBridge[] Bridge()
    {
        GameObject blast = Prefab("Blast");
        var parts = new ExplosionBridge[3];
        Host.Build(() =>
        {
            for (int i = 0; i < 3; i++)
            {
                // Segments 4 wide at x 20, 24 and 28, so neighbours meet edge to edge.
                GameObject go = At("Bridge" + i, null, 20 + 4 * i, 1);
                Box(go, 4, 1);
                go.AddComponent<SpriteRenderer>();
                ExplosionBridge part = parts[i] = go.AddComponent<ExplosionBridge>();
                part.explsionEffect = blast;
                part.posExplosion = go.transform;
                part.explosionScale = 2f;
                part.alertObj = Go("Alert", go.transform, false);
                part.timeWaitToExplosion = 0.5f;
                part.explosionShake = 1f;
            }
        });
        return parts;
    }

    [Fact]
    public void ExplosionBridgeTouchedByThePlayerExplodesAndSetsOffItsNeighbours()
    {
        ExplosionBridge[] parts = Bridge();
        parts[0].OnTriggerEnter2D(PlayerBox);
        Assert.True(parts[0].alertObj.activeSelf);
        // timeWaitToExplosion is 0.5 s: no blast may exist at 0.55 s, and one must exist by 0.65
        // s.
        Host.Run(0.55f);
        Assert.Empty(Live("Blast"));
        Host.Run(0.1f);
        Assert.False(parts[0].alertObj.activeSelf);
        Transform blast = Live("Blast").Single().transform;
        Near(new Vector3(20, 1, -0.1f), blast.position);
        // The blast is scaled by explosionScale 2 and there must be exactly one camera shake so
        // far.
        Assert.Equal((Vector3.one * 2, 1), (blast.localScale, LevelScene.Current.shake.shakes));
        Player.transform.position = new Vector3(22, 0, 0);
        Host.Run(0.1f);
        // 0.1 s later segment 0 is hidden and not solid, and segment 1 is on alert; after 1.6 s
        // more every segment's collider is off after three shakes.
        Assert.False(parts[0].GetComponent<SpriteRenderer>().enabled || parts[0].GetComponent<Collider2D>().enabled);
        Assert.True(parts[1].alertObj.activeSelf);
        Host.Run(1.6f);
        Assert.All(parts, p => Assert.False(p.GetComponent<Collider2D>().enabled));
        Assert.Equal(3, LevelScene.Current.shake.shakes);
    }

    [Fact]
    public void BridgeChainExplodesEachSegmentOnceWhateverSetsItOff()
    {
        ExplosionBridge[] parts = Bridge();
        // Contact with the ground's collider must not put a segment on alert.
        parts[2].OnTriggerEnter2D(LevelScene.Current.ground.GetComponent<Collider2D>());
        Assert.False(parts[2].alertObj.activeSelf);
        parts[0].OnTriggerEnter2D(PlayerBox);
        // Calls the private OnMouseUpAsButton by reflection, a third way of setting a segment off.
        typeof(ExplosionBridge).GetMethod("OnMouseUpAsButton", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(parts[1], null);
        Host.Run(0.3f);
        // Touching segment 0 again after it has gone off must not add a blast: the totals stay at
        // 3 blasts and 3 shakes.
        parts[0].OnTriggerEnter2D(PlayerBox);
        Host.Run(3f);
        Assert.Equal((3, 3), (LevelScene.Current.shake.shakes, Live("Blast").Length));
    }

    [Fact]
    public void FallDownBridgeSinksUnderThePlayerThenRisesBackToItsStart()
    {
        FallDownBridge bridge = null;
        Host.Build(() =>
        {
            GameObject go = At("FallBridge", null, 10, -1.5f);
            Box(go, 4, 1);
            bridge = go.AddComponent<FallDownBridge>();
            bridge.alertObject = Go("Alert", go.transform);
            bridge.timeMoveDown = 1f;
            bridge.gravity = 10f;
            bridge.numberRayLength = 3;
            bridge.playerLayer = LayerMask.GetMask("Player");
        });
        Host.Run(0.5f);
        Assert.False(bridge.alertObject.activeSelf);
        Player.transform.position = new Vector3(11.5f, 0, 0);
        // One frame with the player standing on it at x 11.5 sets it off; the alert stays on after
        // the player is moved away.
        Host.Frame();
        Player.transform.position = new Vector3(-6, 0, 0);
        Assert.True(bridge.alertObject.activeSelf);
        Host.Run(0.15f);
        // For 0.15 s after the alert the bridge must still hold at -1.5.
        Assert.Equal(-1.5f, bridge.transform.position.y);
        Host.Run(0.55f);
        float firstHalf = -1.5f - bridge.transform.position.y;
        Host.Run(0.5f);
        // Shows acceleration: from rest under constant gravity the second of two equal spans drops
        // exactly three times the first, since ½g(1² − 0.5²) = 3 · ½g·0.5².
        Assert.True(-1.5f - bridge.transform.position.y > 3 * firstHalf);
        RunUntil(() => !bridge.isMoveDown, 2f);
        // It must return exactly to (10, -1.5) with the alert off, and with no player on it must
        // not fall again over the next second.
        Assert.Equal(new Vector3(10, -1.5f, 0), bridge.transform.position);
        Assert.False(bridge.alertObject.activeSelf);
        Host.Run(1f);
        Assert.False(bridge.isMoveDown);
    }

    [Fact]
    public void MovingPlatformOutlinesUnderACharacterSoundsInSilenceAndSinks()
    {
        // Created inactive, so shiny and movingSound are wired before it is switched on.
        MovingPlatformController platform = Go<MovingPlatformController>("Platform", null, false);
        platform.shiny = platform.gameObject.AddComponent<_2dxFX_Outline>();
        platform.movingSound = Clip("platform");
        platform.gameObject.SetActive(true);
        Host.Frame();
        Assert.False(platform.shiny.enabled);
        SoundManager.Instance.PlayOneShot(Clip("other"));
        platform.OnTriggerStay2D(PlayerBox);
        Assert.True(platform.shiny.enabled);
        // While another sound has just played the platform sound must not play; after 0.6 s the
        // next stay plays it.
        Assert.Equal("other", SoundManager.Instance.lastSound.name);
        Host.Run(0.6f);
        platform.OnTriggerStay2D(PlayerBox);
        Assert.Equal("platform", SoundManager.Instance.lastSound.name);
        platform.OnTriggerExit2D(PlayerBox);
        Assert.False(platform.shiny.enabled);
        platform.SetPlayerOn(true);
        // SetPlayerOn(true) lowers the platform by 0.2 from y 0, and false puts it back at 0.
        Assert.Equal(-0.2f, platform.transform.position.y, 0.001f);
        platform.SetPlayerOn(false);
        Assert.Equal(0f, platform.transform.position.y, 0.001f);
    }
}
