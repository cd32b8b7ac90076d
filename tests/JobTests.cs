/*
 * Drives the gameplay scripts frame by frame through Engine and SceneManager, one xUnit test per
 * behaviour. Each test passes a build delegate to Load, which lays out the scene with Program
 * helpers and captures references to what it creates. The test then advances frames with Run while
 * holding keys, and checks velocities, transforms, animator flags and the active scene name.
 * Engine and the scenes are static shared state, so the assembly attribute turns off parallel test
 * runs, and every test starts with its own Load.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job, through the scripts on the stand-in engine, built as the example builds them.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Loads a scene made by build; its scripts start in the next frame.
    /// </summary>
    static void Load(Action build)
    {
        // Called on every load so that the MainMenu, Game and Guide scenes the tests switch to
        // exist alongside Test.
        Program.RegisterScenes();
        Engine.AddScene("Test", build);
        SceneManager.LoadScene("Test");
        // Build has already run when Load returns, so the references it captured can be used at
        // once; this frame applies the load.
        Engine.Frame();
    }

    /// <summary>
    /// Holds the given keys during every frame; a frame count of zero or less runs nothing.
    /// </summary>
    static void Run(int frames, params KeyCode[] keys)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame(keys);
        }
    }

    static string Scene => SceneManager.GetActiveScene().name;

    [Fact]
    public void MenuAndGuideButtonsLoadTheirScenes()
    {
        // An empty Test scene only gets the scenes registered, and the menu is then loaded
        // directly.
        Load(() => { });
        SceneManager.LoadScene("MainMenu");
        // A scene load or a button call takes effect only after a frame, so a Run(1) comes before
        // every lookup and assert.
        Run(1);
        Object.FindObjectsOfType<MainMenuScript>()[0].OnGameButtonClick();
        Run(1);
        Assert.Equal("Game", Scene);
        SceneManager.LoadScene("MainMenu");
        Run(1);
        Object.FindObjectsOfType<MainMenuScript>()[0].OnGuideButtonClick();
        Run(1);
        Assert.Equal("Guide", Scene);
        Object.FindObjectsOfType<CloseGuideScript>()[0].OnCloseButtonClick();
        Run(1);
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void DAndAWalkAndTurnThePlayerAndNoKeyStopsIt()
    {
        PlayerController player = null;
        Load(() => { Program.Level(); player = Program.Player(0); });
        Rigidbody2D body = player.GetComponent<Rigidbody2D>();

        // After ten frames on D the test expects a speed of 5 to the right, a scale x of 4, and an
        // x past 0.5 from a start at 0.
        Run(10, KeyCode.D);
        Assert.Equal((5f, 4f), (body.velocity.x, player.transform.localScale.x));
        Assert.True(player.transform.position.x > 0.5f);
        Run(1, KeyCode.A);
        // A single frame of A flips both signs, so the player's facing lives in the sign of
        // localScale.x.
        Assert.Equal((-5f, -4f), (body.velocity.x, player.transform.localScale.x));
        Run(1);
        // With no key held, horizontal velocity is zero within that same frame.
        Assert.Equal(0, body.velocity.x);
    }

    [Fact]
    public void PlayerJumpsTwiceUntilItLandsOnGroundAndNeverFromBounds()
    {
        PlayerController player = null;
        Load(() => { Program.Level(); player = Program.Player(0); });
        Rigidbody2D body = player.GetComponent<Rigidbody2D>();
        Run(2);

        // Space and W both lift at 5; the third press comes while still airborne, so velocity.y
        // has already fallen below 5.
        Run(1, KeyCode.Space);
        Assert.Equal(5, body.velocity.y);
        Run(10);
        Run(1, KeyCode.W);
        Assert.Equal(5, body.velocity.y);
        Run(10);
        Run(1, KeyCode.Space);
        Assert.True(body.velocity.y < 5);
        // Landing on Ground resets the count: two jumps again.
        Run(150);
        Run(1, KeyCode.Space);
        Run(10);
        Run(1, KeyCode.Space);
        Assert.Equal(5, body.velocity.y);

        // A floor on the Bounds layer instead of the level's ground: Space leaves velocity.y at 0,
        // so jumping needs the Ground contact.
        Load(() => { Program.Box("Floor", "Bounds", 0, -0.5f, 10, 1); player = Program.Player(0); });
        body = player.GetComponent<Rigidbody2D>();
        Run(2);
        Run(1, KeyCode.Space);
        Assert.Equal(0, body.velocity.y);
    }

    [Fact]
    public void InsideALadderWClimbsWithoutGravityAndSpaceLeavesAndJumps()
    {
        PlayerController player = null;
        Load(() =>
        {
            Program.Level();
            Program.Box("Ladder", "Ladder", 0, 4, 1, 8).isTrigger = true;
            player = Program.Player(0);
        });
        Rigidbody2D body = player.GetComponent<Rigidbody2D>();
        Run(2);

        // W inside the trigger turns gravity off and climbs at 3.
        Run(5, KeyCode.W);
        Assert.Equal((0f, 3f), (body.gravityScale, body.velocity.y));
        // Walking right out of the one-unit-wide ladder restores gravity 1.
        Run(20, KeyCode.D);
        Assert.Equal(1, body.gravityScale);
        // Back onto the ladder after landing.
        Run(60);
        // Walking left back into the ladder turns gravity off again without W.
        Run(20, KeyCode.A);
        Assert.Equal(0, body.gravityScale);
        // Space both leaves the climb, restoring gravity 1, and jumps at 5.
        Run(1, KeyCode.Space);
        Assert.Equal((1f, 5f), (body.gravityScale, body.velocity.y));
    }

    [Fact]
    public void RollPassesMonstersAndSurvivesATrap()
    {
        PlayerController player = null;
        Load(() =>
        {
            Program.Level();
            player = Program.Player(0);
            Program.Box("Trap", "Default", -1.3f, 0.5f, 1, 1).gameObject.tag = "Trap";
            GameObject monster = Program.Box("Monster", "Monster", 2.6f, 0.5f, 1, 1).gameObject;
            monster.tag = "Monster";
            monster.AddComponent<Rigidbody2D>();
        });
        Rigidbody2D body = player.GetComponent<Rigidbody2D>();
        Run(2);

        // Rolls into the trap and lives.
        Run(1, KeyCode.A, KeyCode.LeftControl);
        Run(10);
        // Mid-roll the scale x reads -3, against -4 when standing facing left.
        Assert.Equal(-3, player.transform.localScale.x);
        Run(20);
        Assert.True(body.simulated);
        // The roll has ended: scale and rotation are back, and body.simulated still true means the
        // trap did not kill.
        Assert.Equal((-4f, 0f), (player.transform.localScale.x, player.transform.rotation.eulerAngles.z));

        // Rolls into the monster; the contact counts once the roll ends.
        Run(15, KeyCode.D);
        Run(1, KeyCode.D, KeyCode.LeftControl);
        Run(20);
        Assert.True(body.simulated);
        Run(10);
        // The monster contact takes effect after the roll; simulated false is how these tests
        // detect a death.
        Assert.False(body.simulated);
    }

    [Fact]
    public void AttackKillsMonstersInRangeOncePerCooldown()
    {
        PlayerController player = null;
        MonsterAI near = null;
        MonsterAI far = null;
        Load(() =>
        {
            Program.Level();
            player = Program.Player(0);
            near = Program.Monster<MonsterAI>("Near", 1.5f);
            far = Program.Monster<MonsterAI>("Far", 3);
        });
        Run(2);

        // Of the monsters at 1.5 and 3, only the one at 1.5 dies to one attack.
        Run(1, KeyCode.Mouse0);
        Assert.Equal((false, true), (near.GetComponent<Rigidbody2D>().simulated, far.GetComponent<Rigidbody2D>().simulated));
        // From x 1.2 the far monster is 1.8 away, but this attack falls inside the cooldown and
        // leaves it alive.
        player.transform.position = new Vector3(1.2f, 0.5f, 0);
        Run(1);
        Run(1, KeyCode.Mouse0);
        Assert.True(far.GetComponent<Rigidbody2D>().simulated);
        Run(25);
        // After 25 more frames the cooldown has passed and the same attack kills it.
        Run(1, KeyCode.Mouse0);
        Assert.False(far.GetComponent<Rigidbody2D>().simulated);
        // A killed monster's object stays until about 60 frames later; Unity's bool conversion
        // turns false once it is destroyed.
        Assert.True(near);
        Run(60);
        Assert.False(near);

        // Built by hand, since Program.Monster adds the Rigidbody2D that a ranged monster may lack.
        GameObject still = Program.Box("Still", "Monster", 2.7f, 0.5f, 1, 1).gameObject;
        still.tag = "Monster";
        still.AddComponent<SpriteRenderer>();
        still.AddComponent<Animator>();
        still.AddComponent<RangedMonsterAI>();
        // A ranged monster without a Rigidbody2D is still destroyed by the attack.
        Run(1, KeyCode.Mouse0);
        Run(80);
        Assert.False(still);
    }

    [Theory]
    [InlineData("Monster")]
    [InlineData("Trap")]
    public void TouchingAMonsterOrATrapKillsThePlayerAndTheMenuReturns(string tag)
    {
        Load(() =>
        {
            Program.Level();
            Program.Player(0);
            Program.Box(tag, "Default", 1, 0.5f, 1, 1).gameObject.tag = tag;
        });

        // A hazard at x 1 kills the player; for 75 frames the scene stays Test, and the menu loads
        // within the next 10.
        Run(75);
        Assert.Equal("Test", Scene);
        Run(10);
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void MeleeMonsterRisesChasesStopsInRangeAndReturnsHome()
    {
        Transform target = null;
        MonsterAI monster = null;
        Load(() =>
        {
            Program.Level();
            BoxCollider2D box = Program.Box("Player", "Player", 0, 0.5f, 1, 1);
            box.isTrigger = true;
            box.gameObject.tag = "Player";
            target = box.transform;
            monster = Program.Monster<MonsterAI>("Monster", 7);
        });
        Rigidbody2D body = monster.GetComponent<Rigidbody2D>();

        Run(2);
        // At distance 7 the monster does not rise; at distance 4 it does.
        Assert.False(monster.GetComponent<Animator>().GetBool("Rise"));
        target.position = new Vector3(3, 0.5f, 0);
        Run(2);
        Assert.True(monster.GetComponent<Animator>().GetBool("Rise"));
        Run(30);
        // During the first 30 frames after rising it stays at its spawn with zero velocity.
        Assert.Equal((7f, 0f), (monster.transform.position.x, body.velocity.x));
        Run(20);
        // It then chases left at 3.
        Assert.Equal(-3, body.velocity.x);
        Run(60);
        Assert.Equal(0, body.velocity.x);
        float x = monster.transform.position.x;
        // It stops between 0.9 and 1 units short of the target at x 3.
        Assert.InRange(x - 3, 0.9f, 1);
        target.position = new Vector3(x + 6, 0.5f, 0);
        Run(5);
        // A target 6 units behind it leaves it standing for 5 frames.
        Assert.Equal((x, 0f), (monster.transform.position.x, body.velocity.x));
        target.position = new Vector3(-20, 0.5f, 0);
        Run(100);
        // With the target far away, it walks back and stops exactly at its home x of 7.
        Assert.Equal((7f, 0f), (monster.transform.position.x, body.velocity.x));
    }

    [Fact]
    public void RangedMonsterFacesAndShootsThePlayerOncePerCooldown()
    {
        RangedMonsterAI ranged = null;
        PlayerController player = null;
        Load(() =>
        {
            Program.Level();
            player = Program.Player(0);
            ranged = Program.Monster<RangedMonsterAI>("Ranged", -4);
            ranged.projectilePrefab = Program.ProjectilePrefab();
        });

        Run(3);
        // The monster at -4 flips to face the player at 0, and within 3 frames exactly one
        // projectile exists.
        Assert.True(ranged.GetComponent<SpriteRenderer>().flipX);
        Assert.Single(Object.FindObjectsOfType<Projectile>());
        Run(40);
        Assert.False(player.GetComponent<Rigidbody2D>().simulated);
        // The hit kills the player and removes the projectile.
        Assert.Empty(Object.FindObjectsOfType<Projectile>());
        Run(60);
        // Within 60 more frames, the next cooldown fires a new shot.
        Assert.Single(Object.FindObjectsOfType<Projectile>());
    }

    [Fact]
    public void KillingTheBossReturnsToTheMenuAfterItsDeath()
    {
        PlayerController player = null;
        BossAI boss = null;
        Load(() =>
        {
            Program.Level();
            player = Program.Player(0);
            boss = Program.Monster<BossAI>("Boss", 6);
        });
        Run(2);
        // At distance 6 the boss has not risen; the player is then moved to 1.5 from it.
        Assert.False(boss.GetComponent<Animator>().GetBool("Rise"));
        player.transform.position = new Vector3(4.5f, 0.5f, 0);

        Run(1, KeyCode.Mouse0);
        Run(170);
        // One attack kills the boss; its death takes over 170 frames before the menu loads.
        Assert.Equal("Test", Scene);
        Run(10);
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void CameraFollowsSmoothlyInsideTheWallsAndUnboundedUpward()
    {
        CameraFollow follow = null;
        Load(() =>
        {
            Program.Level();
            follow = Program.MainCamera();
            follow.target = new GameObject("Target").transform;
            follow.target.position = new Vector3(8, 0, 0);
        });
        Transform camera = follow.transform;

        Run(1);
        // One frame toward a target at x 8 is expected to reach 8 * 0.125 = 1.
        Assert.Equal(8 * 0.125f, camera.position.x, 4);
        // 5 * 16 / 9 ≈ 8.89, so against walls at 40 and -30 the expected x values are ≈ 31.11 and
        // ≈ -21.11.
        float halfWidth = 5 * 16f / 9;
        follow.target.position = new Vector3(100, 50, 0);
        Run(200);
        Assert.Equal(40 - halfWidth, camera.position.x, 2);
        // The expected y is 52 for a target at 50, with no upper limit; for a target at -50 it is
        // held at 0.
        Assert.Equal(52, camera.position.y, 2);
        follow.target.position = new Vector3(-100, -50, 0);
        Run(200);
        Assert.Equal(-30 + halfWidth, camera.position.x, 2);
        Assert.Equal(0, camera.position.y, 2);
    }

    [Fact]
    public void BackgroundMovesByAFractionOfTheCameraInsideTheWalls()
    {
        ParallaxBackground background = null;
        Load(() =>
        {
            Program.Level();
            Program.MainCamera();
            background = Program.Background();
        });
        Transform camera = Camera.main.transform;
        Run(1);

        camera.position += new Vector3(2, 0, 0);
        Run(1);
        // A camera move of 2 moves the background by 1, half the camera's motion.
        Assert.Equal(1, background.transform.position.x, 4);
        camera.position += new Vector3(100, 0, 0);
        Run(1);
        // The background x is limited to 40 - 15 = 25, however far the camera goes.
        Assert.Equal(40 - 15, background.transform.position.x);
    }
}
