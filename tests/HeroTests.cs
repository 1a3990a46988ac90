/*
 * Drives the hero through whole engine frames and checks walking, jumping, platforms, area walls,
 * falls, hits, obstacles and boosters. Each test calls Boot first, then sets any prefs or manager
 * flags, and only then builds the stage with StageScene.Play, whose callback can add objects to
 * the areas. Input goes in through Press, Release or Tap, time moves on with EngineLoop.Run or the
 * Frames helper, and the asserts read position, the state name from StageScene.State and the
 * hero's counters. Frames calls its callback after each frame, so per-frame sampling such as the
 * jump peak sees the position that frame produced.
 */
using System;
using UnityEngine;
using Xunit;

public class HeroTests : GameTest
{
    /// <summary>
    /// Steps exactly count frames and passes the zero-based index to the callback after each one; a
    /// count of zero does nothing, and a null callback only steps the engine.
    /// </summary>
    private static void Frames(int count, Action<int> each = null)
    {
        for (int i = 0; i < count; i++)
        {
            EngineLoop.Frame();
            if (each != null)
                each(i);
        }
    }

    /// <summary>
    /// Builds a collidable body of the given width with a fixed 0.5 height at (x, y), sets its
    /// collision sides, and activates it last so it enters the scene already configured.
    /// </summary>
    private static GameObject Platform(float x, float y, float width, CollisionSide sides)
    {
        GameObject platform = StageScene.Body("Platform", "Platform", new Vector2(width, 0.5f), new Vector3(x, y, 0), typeof(CollidableObject));
        // Top alone gives a one-way platform the hero can jump up through, while All also blocks
        // him from below, as the two platform tests check.
        platform.GetComponent<CollidableObject>().CollisionSide = sides;
        platform.SetActive(true);
        return platform;
    }

    /// <summary>
    /// Places an obstacle at y 0 with a fixed 0.3 height, writes its private type and damage fields
    /// by reflection, and only then activates it.
    /// </summary>
    private static ObstacleBehaviour Obstacle(ObstacleType type, int damage, float x, float width)
    {
        GameObject obstacle = StageScene.Body("Obstacle", "Obstacle", new Vector2(width, 0.3f), new Vector3(x, 0, 0), typeof(ObstacleBehaviour));
        SetField(obstacle.GetComponent<ObstacleBehaviour>(), "_obstacleType", type);
        SetField(obstacle.GetComponent<ObstacleBehaviour>(), "_damage", damage);
        obstacle.SetActive(true);
        return obstacle.GetComponent<ObstacleBehaviour>();
    }

    [Fact]
    public void HoldingRightWalksTheHeroRightAlongTheGroundAtWalkSpeedUntilReleased()
    {
        Boot();
        Player player = StageScene.Play();

        // Holding Right for one second must cover WalkSpeed units from the origin, so WalkSpeed is
        // measured in units per second.
        StageScene.Press(ControlButtonType.Right);
        EngineLoop.Run(1);

        Assert.Equal("PlayerWalk", StageScene.State(player));
        // Precision 0 compares values rounded to whole units, so any speed-up or slow-down within
        // the second is tolerated.
        Assert.Equal(player.Config.WalkSpeed, player.transform.position.x, 0);
        Assert.Equal(0, player.transform.position.y, 2);
        Assert.True(player.IsGround);

        StageScene.Release(ControlButtonType.Right);
        // The position is sampled at release, and 0.2 s later it must match to two decimals, so
        // the hero stops at once instead of sliding.
        float x = player.transform.position.x;
        EngineLoop.Run(0.2f);

        Assert.Equal("PlayerStand", StageScene.State(player));
        Assert.Equal(x, player.transform.position.x, 2);
    }

