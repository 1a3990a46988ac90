/*
 * Checks enemy and hero bullets in a stage built by Play, with worms from AddWorm as targets and
 * throwers. Bullet<T> builds each kind as a trigger-box prefab on a chosen layer; BulletManager,
 * direct construction or a static helper fires it, and the test steps frames and reads HP, facing
 * and which bullets remain.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BulletTests : FieldScene
{
    /// <summary>
    /// The layer sets the side the bullet belongs to, and the box, by size and offset, is the area
    /// it hits.
    /// </summary>
    private static T Bullet<T>(string layer, Vector2 size, Vector2 offset) where T : Component
    {
        GameObject prefab = EngineLoop.CreatePrefab(typeof(T).Name);
        prefab.layer = LayerMask.NameToLayer(layer);
        BoxCollider2D box = prefab.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = size;
        box.offset = offset;
        return prefab.AddComponent<T>();
    }

    [Theory]
    [InlineData(HDirection.Left, 7)]
    [InlineData(HDirection.Right, 0)]
    public void EnemyStaticBulletHurtsTheHeroWhenItsBoxMirroredToItsDirectionCoversHim(HDirection direction, int hurt)
    {
        Worm worm = null;
        Player hero = Play(areas => worm = AddWorm(areas[0], 3f, 1.2f, 0.1f, 20));
        // The offset (1, 0.5) mirrors with the direction: fired at x=1, the box is centred on x=0
        // facing left and on x=2 facing right, and only the first is expected to reach the hero.
        var slash = Bullet<EnemyStaticBullet>("EnemyBullet", new Vector2(1, 1), new Vector2(1, 0.5f));
        Set(slash, "_damage", 7, "_collisionEffect", Effect());

        BulletManager.CreateEnemyBullet(slash.gameObject, new Vector3(1, 0), worm, direction);

        Assert.Equal(hero.TotalHp - hurt, hero.Hp);
    }

    [Fact]
    public void EnemyDynamicBulletFliesStraightAtItsSpeedIntoTheHeroAndIsGone()
    {
        Worm worm = null;
        Player hero = Play(areas => worm = AddWorm(areas[0], 5f, 1.2f, 0.1f, 20));
        var shot = Bullet<EnemyDynamicBullet>("EnemyBullet", new Vector2(0.3f, 0.3f), Vector2.zero);
        Set(shot, "_damage", 5, "_collisionEffect", Effect());

        BulletManager.CreateEnemyBullet(shot.gameObject, new Vector3(3, 0.8f), worm, HDirection.Left);
        // From x=3 heading left, the bullet is near x=2 after 0.2 s, about 5 units a second; by
        // 0.6 s it has hit the hero for 5 and is gone.
        EngineLoop.Run(0.2f);
        float x = Object.FindObjectOfType<EnemyDynamicBullet>().transform.position.x;
        EngineLoop.Run(0.4f);

        Assert.Equal(2f, x, 1);
        Assert.Equal(hero.TotalHp - 5, hero.Hp);
        Assert.Null(Object.FindObjectOfType<EnemyDynamicBullet>());
    }

    [Fact]
    public void EnemyDynamicBulletStopsAtAWallAndOtherwiseIsGoneAfterItsLifeTime()
    {
        Worm worm = null;
        Player hero = Play(areas =>
        {
            worm = AddWorm(areas[0], 5f, 1.2f, 0.1f, 20);
            StageScene.Body("Wall", "Ignore Raycast", new Vector2(0.2f, 3), new Vector3(1.5f, 0), typeof(SpriteRenderer)).SetActive(true);
        });
        var shot = Bullet<EnemyDynamicBullet>("EnemyBullet", new Vector2(0.3f, 0.3f), Vector2.zero);
        Set(shot, "_damage", 5, "_collisionEffect", Effect());

        BulletManager.CreateEnemyBullet(shot.gameObject, new Vector3(3, 0.8f), worm, HDirection.Left);
        BulletManager.CreateEnemyBullet(shot.gameObject, new Vector3(3, 0.8f), worm, HDirection.Right);
        EngineLoop.Run(1f);

        // The left shot ends at the wall at x=1.5, so only the right one still flies, told by its
        // positive x scale; 2.1 s more outlast its lifetime.
        EnemyDynamicBullet[] flying = Object.FindObjectsOfType<EnemyDynamicBullet>();
        Assert.Single(flying);
        Assert.True(flying[0].transform.localScale.x > 0);
        Assert.Equal(hero.TotalHp, hero.Hp);
        EngineLoop.Run(2.1f);
        Assert.Empty(Object.FindObjectsOfType<EnemyDynamicBullet>());
    }

    [Theory]
    [InlineData(HDirection.Left, 4)]
    [InlineData(HDirection.Right, 0)]
    public void EnemyAirBulletAtTheOwnersFacingHitsTheHeroOnceCallsBackAndIsGone(HDirection facing, int hurt)
    {
        Worm worm = null;
        Player hero = Play(areas => worm = AddWorm(areas[0], 1.5f, 1f, 0.1f, 20));
        var swoop = Bullet<EnemyAirBullet>("EnemyBullet", new Vector2(2, 1.5f), new Vector2(0, 0.75f));
        swoop.transform.position = new Vector3(0.5f, 0);
        Set(swoop, "_damage", 4, "_force", 1);
        worm.Direction = facing;
        int calls = 0;

        // Facing left, the swoop hurts the hero once, calls back once and is destroyed; facing
        // right it does none of these and stays.
        GameObject bullet = BulletManager.CreateEnemyAirBullet(swoop.gameObject, worm, () => calls++);
        EngineLoop.Run(0.2f);

        Assert.Equal(hero.TotalHp - hurt, hero.Hp);
        Assert.Equal(hurt > 0 ? 1 : 0, calls);
        Assert.Equal(hurt > 0, bullet == null);
    }

    [Theory]
    [InlineData(3f, 6)]
    [InlineData(0.5f, 0)]
    public void ThrownBombLandsRollsThenExplodesAfterItsFuseHurtingTheHeroInItsRadiusButNotItsThrower(float radius, int hurt)
    {
        Worm worm = null;
        Player hero = Play(areas => worm = AddWorm(areas[0], 4f, 1.2f, 0.1f, 20));
        // A second collider of the hero's in the blast does not hurt him again.
        var hurtBox = new GameObject("HurtBox");
        hurtBox.layer = hero.gameObject.layer;
        hurtBox.transform.SetParent(hero.transform, false);
        hurtBox.AddComponent<BoxCollider2D>().isTrigger = true;
        GameObject prefab = EngineLoop.CreatePrefab("Bomb");
        new GameObject("Sprite").transform.SetParent(prefab.transform, false);
        CircleCollider2D body = prefab.AddComponent<CircleCollider2D>();
        body.radius = 0.2f;
        body.isTrigger = true;
        Set(prefab.AddComponent<BombBullet>(), "_collideFX", Effect(), "_explosionFX", Effect(), "_throwConstantForce", new Vector3(2, 4),
            "_damage", 6, "_force", 1, "_radius", radius, "_denoteTime", 0.5f);

        // The bomb is thrown left from the worm at x=4 with force (2, 4), and its position is
        // recorded each frame until the blast.
        BulletManager.CreateThrowBombBullet(prefab, worm.transform.position, worm, HDirection.Left, Vector3.zero);
        BombBullet bomb = Object.FindObjectOfType<BombBullet>();
        var path = new List<Vector3>();
        for (int i = 0; i < 150 && bomb != null; i++)
        {
            EngineLoop.Frame();
            if (bomb != null)
                path.Add(bomb.transform.position);
        }

        Assert.True(bomb == null);
        // It explodes after 80 to 100 frames; around frame 30 it is high in its arc, and it ends
        // rolled to x 0.8–1.9 just above the ground.
        Assert.InRange(path.Count, 80, 100);
        Assert.InRange(path[30].y, 1.8f, 2.1f);
        Assert.InRange(path[path.Count - 1].y, 0.05f, 0.25f);
        Assert.InRange(path[path.Count - 1].x, 0.8f, 1.9f);
        Assert.Equal(hero.TotalHp - hurt, hero.Hp);
        // Radius 3 reaches the hero for a single 6, radius 0.5 misses him, and the thrower keeps
        // all 20 HP either way.
        Assert.Equal(20, worm.Hp);
    }

    [Fact]
    public void HerosMeleeBoxHitsOnlyTheEnemyOnTheSideHeFaces()
    {
        Worm right = null, left = null;
        Player hero = Play(areas =>
        {
            right = AddWorm(areas[0], 1f, 1f, 0.1f, 100);
            left = AddWorm(areas[0], -1f, 1f, 0.1f, 100);
        });

        StageScene.Tap(ControlButtonType.Attack);
        EngineLoop.Run(0.3f);

        // Only the worm at x=1, on his facing side, takes the first ground hit.
        Assert.Equal(100 - hero.GetGroundAttackDamage(1), right.Hp);
        Assert.Equal(100, left.Hp);
    }

    [Fact]
    public void AreaDamageHitsEveryEnemyInItsBoxPushingEachAwayFromTheHeroAndCountsKills()
    {
        Worm left = null, right = null, weak = null, far = null;
        Player hero = Play(areas =>
        {
            left = AddWorm(areas[0], -2f, 1f, 0.1f, 100);
            right = AddWorm(areas[0], 2f, 1f, 0.1f, 100);
            weak = AddWorm(areas[0], 3f, 1f, 0.1f, 5);
            far = AddWorm(areas[0], 6f, 1f, 0.1f, 100);
        });
        var blast = Bullet<PlayerStaticBullet>("PlayerBullet", new Vector2(8, 3), new Vector2(0, 1.5f));

        // The 8×3 box spans x -4 to 4, covering the worms at -2, 2 and 3 but not the one at 6; the
        // 5-HP worm dies and is the one kill.
        int kills = PlayerStaticBullet.AreaDamage(hero, blast.gameObject, 10, 20, Effect(), false);

        Assert.Equal(1, kills);
        // Losses of 10 to 20 fit the two amounts passed; each struck worm turns to face the hero,
        // and his own blast leaves him unhurt.
        Assert.InRange(left.Hp, 80, 90);
        Assert.InRange(right.Hp, 80, 90);
        Assert.Equal(HDirection.Right, left.Direction);
        Assert.Equal(HDirection.Left, right.Direction);
        Assert.True(weak.Died);
        Assert.Equal(100, far.Hp);
        Assert.Equal(hero.TotalHp, hero.Hp);
    }

    [Theory]
    [InlineData(false, 91, 100)]
    [InlineData(true, 91, 91)]
    public void GunBulletHitsTheFirstEnemyOnItsWayOrEveryOneWhenItPassesThrough(bool passThrough, int first, int second)
    {
        Worm near = null, next = null;
        Play(areas =>
        {
            near = AddWorm(areas[0], 2f, 1f, 0.1f, 100);
            next = AddWorm(areas[0], 3.5f, 1f, 0.1f, 100);
        });
        var prefab = Bullet<LinearGunBullet>("PlayerBullet", new Vector2(0.3f, 0.2f), Vector2.zero);

        // Fired right from x=0.5 for 9, the bullet without pass-through stops in the worm at 2 and
        // spares the one at 3.5; with pass-through it hits both and is gone by 0.7 s.
        var bullet = prefab.gameObject.Create(null, new Vector3(0.5f, 1.2f)).GetComponent<LinearGunBullet>();
        bullet.Construct(HDirection.Right, 9, passThrough, Effect());
        EngineLoop.Run(0.3f);

        Assert.Equal(first, near.Hp);
        Assert.Equal(second, next.Hp);
        Assert.Equal(passThrough, bullet != null);
        EngineLoop.Run(0.4f);
        Assert.True(bullet == null);
    }

    [Theory]
    [InlineData(100, 94, false)]
    [InlineData(2, 0, true)]
    public void FireOnAnEnemyBurnsItEachIntervalForItsBurnTimeOrUntilItDies(int hp, int left, bool died)
    {
        Worm worm = null;
        Play(areas => worm = AddWorm(areas[0], 2f, 1f, 0.1f, hp));

        BulletManager.CreateFireBullet(worm, worm.transform.position);
        EngineLoop.Run(1.1f);
        bool burningAfterTwoTicks = Object.FindObjectOfType<FireBullet>() != null;
        // At 100 HP the fire still burns at 1.1 s and has taken 6 by 3.1 s; at 2 HP the worm dies
        // first and the fire is already gone.
        EngineLoop.Run(2f);

        Assert.Equal(!died, burningAfterTwoTicks);
        Assert.Equal(left, worm.Hp);
        Assert.Equal(died, worm.Died);
        Assert.Null(Object.FindObjectOfType<FireBullet>());
    }

    [Theory]
    [InlineData(1, true)]
    [InlineData(0, false)]
    public void HitTakesItsDamageTurnsTheEnemyToFaceItAndStunsOnlyWithForce(int force, bool stunned)
    {
        Worm worm = null;
        Player hero = Play(areas => worm = AddWorm(areas[0], 2f, 1f, 0.1f, 100));
        worm.Direction = HDirection.Right;

        // A hit moving right turns the worm to face left, toward its source, and flips its x
        // scale; with force 0 it deals the 12 but no stun.
        DamageData hit = DamageData.Create(hero, 12, force, HDirection.Right);
        Assert.True(worm.OnDamaged(hit));

        Assert.Equal(88, worm.Hp);
        Assert.Equal(HDirection.Left, worm.Direction);
        Assert.True(worm.transform.localScale.x < 0);
        Assert.Equal(stunned, worm.Stunning);
    }
}
