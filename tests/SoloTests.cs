/*
 * Drives the solo-character scenes: the mad snake that hunts the solo armadillo, Sir Bubbles
 * waking in its zone, the armadillo's walk, curl, jump and climb states, and the snake's swim and
 * dash. It also covers deaths with checkpoint respawns, the armadillo launcher and
 * CharacterController2D. Each test builds objects with Make and assigns private fields with Set.
 * It then acts through input axes, taps, sent messages and EventManager events, and asserts after
 * Seconds, Frame or Until has advanced time.
 */
using UnityEngine;
using Xunit;
using static Program;

public class SoloTests : Play
{
    [Fact]
    public void TheMadSnakeChasesGrabsAndKillsTheArmadilloLosesItWhileItHidesAndFollowsTheStage()
    {
        Managers();
        SoloArmadillo arma = SoloArmadillo(0);
        // Underground points sit at x 40, 60 and 80, and the stage spawns at 100, 120 and 140; the
        // stage loop below checks the snake lands on these.
        Transform[] under = { Make("U0", 40, 0.5f).transform, Make("U1", 60, 0.5f).transform, Make("U2", 80, 0.5f).transform };
        GameObject snake = Make("MadSnake", 20, 0.5f, "Enemy", 0, typeof(Animator), typeof(AudioSource), typeof(OrientCharacter), typeof(MadSnakeScript));
        MadSnakeScript mad = snake.GetComponent<MadSnakeScript>().Set("armadillo", arma.gameObject).Set("undergroundPoints", under).Set("speed", 5f).Set("patrolSpeed", 4f)
            .Set("skullsSpawn", Make("Skulls", 100, 0.5f).transform).Set("spiderwebSpawn", Make("Web", 120, 0.5f).transform).Set("endingSpawn", Make("End", 140, 0.5f).transform);
        Animator animator = snake.GetComponent<Animator>();
        Host.Frame();
        // While the armadillo hides for 8 seconds, the snake must stay in Looking, must not attack
        // or grab (the armadillo's body stays non-kinematic), and must keep more than 2 units
        // away.
        EventManager.TriggerEvent("enterHide");
        Seconds(8);
        Assert.False(arma.GetComponent<Rigidbody2D>().isKinematic || animator.GetBool("Attack"));
        Assert.Equal(MadSnakeScript.SnakeStates.Looking, Field<MadSnakeScript.SnakeStates>(mad, "state"));
        Assert.True(System.Math.Abs(snake.transform.position.x - arma.transform.position.x) > 2);
        // Once the armadillo leaves the hide the snake reaches it, and grabbing turns the
        // armadillo's body kinematic.
        EventManager.TriggerEvent("leaveHide");
        Assert.True(Until(() => animator.GetBool("Attack"), 8));
        Assert.True(arma.GetComponent<Rigidbody2D>().isKinematic);
        // AttackArmadillo is sent straight to the snake and must set the armadillo dying.
        Host.Send(snake, "AttackArmadillo");
        Assert.True(arma.death.dying);
        // The safe event sends the snake to Idle, and playerRespawn puts it back in Chasing.
        EventManager.TriggerEvent("safe");
        Assert.True(Until(() => animator.GetBool("Idle"), 1));
        EventManager.TriggerEvent("playerRespawn");
        Assert.Equal(MadSnakeScript.SnakeStates.Chasing, Field<MadSnakeScript.SnakeStates>(mad, "state"));
        // Each stage event moves the snake to its place: underground and backToSurface both go to
        // x 40, skulls to 100, spiderWeb to 120 and end to 140.
        string[] stages = { "underground", "backToSurface", "skulls", "spiderWeb", "end" };
        float[] places = { 40, 40, 100, 120, 140 };
        for (int i = 0; i < stages.Length; i++)
        {
            EventManager.TriggerEvent(stages[i]);
            Assert.Equal(places[i], snake.transform.position.x);
        }
        // After the end stage, a respawn leaves the snake at x 140 in Idle instead of chasing
        // again.
        EventManager.TriggerEvent("playerRespawn");
        Assert.Equal(140, snake.transform.position.x);
        Assert.Equal(MadSnakeScript.SnakeStates.Idle, Field<MadSnakeScript.SnakeStates>(mad, "state"));
    }