    [Fact]
    public void JumpRisesToTheJumpHeightThenFallsAndLandsStanding()
    {
        Boot();
        Player player = StageScene.Play();
        float top = 0;
        // states keeps each new state in order and appends only when the state differs from the
        // last entry, which is why the expected string starts with a space.
        string states = "";

        StageScene.Tap(ControlButtonType.Jump);
        Frames(90, i =>
        {
            top = Mathf.Max(top, player.transform.position.y);
            string state = StageScene.State(player);
            if (!states.EndsWith(state))
                states += " " + state;
        });

        // The hero starts at y 0, so the peak equals JumpHeight to one decimal.
        Assert.Equal(player.Config.JumpHeight, top, 1);
        Assert.Equal(" PlayerJumpUp PlayerJumpDown PlayerStand", states);
        Assert.Equal(0, player.transform.position.y, 2);
        Assert.True(player.IsGround);
    }

    /// <summary>
    /// Level 0 gives no double jump, and levels 1 and 2 both give exactly one, so a higher level
    /// does not add a second extra jump.
    /// </summary>
    [Theory]
    [InlineData(0, 0)]
    [InlineData(1, 1)]
    [InlineData(2, 1)]
    public void JumpPressedAsTheHeroStartsFallingDoubleJumpsOnceFromDoubleJumpLevelOne(int level, int doubleJumps)
    {
        Boot();
        GamePrefs.DoubleJumpLevel = level;
        Player player = StageScene.Play();
        float top = 0;
        bool falling = false;

        StageScene.Tap(ControlButtonType.Jump);
        Frames(90, i =>
        {
            // A second tap goes in only on the frame where MovingDown first turns true, because
            // falling holds the previous frame's value; this gives exactly one press at the apex.
            if (player.MovingDown && !falling)
                StageScene.Tap(ControlButtonType.Jump);
            falling = player.MovingDown;
            top = Mathf.Max(top, player.transform.position.y);
        });

        // For example, level 1 expects JumpHeight plus one DoubleJumpTop, and level 0 expects
        // JumpHeight alone.
        Assert.Equal(player.Config.JumpHeight + doubleJumps * player.Config.DoubleJumpTop, top, 1);
    }

    [Fact]
    public void JumpingThroughAOneWayPlatformLandsOnItAndWalkingOffItsEdgeFallsBackToTheGround()
    {
        Boot();
        // The platform is 4 wide and top-only at y 1.5; the hero must jump up through it and end
        // standing at y 2.
        Player player = StageScene.Play(areas => Platform(0, 1.5f, 4, CollisionSide.Top));

        StageScene.Tap(ControlButtonType.Jump);
        EngineLoop.Run(1.5f);

        Assert.Equal("PlayerStand", StageScene.State(player));
        Assert.Equal(2, player.transform.position.y, 2);

        StageScene.Press(ControlButtonType.Right);
        bool fell = false;
        // fell latches true once any frame shows PlayerFall, because by the last frame the state
        // is back to PlayerWalk.
        Frames(90, i => fell |= StageScene.State(player) == "PlayerFall");

        Assert.True(fell);
        Assert.Equal("PlayerWalk", StageScene.State(player));
        Assert.Equal(0, player.transform.position.y, 2);
        Assert.True(player.transform.position.x > 2);
    }

    [Fact]
    public void JumpingUnderASolidPlatformStopsTheHeadAtItsBottom()
    {
        Boot();
        Player player = StageScene.Play(areas => Platform(0, 2.5f, 4, CollisionSide.All));
        float top = 0;

        StageScene.Tap(ControlButtonType.Jump);
        Frames(90, i => top = Mathf.Max(top, player.transform.position.y));

        // With the platform at 2.5, the peak is 2.5 minus the hero collider's height, so the head
        // stops at the platform and the hero still lands back at y 0.
        Assert.Equal(2.5f - player.Collider.bounds.size.y, top, 2);
        Assert.Equal(0, player.transform.position.y, 2);
    }

