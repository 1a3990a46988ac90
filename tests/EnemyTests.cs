/*
 * Checks worms through four cases: one coming down its thread onto the hero, one stunned by a hit,
 * one killed for coins and a mission count, and a bomb worm exploding on touch. Each worm is made
 * by AddWorm from its x, top, thread length and Hp, and the tests follow its y and Hp frame by
 * frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests : FieldScene
{
    [Fact]
    public void WormComesDownItsThreadAndHurtsTheHeroItTouches()
    {
        Worm worm = null;
        var spawned = new List<Enemy>();
        Player hero = Play(areas =>
        {
            // A worm at x 0.6 hanging from 2.5 on a thread 2 long.
            worm = AddWorm(areas[0], 0.6f, 2.5f, 2f, 3);
            Messenger.AddListener<Enemy>(EventID.EnemySpawned, spawned.Add);
        });
        float startY = worm.transform.position.y;

        var heights = new List<float>();
        for (int i = 0; i < 150; i++)
        {
            EngineLoop.Frame();
            heights.Add(worm.transform.position.y);
        }

        Assert.Equal(new Enemy[] { worm }, spawned);
        // Its lowest y is about 0.5, which is 2.5 minus 2, and by the end it has climbed back more
        // than 0.5 above that.
        Assert.Equal(0.5f, heights.Min(), 1);
        Assert.True(worm.transform.position.y > heights.Min() + 0.5f);
        Assert.True(startY > 2f);
        Assert.Equal(hero.TotalHp - 10, hero.Hp);
        Assert.Equal(2, Object.FindObjectOfType<VTiledSprite>().transform.childCount);
    }

    [Fact]
    public void WormHitByTheHerosAttackLosesItsDamageAndStaysStunnedForItsStunTime()
    {
        Worm worm = null;
        Player hero = Play(areas => worm = AddWorm(areas[0], 1f, 1f, 0.3f, 1000));

        StageScene.Tap(ControlButtonType.Attack);
        EngineLoop.Run(0.25f);
        float stunnedY = worm.transform.position.y;
        // From 0.25 to 0.45 s the stunned worm does not move. After another 0.5 s, its stun time,
        // it is moving again.
        EngineLoop.Run(0.2f);

        Assert.Equal(1000 - hero.GetGroundAttackDamage(1), worm.Hp);
        Assert.True(worm.Stunning);
        Assert.Equal(stunnedY, worm.transform.position.y);
        EngineLoop.Run(0.5f);
        Assert.False(worm.Stunning);
        Assert.NotEqual(stunnedY, worm.transform.position.y);
    }

    [Fact]
    public void WormKilledByTheHeroBroadcastsEnemyDiedDropsItsCoinsRegroupedAndCountsForADefeatMission()
    {
        Worm worm = null;
        Play(areas => worm = AddWorm(areas[0], 1f, 1f, 0.3f, 1, coins: 7));
        Mission mission = Mission.Deserialize("[id:5,a:0,b:7,c:3,d:0,e:0]");
        var died = new List<Enemy>();
        Messenger.AddListener<Enemy>(EventID.EnemyDied, died.Add);

        StageScene.Tap(ControlButtonType.Attack);
        EngineLoop.Run(0.3f);

        Assert.True(worm.Died);
        Assert.Equal(new Enemy[] { worm }, died);
        Assert.Equal(1, mission.Count);
        // The 7 coins come as three items of levels 1, 1 and 2, whose values add up to 7.
        Assert.Equal(new[] { 1, 1, 2 }, Items().Select(i => i.Level).OrderBy(l => l));
        Assert.Equal(7, Items().Sum(i => i.Value));
        EngineLoop.Run(1f);
        // Unity's == is true for a destroyed object, so this checks that the worm has been
        // removed.
        Assert.True(worm == null);
    }

    [Fact]
    public void BombWormTouchedByTheHeroExplodesHurtingHimAndEveryEnemyInReachButNotItself()
    {
        Worm bomber = null, neighbour = null, far = null;
        GameObject blast = StageScene.Prefab("Blast", typeof(EnemyBombBullet));
        CircleCollider2D reach = blast.GetComponent<CircleCollider2D>();
        // A blast radius of 1.33 reaches the neighbour 1 unit away but not the worm at 5.
        reach.radius = 1.33f;
        reach.isTrigger = true;
        Set(blast.GetComponent<EnemyBombBullet>(), "_damage", 5, "_force", 1);
        Player hero = Play(areas =>
        {
            bomber = AddWorm(areas[0], 1.2f, 1.2f, 0.3f, 3, WormTypes.Bomb, blast);
            neighbour = AddWorm(areas[0], 2.2f, 1.2f, 0.3f, 20);
            far = AddWorm(areas[0], 5f, 1.2f, 0.3f, 20);
        });

        StageScene.Press(ControlButtonType.Right);
        // Walks right until the hero is first hurt, for at most 60 frames.
        for (int i = 0; i < 60 && hero.Hp == hero.TotalHp; i++)
            EngineLoop.Frame();
        StageScene.Release(ControlButtonType.Right);
        EngineLoop.Run(0.05f);

        Assert.Equal(hero.TotalHp - 5, hero.Hp);
        Assert.Equal(15, neighbour.Hp);
        Assert.Equal(20, far.Hp);
        // The bomber keeps its 3 Hp because its own blast does not hurt it. It is gone 0.2 s
        // later, and so is the blast.
        Assert.Equal(3, bomber.Hp);
        EngineLoop.Run(0.2f);
        Assert.True(bomber == null);
        Assert.Null(Object.FindObjectOfType<EnemyBombBullet>());
    }
}
