/*
 * Plays the stage with one kind of enemy at a time (bomb worm, monkey, wolf, bird and gorilla) and
 * checks how each moves, attacks, is grabbed, dies and is counted. RunUntil steps frames until its
 * condition holds or time runs out, so a test asserts on its result instead of waiting a fixed
 * time. Config reads a kind's level-1 SoldierConfig, which one test edits through SetField.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyKindTests : FieldScene
{
    /// <summary>
    /// Runs at most seconds * 60 frames. done is checked before each frame and once more at the
    /// end, so a condition that already holds runs no frames. For 2 s this allows up to 120 frames.
    /// </summary>
    private static bool RunUntil(System.Func<bool> done, float seconds)
    {
        for (int i = 0; i < seconds * 60 && !done(); i++)
            EngineLoop.Frame();
        return done();
    }

    private static SoldierConfig Config(EnemyType kind)
    {
        return SingletonScriptableObject<ConfigFactory>.Instance.GetSoldierConfig(kind, 1);
    }

    [Fact]
    public void AWaveHoldingABombWormEndsOnceTheWormHasExploded()
    {
        Area area = null;
        GameObject blast = StageScene.Prefab("Blast", typeof(EnemyBombBullet));
        // area is captured inside the furnish callback so its IsFinished can be read later.
        Play(areas => AddWorm(area = areas[0], 1.2f, 1.2f, 0.3f, 3, WormTypes.Bomb, blast));

        StageScene.Press(ControlButtonType.Right);

        // Walking right sets off the bomb worm at 1.2. The area must finish within 2 s, and
        // MainGame's _targetEnemies must be empty.
        Assert.True(RunUntil(() => area.IsFinished, 2));
        Assert.Empty(Get<List<Enemy>>(MainGame.Instance, "_targetEnemies"));
    }

    [Fact]
    public void AMonkeyFacingTheHeroWalksToHimAndHitsHimInRangeOnceItsAttackDelayHasPassed()
    {
        Soldier monkey = null;
        Player hero = Play(areas => StageScene.AddWave(areas[0], (monkey = StageScene.Enemy(4, EnemyType.Monkey, true)).gameObject));

        Assert.True(RunUntil(() => hero.Hp < hero.TotalHp, 5));

        // The monkey's hit takes 10 Hp and stuns the hero, and the monkey stands between x 1.7 and
        // 1.95 when it strikes.
        Assert.Equal(hero.TotalHp - 10, hero.Hp);
        Assert.Equal("PlayerStun", StageScene.State(hero));
        Assert.InRange(monkey.transform.position.x, 1.7f, 1.95f);
    }

    [Theory]
    [InlineData(EnemyAttackType.Normal, false, false)]
    [InlineData(EnemyAttackType.Prepare, true, false)]
    [InlineData(EnemyAttackType.Walk, false, true)]
    [InlineData(EnemyAttackType.Roll, false, true)]
    public void ASoldierStrikesAfterTheWindUpOfAPrepareAttackAndBacksAwayFromAWalkOrRollAttack(EnemyAttackType type, bool windUp, bool backsAway)
    {
        Soldier wolf = null;
        Player hero = Play(areas => StageScene.AddWave(areas[0], (wolf = StageScene.Enemy(1.5f, EnemyType.Wolf, true)).gameObject));
        SoldierConfig config = Config(EnemyType.Wolf);
        // _attackType is changed on the config to select the case under test.
        SetField(config, "_attackType", type);
        float start = Time.time;
        float farthest = 0;

        RunUntil(() => hero.Hp < hero.TotalHp, 5);
        float hitTime = Time.time - start;
        float hitX = wolf.transform.position.x;
        // farthest starts at 0 and only grows, so the condition never holds while x is
        // non-negative, and the wolf's largest x is tracked for the full 1.2 s.
        RunUntil(() => (farthest = Mathf.Max(farthest, wolf.transform.position.x)) < 0, 1.2f);

        // Once PrepareTime is taken off for a Prepare attack, the hit time must lie within 0.3 s
        // below AttackDelay. For example, AttackDelay 1 and PrepareTime 0.5 accept a hit between
        // 1.2 and 1.5 s.
        Assert.InRange(hitTime - (windUp ? config.PrepareTime : 0), config.AttackDelay - 0.3f, config.AttackDelay);
        // Walk and Roll attacks back the wolf away by RetreatDistance, compared to one decimal
        // place; the other types leave it where it was.
        Assert.Equal(backsAway ? config.RetreatDistance : 0, farthest - hitX, 1);
    }

    [Fact]
    public void AWolfStunnedByTheHerosHitIsGrabbedAtOnceAndThrownIntoAnotherWolf()
    {
        Boot();
        GamePrefs.HoldThrowLevel = 1;
        Soldier wolf = null, other = null;
        Player hero = StageScene.Play(areas => StageScene.AddWave(areas[0], (wolf = StageScene.Enemy(1.5f)).gameObject, (other = StageScene.Enemy(4)).gameObject));

        StageScene.Tap(ControlButtonType.Attack);
        EngineLoop.Run(0.3f);
        Assert.True(wolf.Stunning);

        StageScene.Press(ControlButtonType.Right);
        // Walking into the stunned wolf grabs it within 0.2 s.
        Assert.True(RunUntil(() => hero.GrabbedEnemy == wolf, 0.2f));
        StageScene.Release(ControlButtonType.Right);
        // Tapping Right throws the wolf toward the other at 4. The other takes bulletDamage, and
        // the thrown wolf takes damage on top of the first hit.
        StageScene.Tap(ControlButtonType.Right);
        EngineLoop.Run(1.5f);

        int damage, force, bulletDamage, bulletForce;
        SingletonScriptableObject<PlayerBulletConfig>.Instance.GetHoldThrowDamage(out damage, out force, out bulletDamage, out bulletForce);
        Assert.Equal(bulletDamage, other.LostHp);
        Assert.Equal(hero.GetGroundAttackDamage(1) + damage, wolf.LostHp);
    }

    [Fact]
    public void TheHeroKillsTwoMonkeysWhichDieAsMonkeysAndTheDefeatMonkeysMissionCountsTwo()
    {
        Area area = null;
        Play(areas => StageScene.AddWave(area = areas[0], StageScene.Enemy(1.2f, EnemyType.Monkey).gameObject, StageScene.Enemy(1.6f, EnemyType.Monkey).gameObject));
        Mission mission = Mission.Deserialize("[id:1,a:0,b:1,c:5,d:0,e:0]");
        var died = new List<EnemyType>();
        Messenger.AddListener<Enemy>(EventID.EnemyDied, enemy => died.Add(enemy.EnemyType));

        // Taps attack every 15 frames until both monkeys have died or 900 frames have passed.
        for (int i = 0; i < 900 && died.Count < 2; i++)
        {
            if (i % 15 == 0)
                StageScene.Tap(ControlButtonType.Attack);
            EngineLoop.Frame();
        }

        Assert.Equal(new[] { EnemyType.Monkey, EnemyType.Monkey }, died);
        Assert.Equal(2, mission.Count);
        Assert.True(area.IsFinished);
        // A further second gives the bodies time to be removed.
        EngineLoop.Run(1);
        Assert.Empty(Object.FindObjectsOfType<Soldier>());
    }

    [Fact]
    public void ABirdDivesFromTheAirHitsTheHeroWithItsAirBulletFliesBackUpAndDiesToHisSkill()
    {
        Boot();
        GamePrefs.SpecialSkillLevel = 1;
        Bird bird = null;
        Player hero = StageScene.Play(areas =>
        {
            // The bird is built by hand at (5, 2.5), given its air bullet, and added as the first
            // wave.
            GameObject go = StageScene.Body("Bird", "Enemy", new Vector2(0.8f, 0.6f), new Vector3(5, 2.5f), typeof(SpriteRenderer), typeof(Animator));
            bird = go.AddComponent<Bird>();
            Set(bird, "_bullet", StageScene.EnemyBullet("BirdBullet", typeof(EnemyAirBullet), new Vector2(1, 1), new Vector2(0, 0.3f)));
            StageScene.AddWave(areas[0], go);
        });
        var died = new List<Enemy>();
        Messenger.AddListener<Enemy>(EventID.EnemyDied, died.Add);
        float lowest = 2.5f;

        // lowest starts at the bird's height and records its lowest y. The run ends when the hero
        // is hurt or the bird falls below y 0.
        Assert.True(RunUntil(() => (lowest = Mathf.Min(lowest, bird.transform.position.y)) < 0 || hero.Hp < hero.TotalHp, 5));
        Assert.Equal(hero.TotalHp - 10, hero.Hp);
        Assert.True(lowest < 2);
        EngineLoop.Run(1);
        // A second later the bird is back at 2.5 and its bullet is gone.
        Assert.Equal(2.5f, bird.transform.position.y, 2);
        Assert.Null(Object.FindObjectOfType<EnemyAirBullet>());

        StageScene.Tap(ControlButtonType.Skill);
        EngineLoop.Run(1);

        Assert.True(bird.Died);
        Assert.Equal(EnemyType.Bird, Assert.Single(died).EnemyType);
    }

    [Fact]
    public void TheGorillaSummonsFallingMinionsThrowsABombSendsARockRollingThenCrawlsPastTheHero()
    {
        Gorilla gorilla = null;
        Player hero = Play(areas => StageScene.AddWave(areas[0], (gorilla = StageScene.Gorilla(6)).gameObject));

        // Waits for the minions to appear, then lets one more frame run before reading them.
        Assert.True(RunUntil(() => Object.FindObjectsOfType<Soldier>().Length > 0, 3));
        EngineLoop.Frame();
        Soldier[] minions = Object.FindObjectsOfType<Soldier>();
        Assert.Equal(2, minions.Length);
        Assert.All(minions, minion => Assert.True(minion.transform.position.y > 3));
        EngineLoop.Run(1);
        Assert.All(minions, minion => Assert.True(minion.IsGround && minion.EnemyType == EnemyType.Monkey));
        // The two minions land as monkeys at x 2 and 4.
        Assert.Equal(new[] { 2f, 4f }, minions.Select(minion => minion.transform.position.x).OrderBy(x => x));

        // In order, a BombBullet appears, then a rolling EnemyDynamicBullet left of the gorilla at
        // 6, and then the gorilla passes to a lower x than the hero.
        Assert.True(RunUntil(() => Object.FindObjectOfType<BombBullet>() != null, 2));
        Assert.True(RunUntil(() => Object.FindObjectOfType<EnemyDynamicBullet>() != null, 2.5f));
        Assert.True(Object.FindObjectOfType<EnemyDynamicBullet>().transform.position.x < 6);
        Assert.True(RunUntil(() => gorilla.transform.position.x < hero.transform.position.x, 4));
    }
}