    [Fact]
    public void AnAreaWallStopsTheHeroUntilTheAreaIsCleared()
    {
        Boot();
        Player player = StageScene.Play(areas =>
        {
            // Area 0 gets a wave with one enemy at x -5 and a 0.2 by 10 wall named Max at x 3. The
            // wall sits under a Blocks object, which is written into the area's private _blocks
            // field.
            StageScene.AddWave(areas[0], StageScene.Enemy(-5).gameObject);
            var blocks = new GameObject("Blocks");
            blocks.transform.SetParent(areas[0].transform, false);
            GameObject wall = StageScene.Body("Max", "Ignore Raycast", new Vector2(0.2f, 10), new Vector3(3, 0, 0));
            wall.transform.SetParent(blocks.transform, true);
            wall.SetActive(true);
            SetField(areas[0], "_blocks", blocks);
        });

        StageScene.Press(ControlButtonType.Right);
        EngineLoop.Run(1.5f);

        // The right edge of the hero's collider must stop between 2.9 and 3, against the wall.
        Assert.InRange(player.Collider.bounds.max.x, 2.9f, 3);

        Soldier enemy = UnityEngine.Object.FindObjectOfType<Soldier>();
        // Damage equal to the enemy's full Hp kills it, and this is what the test expects to clear
        // the area, letting the hero walk past x 4 within half a second.
        enemy.OnDamaged(player, enemy.Hp, 0, HDirection.Left);
        EngineLoop.Run(0.5f);

        Assert.True(player.transform.position.x > 4);
    }

    [Fact]
    public void WalkingOffTheEndOfTheGroundFallsOutOfTheMapAndKillsTheHero()
    {
        Boot();
        Player player = StageScene.Play();
        bool died = false;
        // The listener sets died when PlayerDied is sent; six seconds of holding Left is expected
        // to carry the hero past the end of the ground.
        Messenger.AddListener<Player>(EventID.PlayerDied, p => died = true);

        StageScene.Press(ControlButtonType.Left);
        EngineLoop.Run(6);

        Assert.True(died);
        Assert.True(player.Died);
        Assert.Equal("PlayerDie", StageScene.State(player));
    }

    [Fact]
    public void ALightHitStunsTheHeroAndPushesHimBackThenHeStands()
    {
        Boot();
        Player player = StageScene.Play(areas => StageScene.AddWave(areas[0], StageScene.Enemy(5).gameObject));
        Soldier enemy = UnityEngine.Object.FindObjectOfType<Soldier>();

        // A weight-1 hit from direction Left stuns the hero, turns him to face Right and takes 10
        // Hp. Half a second later he stands at x equal to minus StunDistance, pushed back from 0.
        player.OnDamaged(enemy, 10, 1, HDirection.Left);

        Assert.Equal("PlayerStun", StageScene.State(player));
        Assert.Equal(HDirection.Right, player.Direction);
        Assert.Equal(player.TotalHp - 10, player.Hp);

        EngineLoop.Run(0.5f);

        Assert.Equal("PlayerStand", StageScene.State(player));
        Assert.Equal(-player.Config.StunDistance, player.transform.position.x, 2);
    }

    [Fact]
    public void AHitHeavierThanTheHeroKnocksHimDownUnhurtableUntilHeStandsUp()
    {
        Boot();
        Player player = StageScene.Play(areas => StageScene.AddWave(areas[0], StageScene.Enemy(5).gameObject));
        Soldier enemy = UnityEngine.Object.FindObjectOfType<Soldier>();

        // A weight of PCInfo.Weight + 1 exceeds the hero's own, so he is knocked down. While he is
        // down, OnDamaged returns false and Hp stays at TotalHp minus 10.
        player.OnDamaged(enemy, 10, PCInfo.Weight + 1, HDirection.Left);
        EngineLoop.Run(1);

        Assert.Equal("PlayerFallDown", StageScene.State(player));
        Assert.False(player.Damageable);
        Assert.False(player.OnDamaged(enemy, 10, 1, HDirection.Left));
        Assert.Equal(player.TotalHp - 10, player.Hp);

        // After 3.5 s more he is standing on the ground again, pushed beyond x -5.
        EngineLoop.Run(3.5f);

        Assert.Equal("PlayerStand", StageScene.State(player));
        Assert.True(player.IsGround);
        Assert.True(player.transform.position.x < -5);
    }