    [Fact]
    public void SirBubblesStartsWhenTheSnakeEntersItsZoneSwapsTheMusicAndReachesTheSnakeStandingStill()
    {
        Managers();
        // The solo snake starts at x 38.6, just short of the bubbles zone at x 40.
        SnakeSolo snake = SoloSnake(38.6f, 1.2f);
        AudioClip normal = new AudioClip("normal", 60), bubblesMusic = new AudioClip("bubbles", 60);
        AudioSource music = new GameObject("Music", typeof(AudioSource)).GetComponent<AudioSource>();
        music.clip = normal;
        GameObject bubbles = Make("SirBubbles", -20, 1, "Enemy", 0, typeof(Rigidbody2D), typeof(Animator), typeof(AudioSource), typeof(SirBubblesSnakeSolo1));
        bubbles.GetComponent<Rigidbody2D>().gravityScale = 0;
        SirBubblesSnakeSolo1 boss = bubbles.GetComponent<SirBubblesSnakeSolo1>().Set("music", music).Set("normalMusic", normal).Set("bubblesMusic", bubblesMusic)
            .Set("groundLayer", Mask(Layer.Ground)).Set("speed", 4f);
        Make("BubblesZone", 40, 1.2f, "Untagged", 0, typeof(TriggerBubbles)).Box<BoxCollider2D>(1, 4, true);
        Make("Rock", 37.1f, 11, "Untagged", Layer.Ground).Box<BoxCollider2D>(1, 1, false);
        // Half a second without input must not wake the boss.
        Seconds(0.5f);
        Assert.False(boss.active);
        // Moving right carries the snake into the zone's trigger, which activates the boss.
        Host.SetAxis("Horizontal", 1);
        Assert.True(Until(() => boss.active, 2));
        Host.SetAxis("Horizontal", 0);
        Host.Frame();
        // Velocity is zeroed after the axis is released so the snake stands still. The boss must
        // then close to under 1 unit by itself within 30 seconds.
        snake.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        // The music source switches to the bubbles clip and must reach full volume within 4
        // seconds.
        Assert.True(Until(() => music.clip == bubblesMusic && music.volume == 1, 4));
        Assert.True(bubbles.GetComponent<Animator>().GetBool("active"));
        Assert.True(Until(() => boss.distanceToSnake < 1, 30));
    }

    [Fact]
    public void TheSoloArmadilloWalksCurlsRollsJumpsCurledAndClimbsAVine()
    {
        Managers();
        SoloArmadillo arma = SoloArmadillo(0);
        // The vine trigger at x 12 spans y 0 to 6, and its climb points are at y 0.5 and y 5.
        GameObject vine = Make("Vine", 12, 3, "Untagged", 0, typeof(ClimbScript));
        vine.Box<BoxCollider2D>(1, 6, true);
        vine.GetComponent<ClimbScript>().points = new[] { Make("Bottom", 12, 0.5f).transform, Make("Top", 12, 5).transform };
        Host.SetAxis("Horizontal", 1);
        Seconds(0.5f);
        // After half a second of right input, the armadillo must be past x 2, grounded and
        // Walking.
        Assert.True(arma.transform.position.x > 2 && arma.grounded);
        Assert.Equal(States.Walking, arma.state);
        // Fire1 toggles curling: Curled here, and Walking again at the second tap below.
        Tap("Fire1");
        Assert.Equal(States.Curled, arma.state);
        Seconds(0.5f);
        // Rolling while curled gives GameManager a positive magnitude.
        Assert.True(GameManager.instance.magnitude > 0);
        Tap("Jump");
        // A jump while curled must give an upward speed above 5.
        Assert.True(arma.GetComponent<Rigidbody2D>().velocity.y > 5);
        Host.SetAxis("Horizontal", -1);
        // Reversing input brakes the ball until it lands with horizontal speed under 5.
        Assert.True(Until(() => arma.grounded && System.Math.Abs(arma.rigidX) < 5, 5));
        Host.SetAxis("Horizontal", 0);
        Tap("Fire1");
        Assert.Equal(States.Walking, arma.state);
        // The armadillo heads toward the vine from whichever side its roll ended on.
        Host.SetAxis("Horizontal", arma.transform.position.x < 12 ? 1 : -1);
        Assert.True(Until(() => arma.climbable, 5));
        Host.SetAxis("Horizontal", 0);
        // Holding up inside the vine enters Climb within two frames. The climb then ends in
        // Walking at the top point, y 5 to one decimal place.
        Host.SetAxis("Vertical", 1);
        Host.Frame(2);
        Assert.Equal(States.Climb, arma.state);
        Assert.True(Until(() => arma.state == States.Walking, 2));
        Assert.Equal(5, arma.transform.position.y, 1);
    }

