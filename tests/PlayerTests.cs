/*
 * Tests the player on a two-character level: walking, the whip, grabbing and swinging, the
 * armadillo launcher and ball, solo climbing and rejoining, and leaf springs. Each test places
 * objects beside PlayerC, drives it with axes and button taps, and checks the state through the
 * type of currentState. The checks also cover the animator, the body's velocity and the props'
 * flags. Thing builds a prop on a given layer with a BoxCollider2D so throws and contacts can find
 * it.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : Play
{
    readonly PlayerC player;

    public PlayerTests()
    {
        Program.Managers();
        player = Program.DuoLevel();
        // Two frames let the level and the pair's scripts start before a test acts.
        Host.Frame(2);
    }

    static GameObject Thing(string name, float x, float y, int layer, params System.Type[] components)
    {
        GameObject go = Program.Make(name, x, y, "Untagged", layer, components);
        go.Box<BoxCollider2D>(1, 1, false);
        return go;
    }

    /// <summary>
    /// Half a second to the right moves the pair past x 2, faces it right with a positive x scale
    /// and sets Speed to 1. Reversing moves it more than 1 to the left, flips the scale, and stays
    /// in ArmaAndSnake.
    /// </summary>
    [Fact]
    public void ThePairWalksBothWaysAndTurns()
    {
        Host.SetAxis("Horizontal", 1);
        Seconds(0.5f);
        Assert.True(player.transform.position.x > 2);
        Assert.True(player.facingRight && player.transform.localScale.x > 0);
        Assert.Equal(1, player.animator.GetFloat("Speed"));
        float x = player.transform.position.x;
        Host.SetAxis("Horizontal", -1);
        Seconds(0.5f);
        Assert.True(player.transform.position.x < x - 1);
        Assert.True(!player.facingRight && player.transform.localScale.x < 0);
        Assert.IsType<ArmaAndSnake>(player.currentState);
    }

    [Fact]
    public void TheWhipHitsAnEnemyPicksUpACollectibleThenHoldsAnActionObjectUntilJump()
    {
        // A 3-degree tilt makes the throw happen on a slope.
        player.transform.eulerAngles = new Vector3(0, 0, 3); // on a slope
        // The bat at x 2.5 and the collectible at x 3 lie within one whip's reach. A single Fire1
        // tap both hits the bat and collects.
        EnemyHit enemy = Thing("Bat", 2.5f, 0.5f, Program.Layer.Enemy, typeof(EnemyHit)).GetComponent<EnemyHit>();
        Program.Collectible(3, 0.5f);
        Host.Frame();
        Tap("Fire1");
        Seconds(0.2f);
        Assert.True(enemy.Hit);
        Assert.Equal(1, GameManager.instance.collectibles);
        // A vine on the same spot, with the bat gone, turns the next throw into a hold. Jump lets
        // go, returns to ArmaAndSnake and hides the rope.
        IsGrabbed vine = Thing("Vine", 2.5f, 0.5f, Program.Layer.Action, typeof(IsGrabbed)).GetComponent<IsGrabbed>();
        Object.Destroy(enemy.gameObject);
        Seconds(0.2f);
        Tap("Fire1");
        Seconds(0.2f);
        Assert.IsType<SnakeHold>(player.currentState);
        Assert.True(vine.Grabbed);
        Tap("Jump");
        Assert.IsType<ArmaAndSnake>(player.currentState);
        Assert.False(vine.Grabbed);
        Assert.False(player.snakeRope.activeSelf);
    }

    [Fact]
    public void ASwingThrowHoldsNothingThatAnEarlierThrowInTheAirHit()
    {
        // The pair starts in the air at height 4 beside the vine and throws before landing. After
        // it lands and jumps, the earlier throw's hit must not produce a hold.
        IsGrabbed vine = Thing("Vine", 2.5f, 4, Program.Layer.Action, typeof(IsGrabbed)).GetComponent<IsGrabbed>();
        Thing("Ledge", 3.6f, 4, Program.Layer.Ground);
        player.transform.position = new Vector3(0, 4);
        Tap("Fire1");
        Assert.True(Until(() => player.grounded, 2));
        Seconds(0.5f);
        Tap("Jump");
        Seconds(0.2f);
        Assert.IsNotType<SnakeHold>(player.currentState);
        Assert.False(vine.Grabbed);
    }

    [Fact]
    public void TheSwingThrowLatchesOnSwingsClimbsTheSnakeAndLetsGo()
    {
        // The branch sits on the swing layer with a Leaves particle system as its child.
        GameObject branch = Thing("Branch", 5, 4.5f, Program.Layer.Swing, typeof(SwingActive), typeof(WobbleScript));
        Program.Make("Leaves", 5, 4.5f, "Untagged", 0, typeof(ParticleSystem)).transform.parent = branch.transform;
        // Jump is held, and SetSnakeRope is sent by message to start the swing throw. Holding Jump
        // keeps the swing; releasing it later lets go.
        Host.Press("Jump");
        Host.Frame(2);
        Host.Send(player.gameObject, "SetSnakeRope");
        Assert.True(Until(() => player.currentState is SnakeSwinging, 1));
        // Latching turns on the branch's swing and wobble and plays its leaves. The arma joint
        // hangs from the last snake part.
        Assert.True(branch.GetComponent<SwingActive>().active && branch.GetComponent<WobbleScript>().active);
        Assert.True(branch.GetComponentInChildren<ParticleSystem>().isPlaying);
        GameObject[] parts = player.climbArray.snakeParts;
        Assert.Same(parts[parts.Length - 1].GetComponent<Rigidbody2D>(), player.armaJoint.connectedBody);
        // Pushing right for a second carries the pair more than 1 past the rope's x. With the axis
        // released it swings back past that x within 100 frames.
        float pivot = player.snakeRope.transform.position.x;
        Host.SetAxis("Horizontal", 1);
        Seconds(1);
        Assert.True(player.transform.position.x > pivot + 1);
        Host.SetAxis("Horizontal", 0);
        Assert.True(Until(() => player.transform.position.x < pivot, 2));
        // Climbing up for 10 frames moves the joint to the first snake part.
        Host.SetAxis("Vertical", 1);
        Seconds(0.2f);
        Assert.Same(parts[0].GetComponent<Rigidbody2D>(), player.armaJoint.connectedBody);
        // Letting go of Jump returns to ArmaAndSnake within 60 frames and switches the branch's
        // swing and wobble off.
        Host.Release("Jump");
        Seconds(1.2f);
        Assert.IsType<ArmaAndSnake>(player.currentState);
        Assert.False(branch.GetComponent<SwingActive>().active || branch.GetComponent<WobbleScript>().active);
    }

    [Fact]
    public void TheLauncherShootsTheBallWhichRollsJumpsAndUncurlsToWalkClimbAndRejoin()
    {
        // Fire2 readies the launcher and shows the snake. Jump fires the ball upward faster than
        // 10 and makes the player invulnerable.
        Tap("Fire2");
        Assert.IsType<ArmadilloLauncher>(player.currentState);
        Assert.True(player.snake.activeSelf);
        Tap("Jump");
        Assert.IsType<ArmadilloBall>(player.currentState);
        Assert.True(player.rigi.velocity.y > 10 && GameManager.instance.invulnerable);
        Seconds(2);
        Host.SetAxis("Horizontal", 1);
        Seconds(0.5f);
        Assert.True(player.rigi.velocity.x > 2);
        // The ball can jump again while rolling. Steering left for up to 300 frames brings its
        // horizontal speed to 5 or less before Fire1 uncurls it.
        Tap("Jump");
        Assert.True(player.rigi.velocity.y > 5);
        Host.SetAxis("Horizontal", -1);
        for (int i = 0; i < 300 && player.rigi.velocity.x > 5; i++) Host.Frame();
        Host.SetAxis("Horizontal", 0);
        Tap("Fire1");
        // Uncurled, the armadillo plays its solo animation and loses invulnerability.
        Assert.IsType<Armadillo>(player.currentState);
        Assert.True(player.animator.GetBool("solo") && !GameManager.instance.invulnerable);
        // The vine is placed 3 ahead with climb points at heights 0.5 and 5. Walking right for up
        // to 100 frames reaches it, and pushing up enters ArmadilloSoloClimb.
        float x = player.transform.position.x + 3;
        GameObject vine = Program.Make("Vine", x, 3, "Untagged", 0, typeof(ClimbScript));
        vine.Box<BoxCollider2D>(1, 6, true);
        vine.GetComponent<ClimbScript>().points = new[] { Program.Make("Bottom", x, 0.5f).transform, Program.Make("Top", x, 5).transform };
        Host.SetAxis("Horizontal", 1);
        for (int i = 0; i < 100 && !player.climbable; i++) Host.Frame();
        Host.SetAxis("Horizontal", 0);
        Host.SetAxis("Vertical", 1);
        Host.Frame();
        Assert.IsType<ArmadilloSoloClimb>(player.currentState);
        // Climbing for up to 50 frames ends back in Armadillo at the top point, y 5 to one decimal
        // place.
        for (int i = 0; i < 50 && player.currentState is ArmadilloSoloClimb; i++) Host.Frame();
        Host.SetAxis("Vertical", 0);
        Assert.IsType<Armadillo>(player.currentState);
        Assert.Equal(5, player.transform.position.y, 1);
        // Walking left for up to 400 frames rejoins the snake: ArmaAndSnake again, with the solo
        // animation off and the snake hidden.
        Host.SetAxis("Horizontal", -1);
        for (int i = 0; i < 400 && player.currentState is Armadillo; i++) Host.Frame();
        Assert.IsType<ArmaAndSnake>(player.currentState);
        Assert.False(player.animator.GetBool("solo") || player.snake.activeSelf);
    }

    [Fact]
    public void ALeafSpringLaunchesThePlayerAfterEnoughPullsWhileHeld()
    {
        GameObject stem = Program.Make("Stem", 2.5f, 0.5f);
        // The leaf is parented under a stem and carries IsGrabbed, an animator and LeafSpring with
        // a launch direction of (0, 20).
        GameObject leaf = Thing("Leaf", 2.5f, 0.5f, Program.Layer.Action, typeof(IsGrabbed), typeof(AudioSource), typeof(Animator), typeof(LeafSpring));
        leaf.transform.parent = stem.transform;
        leaf.GetComponent<LeafSpring>().Set("direction", new Vector2(0, 20)).button = new GameObject("Button");
        Host.Frame();
        // The first Fire1 grabs the leaf. Ten more pulls keep the hold and set onePull.
        Tap("Fire1");
        Seconds(0.2f);
        Assert.IsType<SnakeHold>(player.currentState);
        for (int i = 0; i < 10; i++) Tap("Fire1");
        Assert.IsType<SnakeHold>(player.currentState);
        Assert.True(player.animator.GetBool("onePull"));
        // The twelfth Fire1 in all releases the leaf and launches the player upward faster than
        // 10. The next frame is back in ArmaAndSnake.
        Tap("Fire1");
        Assert.False(leaf.GetComponent<IsGrabbed>().Grabbed);
        Assert.True(player.rigi.velocity.y > 10);
        Host.Frame();
        Assert.IsType<ArmaAndSnake>(player.currentState);
    }
}