    /// <summary>
    /// Spike deals its 20 damage and bounces the hero into PlayerJumpUp, above y 1. Hole and Water
    /// are passed -1 as damage and must leave him dead with Hp 0, never rising to 1.
    /// </summary>
    [Theory]
    [InlineData(ObstacleType.Spike, 20, false)]
    [InlineData(ObstacleType.Hole, -1, true)]
    [InlineData(ObstacleType.Water, -1, true)]
    public void SpikesHurtAndBounceTheHeroWhileHolesAndWaterKillHim(ObstacleType type, int damage, bool kills)
    {
        Boot();
        ObstacleBehaviour obstacle = null;
        // The obstacle sits at x 2 and is 1 wide, in the hero's path within 30 frames of walking
        // right.
        Player player = StageScene.Play(areas => obstacle = Obstacle(type, damage, 2, 1));
        float top = 0;

        StageScene.Press(ControlButtonType.Right);
        Frames(30, i => top = Mathf.Max(top, player.transform.position.y));

        Assert.Equal(kills, player.Died);
        Assert.Equal(kills ? 0 : player.TotalHp - damage, player.Hp);
        Assert.Equal(kills ? "PlayerDie" : "PlayerJumpUp", StageScene.State(player));
        Assert.Equal(kills, top < 1);
    }

    [Fact]
    public void ASlipperyFloorSlidesTheHeroAcrossItThenHeStands()
    {
        Boot();
        Player player = StageScene.Play(areas => Obstacle(ObstacleType.Slip, 0, 2.5f, 2));

        StageScene.Press(ControlButtonType.Right);
        // Right is released as soon as the state becomes PlayerSlip, so only the slide carries the
        // hero across the 2-wide floor at x 2.5 to beyond 3.5, with no Hp lost.
        Frames(60, i =>
        {
            if (StageScene.State(player) == "PlayerSlip")
                StageScene.Release(ControlButtonType.Right);
        });

        Assert.Equal("PlayerStand", StageScene.State(player));
        Assert.True(player.transform.position.x > 3.5f);
        Assert.Equal(player.TotalHp, player.Hp);
    }

    /// <summary>
    /// Both rows fit a shield of 24 and Hp of 100: 10 damage leaves 24 - 10 = 14 shield and full
    /// Hp, while 30 damage empties the shield and the remaining 6 takes Hp to 94.
    /// </summary>
    [Theory]
    [InlineData(10, 14, 100)]
    [InlineData(30, 0, 94)]
    public void TheShieldBoosterTakesDamageBeforeHp(int damage, int shieldLeft, int hpLeft)
    {
        Boot();
        GameManager.EnableBoosterShield = true;
        Player player = StageScene.Play(areas => StageScene.AddWave(areas[0], StageScene.Enemy(5).gameObject));

        player.OnDamaged(UnityEngine.Object.FindObjectOfType<Soldier>(), damage, 0, HDirection.Left);

        Assert.Equal(shieldLeft, player.ShieldCount);
        Assert.Equal(hpLeft, player.Hp);
    }

    /// <summary>
    /// The rows differ by 24 in mana left, 30 against 54, and ExtraMana ends at 0 in both, so with
    /// the booster on, an extra pool of 24 paid that much of the skill before mana did.
    /// </summary>
    [Theory]
    [InlineData(false, 30, 0)]
    [InlineData(true, 54, 0)]
    public void TheManaBoosterPaysTheSkillBeforeMana(bool booster, int manaLeft, int extraLeft)
    {
        Boot();
        GamePrefs.SpecialSkillLevel = 1;
        GameManager.EnableBoosterMana = booster;
        Player player = StageScene.Play();

        StageScene.Tap(ControlButtonType.Skill);

        Assert.Equal("PlayerSkill", StageScene.State(player));
        Assert.Equal(manaLeft, player.Mana);
        Assert.Equal(extraLeft, player.ExtraMana);
    }
}