    [Fact]
    public void TheSoloSnakeSwimsAndDashesAfterItsCooldown()
    {
        Managers();
        SnakeSolo snake = SoloSnake(0, 4);
        Host.SetAxis("Horizontal", 1);
        Host.SetAxis("Vertical", 1);
        Time.timeScale = 0.5f; // two frames to a physics step
        Seconds(1);
        // With both axes held, horizontal speed settles between 6 and 8.
        Assert.InRange(snake.GetComponent<Rigidbody2D>().velocity.x, 6, 8);
        Time.timeScale = 1;
        Assert.True(snake.transform.position.x > 0.5f && snake.transform.position.y > 4.5f);
        // Jump only starts the dash: canDash drops and the Dash animator flag is set. Sending the
        // Dash message is what applies the burst above 10.
        Tap("Jump");
        Assert.False(snake.canDash);
        Assert.True(snake.GetComponent<Animator>().GetBool("Dash"));
        Host.Send(snake.gameObject, "Dash");
        Assert.True(snake.GetComponent<Rigidbody2D>().velocity.x > 10);
        // canDash must return within 3.2 seconds.
        Assert.True(Until(() => snake.canDash, 3.2f));
    }

    [Fact]
    public void EnemiesAndRocksKillTheSoloCharactersWhoComeBackAtTheirCheckpointUnlessCurled()
    {
        Managers();
        SnakeSolo snake = SoloSnake(0, 2);
        // The checkpoint is at x 3, and the snake reaches it by walking right from x 0.
        CheckpointScript checkpoint = Checkpoint(3);
        Host.SetAxis("Horizontal", 1);
        Assert.True(Until(() => checkpoint.passed, 2));
        Host.SetAxis("Horizontal", 0);
        Assert.Same(checkpoint.GetComponent<Collider2D>(), snake.ds.currCheckpoint);
        // A trigger tagged Rock placed on the snake kills it, leaving it dying with hp 0.
        Make("Falling", snake.transform.position.x, 2, "Rock", 0).Box<BoxCollider2D>(1, 1, true);
        Host.Frame(2);
        Assert.True(snake.ds.dying);
        Assert.Equal(0, snake.ds.hp);
        // Once respawned, the snake must be back at the checkpoint's x 3 with hp 1.
        Assert.True(Until(() => !snake.ds.dying, 5));
        Assert.Equal(3, snake.transform.position.x, 1);
        Assert.Equal(1, snake.ds.hp);
        // The rock is switched off so the next death can come only from the particle hit.
        GameObject.Find("Falling").SetActive(false);
        Make("Spark", 3, 2, "Untagged", 0, typeof(ParticleSystem), typeof(ParticleCollision));
        // OnParticleCollision is sent straight to the spark with the snake as the hit object.
        Host.Send(GameObject.Find("Spark"), "OnParticleCollision", snake.gameObject);
        Assert.True(snake.ds.dying);
    }

