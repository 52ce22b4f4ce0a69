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

public class BossTests : GameTest
{
    public BossTests() => Load("Contra_Map1");

    static CharacterBehavior Player => LevelScene.Current.Player;
    static Collider2D PlayerBox => Player.GetComponent<Collider2D>();
    static void Hit(BaseMonster monster, int damage) => ((CanTakeDamage)monster).TakeDamage(damage, Player.gameObject);
    static GameObject[] Live(string name) => Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.name == name).ToArray();

    static void Near(Vector3 expected, Vector3 actual, float distance = 0.01f) =>
        Assert.True(Vector3.Distance(expected, actual) < distance, expected + " vs " + actual);

    static void RunUntil(Func<bool> done, float seconds = 20f)
    {
        for (float passed = 0; !done(); passed += 1f / 60f)
        {
            Assert.True(passed < seconds, "timed out");
            Host.Frame();
        }
    }

    static GameObject At(string name, Transform parent, float x, float y, bool active = true)
    {
        GameObject go = Go(name, parent, active);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static WallGunController WallGun()
    {
        GameObject bullet = Prefab("GunBullet");
        Box(bullet, 0.4f, 0.2f);
        bullet.AddComponent<BulletBehavior>().speedDefault = 5f;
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
        return wall;
    }

    [Fact]
    public void WallGunFiresAfterItsCooldownAimsAtThePlayerAndDiesUntilEnabledAgain()
    {
        WallGunController wall = WallGun();
        Animator animator = wall.GetComponent<Animator>();
        Host.Frame();
        Assert.Contains(animator.playingState, new[] { "WallGun", "WallGunCircle" });
        wall.Fire();
        BulletBehavior shot = Object.FindObjectsOfType<BulletBehavior>().Single();
        Assert.True(shot.canFly);
        Near((Vector2)wall.bulletSpawm.position, (Vector2)shot.transform.position);
        Assert.Equal("gunFire", SoundManager.Instance.lastSound.name);
        wall.Fire2();
        Assert.Equal(new[] { 45, 135, 225, 315 },
            Object.FindObjectsOfType<BulletBehavior>().Where(b => b != shot).Select(b => Mathf.RoundToInt(b.transform.eulerAngles.z)).OrderBy(a => a));

        animator.Rebind();
        Host.Run(0.9f);
        Assert.Null(animator.playingState);
        Host.Run(0.2f);
        Assert.NotNull(animator.playingState);
        Vector3 toPlayer = Player.transform.position - wall.gun.position;
        Assert.Equal(0f, Mathf.DeltaAngle(wall.gun.localEulerAngles.z, Mathf.Atan2(toPlayer.y, toPlayer.x) * Mathf.Rad2Deg + 180), 2);

        wall.Fire();
        wall.transform.position = new Vector3(30, 2, 0);
        animator.Rebind();
        Host.Run(1.5f);
        Assert.Null(animator.playingState);

        Hit(wall, wall.health);
        Assert.False(wall.gun.gameObject.activeSelf);
        Assert.False(wall.GetComponent<Collider2D>().enabled);
        Assert.False(wall.GetComponent<GiveDamageToPlayer>().enabled);
        wall.gameObject.SetActive(false);
        wall.gameObject.SetActive(true);
        Assert.Equal(wall.health, wall.CurrentHealth);
        Assert.True(wall.gun.gameObject.activeSelf && wall.GetComponent<Collider2D>().enabled && wall.GetComponent<GiveDamageToPlayer>().enabled);
        Assert.Empty(Host.errors);
    }

    static WallBoss Boss(float x)
    {
        GameObject acid = Prefab("Acid");
        Box(acid, 0.3f, 0.3f);
        AxitBullet axit = acid.AddComponent<AxitBullet>();
        axit._spriteRenderer = Go("Sprite", acid.transform);
        axit.DestroyedEffect = Go("Splash", acid.transform, false);
        axit.poolName = "Axit";
        axit.LifeTime = 0.3f;
        axit.TargetLayer = LayerMask.GetMask("Player");
        WallBoss boss = null;
        Host.Build(() =>
        {
            SpawnPool pool = Go<SpawnPool>("PoolAxit");
            pool.poolName = "Axit";
            boss = At("WallBoss", null, x, 0).AddComponent<WallBoss>();
            Transform t = boss.transform;
            GameObject target = Go("Target", t);
            target.AddComponent<SpriteRenderer>();
            GameObject weak = Go("Weak", target.transform);
            weak.AddComponent<_2dxFX_GrayScale>();
            GameObject gun1 = At("Gun1", t, -1, 2), gun2 = At("Gun2", t, -1, -0.5f);
            boss.Set("gun1", gun1).Set("gun1ShootPosition", At("Muzzle1", gun1.transform, -0.5f, 0)).Set("gun1ShootEffect", Go("Flash1", gun1.transform, false))
                .Set("gun2", gun2).Set("gun2ShootPosition", At("Muzzle2", gun2.transform, -0.5f, 0)).Set("gun2ShootEffect", Go("Flash2", gun2.transform, false))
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
    public void WallBossAimsAndShootsAcidFlashesWhenHitAndBreaksOnDeath()
    {
        WallBoss boss = Boss(8);
        Transform gun1 = ((GameObject)boss.Get("gun1")).transform, muzzle = ((GameObject)boss.Get("gun1ShootPosition")).transform;
        Vector3 from = muzzle.position;
        Host.Run(2.75f);
        fts.solve_ballistic_arc_lateral(from, 7f, Player.transform.position, Vector3.zero, 2f, out Vector3 velocity, out float _, out Vector3 _);
        Assert.Null(Acid);
        RunUntil(() => Acid != null);
        Near(new Vector3(from.x, from.y, -4), Acid.transform.position);
        Assert.Equal(0f, Mathf.DeltaAngle(gun1.eulerAngles.z, Vector3.Angle(velocity.normalized, Vector3.up) - 90f), 2);
        Assert.True(((GameObject)boss.Get("gun1ShootEffect")).activeSelf);
        Host.Run(1.6f);
        Assert.Equal(-7f, Mathf.DeltaAngle(0, gun1.eulerAngles.z), 2);
        Assert.False(((GameObject)boss.Get("gun1ShootEffect")).activeSelf);

        SpriteRenderer sprite = boss.GetComponentInChildren<SpriteRenderer>();
        Hit(boss, 1);
        Host.Run(0.4f);
        Assert.NotEqual(Color.white, sprite.color);
        Hit(boss, 1);
        Host.Run(0.4f);
        Assert.Equal(Color.white, sprite.color);

        Hit(boss, boss.CurrentHealth);
        Assert.True(Live("Broken")[0].activeSelf);
        Assert.False(((BoxCollider2D)boss.Get("colliderWall")).enabled);
        Assert.False(sprite.gameObject.activeSelf);
        Assert.Empty(Live("Sniper"));
        Near(boss.transform.position, Live("WallBlast(Clone)").Single().transform.position);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void WallBossAttacksThenIsWeakForItsCooldownThenAttacksAgainAndRespawnsItsSniper()
    {
        WallBoss boss = Boss(30);
        BoxCollider2D weak = (BoxCollider2D)boss.Get("weakTarget");
        GameObject warning = (GameObject)boss.Get("particleWarning");
        Host.Frame();
        Live("Sniper").Single().SetActive(false);
        Host.Run(2.75f);
        Assert.Equal(1, boss.shootCount);
        Assert.True(!weak.enabled && weak.GetComponent<_2dxFX_GrayScale>().enabled && !warning.activeSelf);
        Host.Run(2.75f);
        Assert.Equal(WallBoss.BossState.Weak, boss.bossState);
        Assert.True(weak.enabled && !weak.GetComponent<_2dxFX_GrayScale>().enabled && warning.activeSelf);
        Near(((Transform)boss.Get("spawnSnipperPosition")).position, Live("Sniper").Single().transform.position);
        Host.Run(3f);
        Assert.Equal(WallBoss.BossState.Attack, boss.bossState);
        Assert.Equal((5, 10f), (boss.shootCount, boss.CooldownWeak));
        Assert.True(!weak.enabled && weak.GetComponent<_2dxFX_GrayScale>().enabled && !warning.activeSelf);
        Assert.Null(Acid);
    }

    [Fact]
    public void AcidShotsFollowTheBallisticArcThroughTheirPeakOntoThePlayerAndDespawnWhenTheyMiss()
    {
        WallBoss boss = Boss(8);
        RunUntil(() => Acid != null);
        AxitBullet acid = Acid;
        float startY = acid.transform.position.y, peak = startY;
        RunUntil(() =>
        {
            peak = Mathf.Max(peak, acid.transform.position.y);
            Assert.Equal(-4f, acid.transform.position.z);
            return acid.DestroyedEffect.activeSelf;
        });
        Assert.Equal(startY + boss.arcPeak, peak, 0.1f);
        Assert.True(Vector2.Distance(acid.transform.position, Player.transform.position) < 1.2f);
        Host.Run(0.6f);
        Assert.False(acid.gameObject.activeSelf);

        RunUntil(() => acid.gameObject.activeSelf);
        Assert.Equal(-3f, acid.transform.position.z);
        Player.transform.position = new Vector3(-12, 0, 0);
        RunUntil(() => acid.transform.position.y < -5f || !acid.gameObject.activeSelf);
        Host.Run(0.1f);
        Assert.False(acid.gameObject.activeSelf);
        Assert.False(acid.DestroyedEffect.activeSelf);
        Assert.Empty(Host.errors);
    }
}
