/*
 * Builds enemies, bullets, spawn markers and fight zones from bare prefabs in a loaded map, then
 * advances play and checks where things end up and what got created. Helpers add components to
 * prefabs and set their fields. Put places copies. Scene objects are made inactive with Off,
 * filled in, and then switched on with On. Most tests load Contra_Map1 first. They step play with
 * Host.Run or Host.Frame and then compare positions, scale signs, counts and panel flags. The two
 * builder tests work on plain scene objects without a map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MoreMountains.CorgiEngine;
using UnityEngine;
using Xunit;
using static SceneKit;
using Object = UnityEngine.Object;

/// <summary>Jobs 15, 16, 17, 23, 25: enemies, bullets, markers and fight zones built as a level holds them.</summary>
public class EnemyTests : GameTest
{
    static LevelScene Level => LevelScene.Current;
    /// <summary>
    /// FindObjectsOfType skips inactive objects, so bullets that ended their life or hit something
    /// drop out of the count. It rescans the scene on every read.
    /// </summary>
    static BulletBehavior[] Bullets => All<BulletBehavior>();
    static Collider2D PlayerBox => Level.Player.GetComponent<Collider2D>();
    static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>();

    /// <summary>
    /// A bullet prefab that moves at speed 10 for life seconds and whose object mask is the Player
    /// layer.
    /// </summary>
    static GameObject Bullet(float life = 5f)
    {
        GameObject prefab = Prefab("Bullet");
        BulletBehavior bullet = prefab.AddComponent<BulletBehavior>();
        prefab.GetComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.2f);
        bullet.speedDefault = 10;
        bullet.timeLifeDefault = life;
        bullet.objectMask = LayerMask.GetMask("Player");
        return prefab;
    }

    /// <summary>
    /// An enemy prefab named Walker or Shooter, with Health, an optional Animator and, for walkers,
    /// a walk at speed 1. Its gun pivot carries a muzzle offset (1, 0.5), it has range 10, fire
    /// rate 1 and 0.1 between bullets of a volley, and the tests adjust these per case.
    /// </summary>
    static GameObject Shooter(bool walker = false, bool spread = false, bool animated = true)
    {
        GameObject prefab = Prefab(walker ? "Walker" : "Shooter");
        prefab.AddComponent<Health>();
        if (animated) prefab.AddComponent<Animator>();
        if (walker) prefab.AddComponent<AISimpleWalk>().Speed = 1;
        EnemyShooting shooter = spread ? prefab.AddComponent<EnemySpreadShoot>() : prefab.AddComponent<EnemyShooting>();
        shooter.rootRotation = Go("Gun", prefab.transform).transform;
        shooter.bulletSpawm = Go("Muzzle", shooter.rootRotation).transform;
        shooter.bulletSpawm.localPosition = new Vector3(1, 0.5f, 0);
        shooter.gunBurst = Go("Burst", prefab.transform, false);
        shooter.bulletPrefab = Bullet();
        shooter.playerLayer = LayerMask.GetMask("Player");
        shooter.objectlayer = LayerMask.GetMask("Default");
        shooter.distanceShoot = 10;
        shooter.fireRate = 1;
        shooter.timeOutEachBullet = 0.1f;
        return prefab;
    }

    static T Put<T>(GameObject prefab, float x, float facing = 1)
    {
        Transform enemy = Object.Instantiate(prefab).transform;
        enemy.position = Vector3.right * x;
        // Facing goes into localScale.x, so -1 mirrors the copy, and the tests read the sign of
        // that scale as the way it faces.
        enemy.localScale = new Vector3(facing, 1, 1);
        return enemy.GetComponent<T>();
    }

    /// <summary>A scene object whose Awake runs once it is set up and switched on.</summary>
    static T Off<T>(string name) where T : Component => Go<T>(name, null, false);

    static T On<T>(T component) where T : Component
    {
        // Activating after the fields are set lets the component start with its references already
        // in place.
        component.gameObject.SetActive(true);
        return component;
    }

    static T Marker<T>(GameObject prefab, float x) where T : ObjectSpawner
    {
        // The marker is created active at x, and its object is spawned from the prefab when the
        // controller reaches it.
        T marker = Go<T>("Marker");
        marker.transform.position = Vector3.right * x;
        marker.objectToSpawn = prefab;
        return marker;
    }

    static void Camera(float x)
    {
        // With its targets cleared the camera stops tracking the player and stays at the given x.
        Level.proCamera.CameraTargets.Clear();
        Level.camera.transform.position = new Vector3(x, 0, -10);
    }

    static void MovePlayer(float x)
    {
        Level.Player.transform.position = Vector3.right * x;
        // The short run after the move lets triggers and camera-driven spawners react to the new
        // position.
        Host.Run(0.1f);
    }

    /// <summary>A fight zone at x 20 for waves authored at x 100, touched by the player.</summary>
    static FightingArea Fight(GameObject[] prefabs, params C_Enemy[][] waves)
    {
        FightingArea area = Off<FightingArea>("FightingArea");
        area.transform.position = Vector3.right * 20;
        area.playerBound = Go("PlayerBound", area.transform, false);
        area.enemyBound = Go("EnemyBound", area.transform, false);
        area.enemyPrefab = prefabs;
        area.listWave = waves.Select(w => Wave(w)).ToArray();
        On(area);
        Host.Frame();
        // Touching the ground must not start the fight: the map's open bounds -10 to 80 stay, and
        // only the player's box below starts it.
        area.OnTriggerEnter2D(Level.ground.GetComponent<Collider2D>());
        Assert.Equal((-10f, 80f), (Level.bounds.LeftBoundary, Level.bounds.RightBoundary));
        area.OnTriggerEnter2D(PlayerBox);
        return area;
    }

    static WaveConfig Wave(C_Enemy[] enemies)
    {
        WaveConfig wave = ScriptableObject.CreateInstance<WaveConfig>();
        wave.listEnemy = enemies;
        // Enemy positions are authored around x 100, and the tests expect them to land relative to
        // the zone at 20. For example, 102 spawns at about 22, 103 at 23 and 104 at 24.
        wave.localPos = Vector3.right * 100;
        return wave;
    }

    static C_Enemy E(int type, float time, float x, bool right = false) =>
        new C_Enemy { type = type, timeOut = time, position = Vector3.right * x, speedMove = 2, fireRate = 5, isMoveRight = right };

    static void Kill(IEnumerable<GameObject> enemies)
    {
        // The snapshot lets the sequence behind enemies change while damage is dealt without
        // breaking the loop.
        foreach (GameObject shooter in enemies.ToArray()) shooter.GetComponent<Health>().TakeDamage(1, null);
    }

    static void Map() => Load("Contra_Map1");

    [Fact]
    public void WalkerStopsForAVolleyFromItsMuzzleThenCoolsDown()
    {
        Map();
        EnemyShooting shooter = Put<EnemyShooting>(Shooter(walker: true), 2, -1);
        shooter.numberBulletEachShoot = 2;
        // With an empty mask the bullets never hit the player, so each lives its full 5 and the
        // count below only grows.
        shooter.bulletPrefab.GetComponent<BulletBehavior>().objectMask = 0;
        AISimpleWalk walk = shooter.GetComponent<AISimpleWalk>();
        // Walking left at speed 1 from x 2, the walker has not fired by 1.95 and has reached about
        // 0 by its first shot, when it stops walking.
        Host.Run(1.95f);
        Assert.Empty(Bullets);
        Host.Run(0.1f);
        Transform first = Assert.Single(Bullets).transform;
        float stop = shooter.transform.position.x;
        Assert.True(stop < 0.1f && !walk.enabled);
        Assert.Equal(shooter.bulletSpawm.position.y, first.position.y, 3);
        // The bullet is level with the muzzle and 0.01 to 0.5 left of it, because the mirrored
        // shooter fires toward negative x.
        Assert.InRange(shooter.bulletSpawm.position.x - first.position.x, 0.01f, 0.5f);
        Host.Run(0.25f);
        // By 2.3 the second bullet of the two-shot volley is out and the walk is re-enabled, but x
        // has not changed yet.
        Assert.Equal((2, true, stop), (Bullets.Length, walk.enabled, shooter.transform.position.x));
        Host.Run(0.8f);
        Assert.Equal(2, Bullets.Length);
        // No new volley by 3.1, then at least one more bullet by 3.4.
        Host.Run(0.3f);
        Assert.True(Bullets.Length > 2);
    }

    [Theory]
    [InlineData(1, 3, 3, 45, 1)]
    [InlineData(1, -3, 3, 20, 0)]
    [InlineData(-1, -3, 3, 45, 1)]
    [InlineData(-1, 3, 3, 20, 0)]
    [InlineData(1, 12, 12, 0, 0)]
    public void AnyAngleShooterAimsOnlyInItsWindowAndRange(int facing, float px, float py, float aim, int shots)
    {
        // The window is -10 to 60 from a start of 20. A player at (3, 3) in front gives aim 45 for
        // either facing, and a mirrored shooter's bullet points at 180 - 45 = 135. A player behind
        // leaves the aim at 20 with no shot. A player at (12, 12), about 17 away and beyond range
        // 10, gets aim 0 and no shot.
        Map();
        EnemyShooting shooter = Put<EnemyShooting>(Shooter(), 0, facing);
        shooter.canShootAnyAngle = true;
        shooter.minAngle = -10; shooter.maxAngle = 60;
        shooter.rootRotation.localEulerAngles = new Vector3(0, 0, 20);
        // Disabling the controller keeps the player fixed at the chosen point during the run.
        Level.Player.GetComponent<CorgiController>().enabled = false;
        Level.Player.transform.position = new Vector3(px, py, 0);
        Host.Run(2.2f);
        Assert.Equal(aim, Mathf.DeltaAngle(0, shooter.rootRotation.localEulerAngles.z), 2);
        Assert.Equal(shots, Bullets.Length);
        foreach (BulletBehavior bullet in Bullets)
            Assert.Equal(0, Mathf.DeltaAngle(facing > 0 ? aim : 180 - aim, bullet.transform.eulerAngles.z), 2);
    }

    [Fact]
    public void SpreadFansOddAndEvenCountsAroundTheAimThenLevelsIt()
    {
        // Both fans are centred on aim 30. Three bullets 15 apart give 15, 30, 45, and four
        // bullets 10 apart give offsets of ±5 and ±15, which makes 15, 25, 35, 45.
        foreach ((int count, int step, float[] angles) in new[] { (3, 15, new[] { 15f, 30, 45 }), (4, 10, new[] { 15f, 25, 35, 45 }) })
        {
            Map();
            // The four-bullet case uses a walker with no Animator, and afterwards its walk must be
            // back on.
            EnemySpreadShoot shooter = Put<EnemySpreadShoot>(Shooter(walker: count == 4, spread: true, animated: count == 3), 0);
            shooter.numberBullet = shooter.numberBulletEachShoot = count;
            shooter.angleEachBullet = step;
            shooter.canAutoShoot = true;
            shooter.rootRotation.localEulerAngles = new Vector3(0, 0, 30);
            Host.Run(2.2f);
            Assert.Equal(angles, Bullets.Select(bullet => (float)Math.Round(bullet.transform.eulerAngles.z, 1)).OrderBy(z => z));
            // After the volley the gun pivot is set back to 0 from its aim of 30.
            Assert.Equal(0f, shooter.rootRotation.localEulerAngles.z);
            Assert.True(count == 3 || shooter.GetComponent<AISimpleWalk>().enabled);
        }
    }

    [Fact]
    public void ShootersTurnToAPlayerBehindAndFireOnSightOrAutoUnlessDeadOrRateless()
    {
        Map();
        GameObject prefab = Shooter();
        // still and auto share one prefab and differ only in placement. The shooter at 3 and the
        // dead one at 0 must add no bullets.
        EnemyShooting still = Put<EnemyShooting>(prefab, -12, -1), walker = Put<EnemyShooting>(Shooter(walker: true), -14), auto = Put<EnemyShooting>(prefab, 5, -1);
        still.canChangeDirection = walker.canChangeDirection = true;
        // Fire rate 0 lets these two turn toward the player but never fire.
        still.fireRate = walker.fireRate = 0;
        walker.GetComponent<AISimpleWalk>().Speed = 0;
        walker.GetComponent<AISimpleWalk>().SetDirection(false);
        GameObject wall = Go("Wall");
        wall.transform.position = Vector3.left * 9;
        // The 0.5 by 3 wall at x -9 stands between the walker at -14 and the player, so the walker
        // stays at -1 until the wall is switched off.
        Box(wall, 0.5f, 3);
        auto.canAutoShoot = auto.isDrawRay = true;
        LineRenderer line = auto.lineRender = auto.gameObject.AddComponent<LineRenderer>();
        line.enabled = false;
        Put<EnemyShooting>(prefab, 3);
        Put<Health>(prefab, 0).CurrentHealth = 0;
        Host.Run(0.1f);
        Assert.Equal((1f, -1f), (still.transform.localScale.x, walker.transform.localScale.x));
        wall.SetActive(false);
        Host.Run(1.95f);
        Assert.Equal(1, walker.transform.localScale.x);
        // Just before it fires, the auto shooter's ray runs from its muzzle to the player. By 2.2
        // the ray is hidden and exactly one bullet exists.
        Assert.Equal((true, auto.bulletSpawm.position, Level.Player.transform.position), (line.enabled, line.GetPosition(0), line.GetPosition(1)));
        Assert.Empty(Bullets);
        Host.Run(0.15f);
        Assert.False(line.enabled);
        Assert.Single(Bullets);
    }

    [Fact]
    public void BulletFliesItsLifeOrUntilItHitsAndBoundWallsHugTheView()
    {
        Map();
        Transform up = Put<Transform>(Bullet(0.5f), 0), back = Put<Transform>(Bullet(2f), 0);
        up.position = Vector3.up * 3;
        // Rotated 90, the up bullet climbs at 10 from y 3, so after 0.25 it is near 5.5 with x
        // unchanged. Its life of 0.5 ends it by 0.65.
        up.eulerAngles = Vector3.forward * 90;
        back.eulerAngles = Vector3.forward * 180;
        up.GetComponent<BulletBehavior>().canFly = back.GetComponent<BulletBehavior>().canFly = true;
        BulletBoundController bound = Go<BulletBoundController>("BulletBound", Level.camera.transform, false);
        bound.cam = Level.camera;
        bound.boxL = Box(Go("Left", bound.transform), 1, 10);
        bound.boxR = Box(Go("Right", bound.transform), 1, 10);
        On(bound);
        Host.Run(0.25f);
        Assert.Equal(0f, up.position.x, 3);
        Assert.InRange(up.position.y, 5.4f, 5.6f);
        Host.Run(0.4f);
        // The back bullet has life 2 but is already inactive at 0.65, stopped between -6 and -5,
        // so it ended on a hit and not on its life.
        Assert.False(up.gameObject.activeSelf || back.gameObject.activeSelf);
        Assert.InRange(back.position.x, -6f, -5f);
        // The test takes the half view width as 5 × 16/9 ≈ 8.89 and adds half of each 1-wide wall,
        // so the walls sit 9.39 on either side of the camera.
        float edge = 5 * 16f / 9 + 0.5f, cam = Level.camera.transform.position.x;
        Assert.Equal((cam - edge, cam + edge), (bound.boxL.transform.position.x, bound.boxR.transform.position.x));
    }

    [Fact]
    public void MarkersSpawnFromTheListsEndAsTheCameraPassesAndSetUpTheirObjects()
    {
        Map();
        GameObject ship = Prefab("Ship"), gun = Prefab("WallGun");
        ship.AddComponent<ItemShip>().item = Go<ItemCorgiController>("Item", ship.transform);
        Box(gun, 1, 1);
        gun.AddComponent<GiveDamageToPlayer>();
        gun.AddComponent<Animator>();
        gun.AddComponent<WallGunController>().gun = Go("Barrel", gun.transform).transform;
        ObjectSpawnController2 spawns = Off<ObjectSpawnController2>("Spawns");
        ObjectSpawner walker = Marker<ObjectSpawner>(Shooter(walker: true), 15), carrier = Marker<ObjectSpawner>(ship, 16);
        ObjectEnemySpawner shooter = Marker<ObjectEnemySpawner>(Shooter(), 30), wall = Marker<ObjectEnemySpawner>(gun, 31);
        walker.direction = MoveDirection.Right;
        walker.speedMove = 3;
        walker.offSet = Vector3.up;
        carrier.indexWeapon = 2;
        shooter.fireRate = 3;
        shooter.isFlip = true;
        wall.fireRate = 4;
        // The list is consumed from its end: walker (15) and carrier (16) spawn first and leave
        // two markers, and the rest go once the player reaches 19.
        On(spawns).listObjects = new List<ObjectSpawner> { wall, shooter, carrier, walker };
        MovePlayer(4);
        Assert.False(walker.gameObject.activeSelf || carrier.gameObject.activeSelf);
        Assert.Equal(2, spawns.listObjects.Count);
        Transform walk = All<AISimpleWalk>()[0].transform;
        // The spawned walker carries the marker's speed 3, faces right, and is lifted by offSet to
        // y 1. By now it has walked a little right of 15.
        Assert.Equal((3f, 1f, 1f), (walk.GetComponent<AISimpleWalk>().Speed, walk.localScale.x, walk.position.y));
        Assert.InRange(walk.position.x, 15.01f, 15.5f);
        Assert.Equal(2, All<ItemShip>()[0].indexWeapon);
        MovePlayer(19);
        Assert.Empty(spawns.listObjects);
        EnemyShooting still = All<EnemyShooting>().Single(shooter => shooter.GetComponent<AISimpleWalk>() == null);
        // The shooter marker's fire rate 3 and flip reach the spawned shooter, and fire rate 4
        // reaches the wall gun.
        Assert.Equal((3f, -1f, 4f), (still.fireRate, still.transform.localScale.x, All<WallGunController>()[0].fireRate));
    }

    [Theory]
    [InlineData(CamPos.Post, 12f, true, 0)]
    [InlineData(CamPos.Post, 13f, false, 1)]
    [InlineData(CamPos.Pre, -12f, false, 1)]
    [InlineData(CamPos.Pre, -13f, true, 0)]
    [InlineData(CamPos.Center, -1f, true, 0)]
    [InlineData(CamPos.Post, -14f, false, 0)]
    public void MarkerSpawnsLeftOfItsTriggerLineWithinRange(CamPos line, float x, bool spawns, int left)
    {
        // With the camera at 0, a Post line spawns a marker at 12 but not at 13, and a Pre line
        // spawns at -13 but not at -12. A spawned marker is switched off and removed. A marker at
        // -14 behind a Post line is dropped from the list without spawning.
        Map();
        Camera(0);
        ObjectSpawnController2 controller = Off<ObjectSpawnController2>("Spawns");
        controller.posWithCam = line;
        ObjectSpawner marker = Marker<ObjectSpawner>(Prefab("Crate"), x);
        On(controller).listObjects = new List<ObjectSpawner> { marker };
        Host.Frame();
        Assert.Equal((!spawns, left), (marker.gameObject.activeSelf, controller.listObjects.Count));
    }

    [Fact]
    public void ConfigSpawnersFollowTheCameraAndTheRemoveAreaPoolsWhatIsBehind()
    {
        Map();
        LevelDecorateConfig scenery = ScriptableObject.CreateInstance<LevelDecorateConfig>();
        scenery.data = new[] { new ItemDecorate { item = Prefab("Tree"), pos = new Vector3(12, 2, 0) }, new ItemDecorate { item = Prefab("Rock"), pos = Vector3.right * 30 } };
        Transform decor = On(Go<DecorateSpawnController>("Decorate", null, false).Set("config", scenery)).transform;
        GameObject crate = Prefab("Crate");
        crate.AddComponent<ObjectSpawm>();
        Vector2[] Path(float x) => new[] { new Vector2(x, 0), new Vector2(x + 1, 0), new Vector2(x, 1) };
        ObjectSpawnData Entry(float x, Vector2[] path) => new ObjectSpawnData { objectToSpawn = crate, pos = Vector3.right * x, offSet = Vector3.up, camPos = CamPos.Post, colliderPoint = path };
        LevelObjectsConfig config = ScriptableObject.CreateInstance<LevelObjectsConfig>();
        config.data = new[] { Entry(5, Path(5)), Entry(20, Path(20)), Entry(60, new Vector2[0]) };
        ObjectSpawnerController spawner = Off<ObjectSpawnerController>("ObjectSpawner");
        spawner.config = config;
        PolygonCollider2D paths = spawner.polygonCollider = spawner.gameObject.AddComponent<PolygonCollider2D>();
        On(spawner);
        RemoveComponentArea area = Go<RemoveComponentArea>("RemoveArea");
        Host.Frame();
        ObjectSpawm first = All<ObjectSpawm>()[0];
        Transform tree = decor.GetChild(0);
        // The first frame spawns the crate at 5, raised by offSet to y 1 at z 0.1. It loads the
        // collider path of the entry at 20, and only the tree is placed.
        Assert.Equal((new Vector3(5, 1, 0.1f), 1, 1, new Vector3(12, 2, 0)), (first.transform.position, paths.pathCount, decor.childCount, tree.position));
        Assert.Equal(Path(20), paths.GetPath(0));
        MovePlayer(10);
        // At player x 10 the path is cleared and the crate at 20 has spawned, while the config
        // still holds all three entries.
        Assert.Equal((0, 2, 3), (paths.pathCount, All<ObjectSpawm>().Length, config.data.Length));
        MovePlayer(26);
        // By player x 26 the tree is hidden and the rock is the decoration's first child.
        Assert.Equal((false, "Rock"), (tree.gameObject.activeSelf, decor.GetChild(0).name));
        area.OnTriggerEnter2D(PlayerBox);
        // The player touching the remove area returns the crate at 5 to the Objects pool, and the
        // area then switches itself off. Only the crate at 20 remains.
        Assert.False(first.gameObject.activeSelf || area.gameObject.activeSelf || PathologicalGames.PoolManager.Pools["Objects"].IsSpawned(first.transform));
        Assert.Equal(20, Assert.Single(All<ObjectSpawm>()).transform.position.x);
    }

    [Fact]
    public void FlyersCrossTheViewInWavesAndHideBeyondIt()
    {
        Map();
        GameObject fly = Prefab("Fly");
        fly.AddComponent<EnemyFlySimple>();
        EnemyFlySpawner spawner = Off<EnemyFlySpawner>("FlySpawner");
        spawner.enemyFly = fly;
        spawner.minTime = 1;
        spawner.maxTime = 2;
        spawner.maxEnemy = 3;
        On(spawner);
        EnemyFlySimple[] wave;
        // Frames are polled until a wave appears, up to 130, and the spawner is then switched off
        // so that no later wave joins the check.
        for (int i = 0; (wave = All<EnemyFlySimple>()).Length == 0 && i < 130; i++) Host.Frame();
        spawner.gameObject.SetActive(false);
        // width is 5 × 32/9 ≈ 17.78, twice the half width used in the bullet test.
        float cam = Level.camera.transform.position.x, width = 5 * 32f / 9;
        Assert.InRange(wave.Length, 1, 3);
        foreach (Transform f in wave.Select(f => f.transform))
        {
            Assert.InRange(Mathf.Abs(f.position.x - cam), 0.75f * width, 0.95f * width);
            // Each flyer spawns 0.75 to 0.95 widths to one side, with its scale sign matching that
            // side, and at y 1 to 4.
            Assert.Equal(Mathf.Sign(f.position.x - cam), f.localScale.x);
            Assert.InRange(f.position.y, 1f, 4f);
        }
        Host.Run(25, 0.1f);
        // Each flyer ends hidden at least 1.2 × 17.78 ≈ 21.3 past the camera, on the side opposite
        // its scale, so it crossed the whole view.
        Assert.All(wave, f => Assert.True(!f.gameObject.activeSelf && (f.transform.position.x - cam) * -f.transform.localScale.x >= 1.2f * width));
    }

    [Fact]
    public void FightLocksTheCameraSpawnsWavesInTimeThenOpensForTheCamera()
    {
        Map();
        Go<PlayerCenterOffset>("CameraOffset").cam2D = Level.proCamera;
        MovePlayer(28);
        FightingArea area = Fight(new[] { Shooter(walker: true), Shooter() }, new[] { E(1, 0.5f, 102, true), E(2, 1f, 104) }, new[] { E(2, 0.2f, 103) });
        var bounds = Level.bounds;
        // The fight locks the bounds to the zone's x 20 ± 10, and the fight panel and both bound
        // objects turn on.
        Assert.Equal((10f, 30f), (bounds.LeftBoundary, bounds.RightBoundary));
        Assert.True(Level.gui.panelFight.activeSelf && area.playerBound.activeSelf && area.enemyBound.activeSelf);
        Host.Run(0.6f);
        Transform walker = Assert.Single(area.enemySpawm).transform;
        // The type 1 walker spawned at 0.5 keeps its prefab name and sits under the zone. It takes
        // fire rate 5 and speed 2 from its entry and faces right because isMoveRight is set.
        Assert.Equal(("Walker", area.transform, 5f, 2f, 1f), (walker.name, walker.parent, walker.GetComponent<EnemyShooting>().fireRate,
            walker.GetComponent<AISimpleWalk>().Speed, walker.localScale.x));
        Assert.InRange(walker.position.x, 22.01f, 22.5f);
        Host.Run(0.5f);
        Assert.Equal(new Vector3(24, 0, 0), area.enemySpawm[1].transform.position);
        Kill(area.enemySpawm);
        // Once both wave-one enemies die, wave two starts, and its type 2 enemy authored at 103
        // appears at 23 after 0.2.
        Host.Run(0.3f);
        GameObject last = Assert.Single(area.enemySpawm);
        Assert.Equal(("Shooter", 23f), (last.name, last.transform.position.x));
        Kill(area.enemySpawm);
        Host.Frame();
        Assert.True(Level.gui.panelGo.activeSelf && !area.playerBound.activeSelf && !area.enemyBound.activeSelf);
        // After the last kill the Go panel shows and the bound objects turn off. The left bound
        // reopens to -10 at once, while the right stays 30 until the zone closes a second later.
        Assert.Equal((-10f, 30f), (bounds.LeftBoundary, bounds.RightBoundary));
        Host.Run(1f);
        Assert.Equal((false, 80f), (area.gameObject.activeSelf, bounds.RightBoundary));
        // The camera has followed the player at 28 past 29, which this test checks once the lock
        // is gone.
        Assert.True(Level.camera.transform.position.x >= 29);
    }

    [Fact]
    public void FightMovesOnWhenAllEnemiesSpawnedAndAreInactiveOrDestroyed()
    {
        Map();
        FightingArea area = Fight(new[] { Shooter() }, new[] { E(1, 0, 102), E(1, 1, 103), E(1, 1.2f, 104) });
        Host.Run(0.5f);
        Kill(area.enemySpawm);
        Host.Frame();
        // After the first kill the Go panel stays off, because two more entries at 1 and 1.2 have
        // not spawned yet.
        Assert.False(Level.gui.panelGo.activeSelf);
        Host.Run(0.6f);
        // An enemy destroyed outright counts as finished, just like a killed one.
        Object.Destroy(area.enemySpawm[1]);
        Host.Run(0.2f);
        Assert.Equal((3, false), (area.numberEnemySpawm, Level.gui.panelGo.activeSelf));
        // Index 0 is already dead and index 1 is destroyed, so only the third enemy is killed
        // here.
        Kill(area.enemySpawm.Skip(2));
        Host.Frame();
        Assert.True(Level.gui.panelGo.activeSelf);
    }

    [Fact]
    public void WaveBuilderSavesMarkersSortedByTimeWithTheParentPosition()
    {
        Transform wave = Go("Wave").transform;
        wave.position = new Vector3(100, 2, 0);
        WaveEnemyBuilder builder = Go<WaveEnemyBuilder>("Builder", wave);
        WaveConfig config = builder.config = ScriptableObject.CreateInstance<WaveConfig>();
        builder.enemies = new[] { 2f, 0.5f, 1f, 0f }.Select((time, i) =>
        {
            EnemyConfig marker = Go<EnemyConfig>("Enemy" + i, wave);
            marker.transform.localPosition = Vector3.right * i;
            marker.timeOut = time;
            marker.type = i + 1;
            return marker;
        }).ToArray();
        builder.SaveConfig();
        Assert.Equal(new[] { 0f, 0.5f, 1f, 2f }, config.listEnemy.Select(shooter => shooter.timeOut));
        // Sorting by time gives 0, 0.5, 1, 2, which carries the types 4, 2, 3, 1. Each marker
        // keeps its world position, so the first is at 100 + 3 = 103.
        Assert.Equal(new[] { 4, 2, 3, 1 }, config.listEnemy.Select(shooter => shooter.type));
        Assert.Equal((new Vector3(103, 2, 0), new Vector3(100, 2, 0), true), (config.listEnemy[0].position, config.localPos, config.dirty));
    }

    [Fact]
    public void HelpSignShowsOnTouchLightsWhenLandedOpensOnceThenOnTaps()
    {
        Load("Tutorials");
        HelpArea area = Off<HelpArea>("HelpArea");
        Box(area.gameObject, 1, 6).isTrigger = true;
        ObjectHelp sign = Off<ObjectHelp>("Sign");
        area.helpObj = sign.gameObject;
        sign.transform.position = new Vector3(2, 3, 0);
        Box(sign.gameObject, 1, 1);
        sign.corgiController = sign.gameObject.AddComponent<ItemCorgiController>();
        sign.text = Go("Text", sign.transform, false);
        sign.outline = sign.gameObject.AddComponent<_2dxFX_Outline>();
        sign.outline.enabled = false;
        sign.canvasHelp = Ui<Canvas>("CanvasHelp", null, false);
        PanelHelp panel = sign.canvasHelp.gameObject.AddComponent<PanelHelp>();
        panel.canvas = panel.gameObject;
        panel.animator = panel.gameObject.AddComponent<Animator>();
        InstructionArrow arrow = Off<InstructionArrow>("Arrow");
        arrow.transform.position = Vector3.up * 5;
        arrow.speed = 2;
        arrow.range = 0.5f;
        On(area).OnTriggerEnter2D(PlayerBox);
        On(arrow);
        // The player entering the area shows the sign and disables the area's own trigger box.
        Assert.True(sign.gameObject.activeSelf && !area.GetComponent<BoxCollider2D>().enabled);
        sign.OnTriggerStay2D(PlayerBox);
        // The first touch comes before the sign has been lit, so neither the panel nor the text
        // appears yet.
        Assert.False(panel.gameObject.activeSelf || sign.text.activeSelf);
        float low = 9, high = -9;
        for (int i = 0; i < 60; i++, Host.Frame())
        {
            low = Mathf.Min(low, arrow.transform.position.y - 5);
            high = Mathf.Max(high, arrow.transform.position.y - 5);
        }
        // With range 0.5 the arrow swings between 4.5 and 5.5 over 60 frames.
        Assert.Equal((-0.5f, 0.5f), ((float)Math.Round(low, 1), (float)Math.Round(high, 1)));
        Assert.True(sign.text.activeSelf && sign.outline.enabled);
        sign.OnTriggerStay2D(PlayerBox);
        Assert.True(panel.gameObject.activeSelf);
        panel.Close();
        // Close only starts the Disappear animation, and Disable is what hides the panel
        // afterwards.
        Assert.Equal("Disappear", panel.animator.playingState);
        panel.Disable();
        sign.OnTriggerStay2D(PlayerBox);
        // Touching the sign again after the panel is closed does not reopen it, but a tap on the
        // sign does.
        Assert.False(panel.gameObject.activeSelf);
        sign.OnMouseUpAsButton();
        Assert.True(panel.gameObject.activeSelf);
    }

    [Fact]
    public void DecorateBuilderSavesChildItemsAndItemsShowTheirSprite()
    {
        GameObject tree = Prefab("Tree");
        tree.AddComponent<SpriteRenderer>().sprite = Blank("tree");
        LevelDecorateBuilder builder = Go<LevelDecorateBuilder>("Decorate");
        builder.transform.position = Vector3.right * 10;
        LevelDecorateConfig config = builder.config = ScriptableObject.CreateInstance<LevelDecorateConfig>();
        DecorateItem item = Go<DecorateItem>("Tree", Go("Group", builder.transform).transform);
        item.transform.localPosition = new Vector3(1, 2, 0);
        item.itemObj = tree;
        item.gameObject.AddComponent<SpriteRenderer>();
        Go<DecorateItem>("Rock", builder.transform).itemObj = Prefab("Rock");
        item.SendMessage("OnDrawGizmos");
        // Drawing gizmos copies the prefab's sprite onto the item's own renderer.
        Assert.Same(tree.GetComponent<SpriteRenderer>().sprite, item.GetComponent<SpriteRenderer>().sprite);
        builder.SaveData();
        Assert.Equal(2, config.data.Length);
        // Both items are saved, including the one inside Group. The tree is at builder 10 plus
        // local (1, 2), which gives (11, 2, 0), the rock sits at the builder's origin, and the
        // config is marked dirty.
        Assert.Equal((tree, new Vector3(11, 2, 0), new Vector3(10, 0, 0), true), (config.data[0].item, config.data[0].pos, config.data[1].pos, config.dirty));
    }
}