    [Fact]
    public void TheCurledSoloArmadilloIsSafeAndTheLauncherFiresIt()
    {
        Managers();
        SoloArmadillo arma = SoloArmadillo(0);
        GameObject launcher = Make("Launcher", 6, 0.5f, "Untagged", 0, typeof(AudioSource), typeof(ShootingArmaSolo));
        launcher.Box<BoxCollider2D>(1, 1, true);
        // The launcher is tilted to -30 degrees, and its child mouth trigger is what catches the
        // armadillo.
        launcher.transform.eulerAngles = new Vector3(0, 0, -30);
        GameObject mouth = Make("Mouth", 6, 0.5f, "Untagged", 0, typeof(ShootTrigger));
        mouth.transform.parent = launcher.transform;
        launcher.GetComponent<ShootingArmaSolo>().Set("trigger", mouth.Box<BoxCollider2D>(2, 2, true)).Set("launchPower", 30f);
        // The spikes tagged Enemy lie at x 3, between the start and the launcher. The armadillo
        // curls first and must roll through them without dying.
        Make("Spikes", 3, 0.5f, "Enemy").Box<BoxCollider2D>(0.5f, 1, true);
        Tap("Fire1");
        Host.SetAxis("Horizontal", 1);
        Assert.True(Until(() => arma.state == States.Shooting, 3));
        Assert.False(arma.death.dying);
        Host.SetAxis("Horizontal", 0);
        // In Shooting the armadillo is held exactly at the launcher's position, (6, 0.5).
        Assert.Equal(new Vector3(6, 0.5f), arma.transform.position);
        // A loose pebble thrown through the mouth must leave the armadillo in Shooting and the
        // mouth trigger enabled.
        GameObject pebble = Make("Pebble", 6, 1, "Untagged", 0, typeof(Rigidbody2D));
        pebble.Box<BoxCollider2D>(0.2f, 0.2f, false);
        pebble.GetComponent<Rigidbody2D>().velocity = new Vector2(15, 5);
        Seconds(0.3f);
        Assert.True(arma.state == States.Shooting && mouth.GetComponent<BoxCollider2D>().enabled);
        // Jump fires the armadillo: it returns to Curled with horizontal speed above 10, and the
        // mouth trigger turns off within a second.
        Tap("Jump");
        Assert.Equal(States.Curled, arma.state);
        Assert.True(arma.GetComponent<Rigidbody2D>().velocity.x > 10);
        Assert.True(Until(() => !mouth.GetComponent<BoxCollider2D>().enabled, 1));
    }

    [Fact]
    public void TheCharacterControllerWalksStaysOnTheGroundAndJumps()
    {
        Managers();
        GameObject hero = Make("Hero", 0, 3, "Untagged", 2, typeof(Rigidbody2D), typeof(PlayerInput));
        hero.Box<BoxCollider2D>(1, 1, false);
        Level(hero.transform);
        CharacterController2D controller = hero.GetComponent<CharacterController2D>();
        // A jump height of 2 reached in 0.4 seconds is what lets the later check see y above 2
        // within one second.
        controller.MovementSpeed = 5;
        controller.GroundAcceleration = controller.AirAcceleration = 10;
        controller.ClampDistance = 0.5f;
        controller.GroundOffset = 0;
        controller.JumpHeight = 2;
        controller.TimeToApex = 0.4f;
        // The hero first has to fall and settle until the bottom of its collider is within 0.05 of
        // y 0.
        Assert.True(Until(() => hero.GetComponent<Collider2D>().bounds.min.y < 0.05f, 2));
        Host.SetAxis("Horizontal", 1);
        Seconds(1);
        // One second at movement speed 5 must carry it past x 3, with the collider bottom kept
        // within 0.1 of the ground.
        Assert.True(hero.transform.position.x > 3);
        Assert.InRange(hero.GetComponent<Collider2D>().bounds.min.y, -0.1f, 0.1f);
        Host.Press("Jump");
        Assert.True(Until(() => hero.transform.position.y > 2, 1));
    }
}
