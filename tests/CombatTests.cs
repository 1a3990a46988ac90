/*
 * Drives the hero's combat with simulated button taps and frame stepping, then checks damage,
 * states and positions on the enemies placed by PlayWithEnemies. Each test calls Boot first and
 * sets a GamePrefs skill level before the stage is played. Results are read through Enemy, which
 * picks a Soldier by nearest x. Frames advances one frame at a time and calls back after each one,
 * so a test can react to what changed in that frame, such as an enemy's Hp dropping.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests : GameTest
{
    /// <summary>
    /// Returns the Soldier whose x is nearest to x, or the first one found when x is left as NaN.
    /// With enemies at 1.5 and 4, Enemy(1.5f) picks the first, since its distance is 0. With no
    /// Soldier present it throws, because both indexing and First fail on an empty array.
    /// </summary>
    private static Soldier Enemy(float x = float.NaN)
    {
        Soldier[] enemies = UnityEngine.Object.FindObjectsOfType<Soldier>();
        return float.IsNaN(x) ? enemies[0] : enemies.OrderBy(e => Mathf.Abs(e.transform.position.x - x)).First();
    }

    /// <summary>
    /// Plays the stage with one wave in its first area, holding one enemy for each x given.
    /// </summary>
    private static Player PlayWithEnemies(params float[] xs)
    {
        return StageScene.Play(areas => StageScene.AddWave(areas[0], Array.ConvertAll(xs, x => StageScene.Enemy(x).gameObject)));
    }

    /// <summary>
    /// Steps the engine before each callback, so callback i sees the state after frame i + 1, with
    /// i counting from 0.
    /// </summary>
    private static void Frames(int count, Action<int> each)
    {
        for (int i = 0; i < count; i++)
        {
            EngineLoop.Frame();
            each(i);
        }
    }

    [Fact]
    public void AttackHitsAnEnemyInReachForTheFirstHitsDamageAndMissesOneFurther()
    {
        Boot();
        GamePrefs.GroundAttackLevel = 1;
        Player player = PlayWithEnemies(1.5f, 4);

        StageScene.Tap(ControlButtonType.Attack);
        EngineLoop.Run(0.5f);

        // Only the enemy at 1.5 is in reach and takes the first hit's damage. The one at 4 stays
        // untouched, and half a second later the hero is standing again.
        Assert.Equal(player.GetGroundAttackDamage(1), Enemy(1.5f).LostHp);
        Assert.Equal(0, Enemy(4).LostHp);
        Assert.Equal("PlayerStand", StageScene.State(player));
    }

    [Theory]
    [InlineData(1, 3)]
    [InlineData(2, 4)]
    [InlineData(5, 5)]
    public void AttacksPressedDuringEachHitChainTheLevelsComboThenItStartsOver(int level, int totalHit)
    {
        Boot();
        GamePrefs.GroundAttackLevel = level;
        Player player = PlayWithEnemies(1.5f);
        // Hit 1 is counted twice: once for the chain that starts over and once in the loop. For
        // level 1 with totalHit 3, four taps give hits 1, 2, 3 and then 1 again.
        int expected = player.GetGroundAttackDamage(1);
        for (int hit = 1; hit <= totalHit; hit++)
            expected += player.GetGroundAttackDamage(hit);

        // presses counts the taps made. The callback taps again on each frame where Hp fell, while
        // presses is at most totalHit, which makes totalHit + 1 taps in all.
        int presses = 1;
        int hp = Enemy().TotalHp;
        StageScene.Tap(ControlButtonType.Attack);
        Frames(180, i =>
        {
            // Comparing with the previous frame's Hp finds the frame a hit lands, so the next tap
            // comes during that hit. hp starts at TotalHp, so the first hit is seen too.
            if (Enemy().Hp < hp && presses <= totalHit)
            {
                StageScene.Tap(ControlButtonType.Attack);
                presses++;
            }
            hp = Enemy().Hp;
        });

        Assert.Equal(expected, Enemy().LostHp);
    }

    [Theory]
    [InlineData(0.2f, 2)]
    [InlineData(1f, 1)]
    public void ASecondAttackChainsTheNextHitOnlyWhilePressedBeforeTheHeroStands(float gap, int secondHit)
    {
        Boot();
        GamePrefs.GroundAttackLevel = 1;
        Player player = PlayWithEnemies(1.5f);

        StageScene.Tap(ControlButtonType.Attack);
        // A 0.2 s gap taps while the first hit is still playing and chains hit 2. A 1 s gap waits
        // until the hero stands, so the second tap starts over at hit 1.
        EngineLoop.Run(gap);
        StageScene.Tap(ControlButtonType.Attack);
        EngineLoop.Run(1);

        Assert.Equal(player.GetGroundAttackDamage(1) + player.GetGroundAttackDamage(secondHit), Enemy().LostHp);
    }

    [Fact]
    public void AirAttackDivesOntoAnEnemyHitsItAndRecoilsBackBeforeLanding()
    {
        Boot();
        GamePrefs.AirAttackLevel = 2;
        Player player = PlayWithEnemies(3);
        string states = "";
        // The x where the recoil begins, taken on the first frame of PlayerAirBackward.
        float hitX = 0;

        StageScene.Tap(ControlButtonType.Jump);
        EngineLoop.Run(0.4f);
        StageScene.Tap(ControlButtonType.Attack);
        Frames(90, i =>
        {
            string state = StageScene.State(player);
            // EndsWith skips repeats of the current state over consecutive frames, so states lists
            // each change once, in order, each entry preceded by a space.
            if (!states.EndsWith(state))
            {
                states += " " + state;
                if (state == "PlayerAirBackward")
                    hitX = player.transform.position.x;
            }
        });

        Assert.Equal(player.GetAirAttackDamage(1), Enemy().LostHp);
        Assert.Equal(" PlayerAirAttack PlayerAirBackward PlayerJumpDown PlayerStand", states);
        // The recoil carries the hero back to a lower x than where it began, away from the enemy
        // at 3.
        Assert.True(player.transform.position.x < hitX);
        Assert.True(player.IsGround);
    }

    [Fact]
    public void PickedUpAmmoLetsAttackShootOneAmmoPerShotThenAttackIsMeleeAgain()
    {
        Boot();
        GamePrefs.ShootingAttackLevel = 1;
        Player player = StageScene.Play(areas =>
        {
            StageScene.AddWave(areas[0], StageScene.Enemy(6).gameObject);
            // Places an ammo spawner at x 1, ahead of the hero. Its _itemType is set before
            // SetActive(true).
            GameObject spawner = StageScene.Body("AmmoSpawner", "Default", Vector2.one, new Vector3(1, 0.3f, 0), typeof(SpriteRenderer), typeof(ItemSpawner));
            SetField(spawner.GetComponent<ItemSpawner>(), "_itemType", ItemType.Ammo);
            spawner.SetActive(true);
        });
        // Walking right for 0.4 s takes the hero over the pickup, after which Ammo equals
        // TotalAmmo.
        StageScene.Press(ControlButtonType.Right);
        EngineLoop.Run(0.4f);
        StageScene.Release(ControlButtonType.Right);
        int max = player.TotalAmmo;

        Assert.Equal(max, player.Ammo);

        StageScene.Tap(ControlButtonType.Attack);
        // The shooting state is in place as soon as the tap is made, before any frame runs.
        Assert.Equal("PlayerGroundShooting", StageScene.State(player));
        EngineLoop.Run(0.6f);
        StageScene.Tap(ControlButtonType.Attack);
        EngineLoop.Run(0.6f);

        // The two shots cost one ammo each, and each hit the enemy at 6 for NormalGunDamage.
        Assert.Equal(max - 2, player.Ammo);
        Assert.Equal(2 * player.NormalGunDamage, Enemy().LostHp);

        // Shots 3 to max use up the remaining ammo. The next tap, with none left, starts the melee
        // attack instead.
        for (int shot = 3; shot <= max; shot++)
        {
            StageScene.Tap(ControlButtonType.Attack);
            EngineLoop.Run(0.4f);
        }
        Assert.Equal(0, player.Ammo);
        StageScene.Tap(ControlButtonType.Attack);

        Assert.Equal("PlayerGroundAttack", StageScene.State(player));
    }

    [Fact]
    public void TheSkillSpendsItsManaSlowsTheGameHitsAndSetsOnFireEnemiesOnBothSidesAndIsRefusedWhenManaIsShort()
    {
        Boot();
        GamePrefs.SpecialSkillLevel = 1;
        Player player = PlayWithEnemies(-3, 3);
        int cost = player.Config.SkillMana;
        int mana = player.Mana;

        StageScene.Tap(ControlButtonType.Skill);

        Assert.Equal("PlayerSkill", StageScene.State(player));
        // Tapping Skill takes SkillMana at once and sets Time.timeScale to SkillGameSpeed.
        Assert.Equal(mana - cost, player.Mana);
        Assert.Equal(player.Config.SkillGameSpeed, Time.timeScale);

        EngineLoop.Run(1.5f);
        // Each FireBullet keeps its burning target in _target. Both enemies, at -3 and 3, must be
        // among those targets, which shows the skill reaches both sides.
        Enemy[] burning = UnityEngine.Object.FindObjectsOfType<FireBullet>().Select(f => Get<Enemy>(f, "_target")).ToArray();
        Assert.Contains(Enemy(-3), burning);
        Assert.Contains(Enemy(3), burning);
        EngineLoop.Run(1.5f);

        Assert.Equal(1, Time.timeScale);
        Assert.Equal("PlayerStand", StageScene.State(player));
        Assert.True(Enemy(-3).LostHp > 0 && Enemy(3).LostHp > 0);

        // With mana one short of the cost, the tap is refused: the state and the mana stay
        // unchanged.
        player.Mana = cost - 1;
        StageScene.Tap(ControlButtonType.Skill);

        Assert.Equal("PlayerStand", StageScene.State(player));
        Assert.Equal(cost - 1, player.Mana);
    }

    [Theory]
    [InlineData(0, false)]
    [InlineData(1, true)]
    public void WalkingIntoAnEnemyGrabsItWithHoldThrowAndAPressThrowsItOverToLandHurt(int holdThrowLevel, bool grabs)
    {
        Boot();
        GamePrefs.HoldThrowLevel = holdThrowLevel;
        Player player = PlayWithEnemies(2.5f);
        Soldier enemy = Enemy();

        // Walking right for 1.5 s brings the hero into the enemy at 2.5. Only HoldThrowLevel 1
        // turns that contact into a grab.
        StageScene.Press(ControlButtonType.Right);
        EngineLoop.Run(1.5f);
        StageScene.Release(ControlButtonType.Right);

        Assert.Equal(grabs, player.GrabbedEnemy == enemy);
        if (!grabs)
            return;
        Assert.Equal("PlayerGrab", StageScene.State(player));

        // Left, away from the grabbed enemy, throws it over the hero, so it lands at a lower x
        // than his.
        StageScene.Tap(ControlButtonType.Left);
        Assert.Equal("PlayerThrow", StageScene.State(player));
        EngineLoop.Run(1.5f);

        int damage, force, bulletDamage, bulletForce;
        // The config yields four values; only damage, which the thrown enemy takes, is checked
        // here.
        SingletonScriptableObject<PlayerBulletConfig>.Instance.GetHoldThrowDamage(out damage, out force, out bulletDamage, out bulletForce);
        Assert.Equal(damage, enemy.LostHp);
        Assert.True(enemy.transform.position.x < player.transform.position.x);
        Assert.True(enemy.IsGround);
        Assert.Equal("PlayerStand", StageScene.State(player));
    }

    [Fact]
    public void AnEnemyThatLeavesTheGrabZoneBeforeTheGrabDelayEndsIsNotGrabbed()
    {
        Boot();
        GamePrefs.HoldThrowLevel = 1;
        Player player = PlayWithEnemies(2.5f);
        Soldier enemy = Enemy();

        StageScene.Press(ControlButtonType.Right);
        // Runs frames, at most 90, until the grabber first registers the enemy. The enemy is then
        // moved 4 units right, out of the grab zone, and no grab follows.
        for (int i = 0; i < 90 && player.Grabber.Enemy != enemy; i++)
            EngineLoop.Frame();
        Assert.Equal(enemy, player.Grabber.Enemy);
        enemy.transform.SetPositionX(enemy.transform.position.x + 4);
        EngineLoop.Run(0.6f);
        StageScene.Release(ControlButtonType.Right);

        Assert.True(player.GrabbedEnemy == null);
    }
}
