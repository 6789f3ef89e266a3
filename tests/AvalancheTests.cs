/*
 * Builds small avalanche-level scenes with the Program helpers, runs them for a set time or until
 * a condition holds, then checks what the level's scripts did. The cases cover the timed spawns
 * and the handler's run and surf phases ending the level with a save, the countdown that ends in a
 * crash, the chaser's speed markers, the fish school's waves and the boss snowball breaking on the
 * ground.
 */
using UnityEngine;
using Xunit;
using static Program;

public class AvalancheTests : Play
{
    readonly PlayerC player;

    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts from Managers(), a fresh
    /// DuoLevel player and two frames.
    /// </summary>
    public AvalancheTests()
    {
        Managers();
        player = DuoLevel();
        Host.Frame(2);
    }

    /// <summary>
    /// The spawner stands at (x, 3) and instantiates a prefab named after prefab, so its clones are
    /// found and counted as "&lt;prefab&gt;(Clone)".
    /// </summary>
    static InstantiateObject Spawner(string eventName, string prefab, float x)
    {
        return Make(prefab + "Spawner", x, 3, "Untagged", 0, typeof(InstantiateObject)).GetComponent<InstantiateObject>()
            .Set("eventName", eventName).Set("objectInstantiate", Host.Prefab(new GameObject(prefab)));
    }

    [Fact]
    public void TheAvalancheTimetableSpawnsGoatsOwlsAndSnowThenTheSnowballAndTheNewFallEndTheLevel()
    {
        GameManager.instance.saveGame = "Save1.xml";
        LevelManager.instance.thisLevelIndex = 9;
        GameObject snowball = Make("Snowball", 30, 5, "Untagged", 0, typeof(FigureFlyingEnemy));
        snowball.GetComponent<FigureFlyingEnemy>().route = new[] { Make("S0", 30, 5).transform, Make("S1", 40, 5).transform };
        GameObject anchor = Make("CameraAnchor", 0, 2, "Untagged", 0, typeof(TranslateObject));
        GameObject platform = Make("NewPlatform", 50, 5, "Untagged", 0, typeof(Rigidbody2D));
        platform.GetComponent<Rigidbody2D>().isKinematic = true;
        InstantiateObject owls = Spawner("Owl", "Owl", 20);
        owls.gameObject.AddComponent<TranslateObject>().Set("translationV", new Vector3(-1, 0)).Set("speed", 4f);
        GameObject avalanche = Make("Avalanche", 0, 0, "Untagged", 0, typeof(AudioSource), typeof(LevelChange), typeof(MoveCameraToPoint), typeof(AvalancheHandler));
        AvalancheHandler handler = avalanche.GetComponent<AvalancheHandler>().Set("runningPhasePoint", Make("Run", 60, 0.5f).transform).Set("surfingPosition", Make("Surf", 90, 0.5f).transform)
            .Set("player", player.gameObject).Set("snowBall", snowball).Set("newPlatform", platform).Set("background1", Make("Back1", 0, 0)).Set("background2", Make("Back2", 0, 0))
            .Set("cameraAnchor", anchor).Set("scales", new GameObject[0]);
        handler.setTimer = 128;
        handler.goatInstantiate1 = Spawner("Goat1", "Goat1", 10);
        handler.goatInstantiate2 = Spawner("Goat2", "Goat2", 12);
        handler.owlInstantiate = owls;
        Spawner("Snow", "Snow", 15);
        Seconds(1.2f);
        Assert.Equal(new[] { 1, 1 }, new[] { Count("Owl(Clone)"), Count("Snow(Clone)") });
        float x = GameObject.Find("Owl(Clone)").transform.position.x;
        Seconds(0.5f);
        // TranslateObject on the owl spawner has speed 4, so 0.5 s should move the clone 4 × 0.5 =
        // 2 units left; the check rounds to one decimal place.
        Assert.Equal(x - 2, GameObject.Find("Owl(Clone)").transform.position.x, 1);
        Seconds(7);
        Assert.Equal(new[] { 1, 1 }, new[] { Count("Goat1(Clone)"), Count("Goat2(Clone)") });
        // The player must reach the Run point at x 60, and later the Surf point at x 90.
        Assert.True(Until(() => player.transform.position.x == 60, 25));
        Assert.True(Until(() => snowball.activeSelf && !GameManager.instance.paused, 10));
        Seconds(1);
        // The test raises "newFall" by hand; the checks after it expect the surf position, Back1
        // gone with Back2 left, the platform moved past x 50 and the snowball hidden.
        EventManager.TriggerEvent("newFall");
        Assert.True(Until(() => player.transform.position.x == 90, 10));
        Assert.True(GameObject.Find("Back2") != null && GameObject.Find("Back1") == null);
        Assert.True(platform.transform.position.x > 50 && !snowball.activeSelf);
        Assert.True(Until(() => GameObject.Find("Board").GetComponent<Animator>().GetBool("drop"), 110));
        // The level progress read back from the save matches the thisLevelIndex of 9 set at the
        // start.
        Assert.Equal(9, GameDataHandler.Load(System.IO.Path.Combine(saves, "Save1.xml")).levelProgress);
    }

    [Fact]
    public void TheAvalancheCountdownEndsInTheCrash()
    {
        GameObject spawner = new GameObject("RockSpawner"), world = new GameObject("CrashedWorld");
        world.SetActive(false);
        GameObject timer = Make("Countdown", 0, 0, "Untagged", 0, typeof(AvalancheTimer));
        Make("Dust", 0, 0, "Untagged", 0, typeof(ParticleSystem)).transform.parent = timer.transform;
        timer.GetComponent<AvalancheTimer>().Set("spawners", new[] { spawner }).Set("showworlds", new[] { world }).duration = 3;
        Seconds(1.5f);
        // A duration of 3 less 1.5 s leaves 1.5, which the timer reports as 2.
        Assert.Equal(2, timer.GetComponent<AvalancheTimer>().timeRemaining);
        string log = Logged(() => Seconds(0.6f));
        // By 2.1 s the countdown has run out: the spawner is destroyed and the main camera shakes.
        Assert.True(spawner == null && Camera.main.GetComponent<ScrollingCamera2D>().shaking);
        log += Logged(() => Seconds(1.1f));
        // Over both logged spans, "SHAKING" must appear on exactly one line.
        Assert.Single(log.Split('\n'), line => line == "SHAKING");
        Assert.True(world.activeSelf);
        Assert.Equal(0, Count("Dust"));
    }

    [Fact]
    public void TheChaserChangesSpeedAtTheMarkers()
    {
        GameObject chaser = Make("Chaser", 0, 10, "Untagged", 0, typeof(Rigidbody2D), typeof(ChaseSpeed));
        chaser.GetComponent<Rigidbody2D>().isKinematic = true;
        chaser.Box<BoxCollider2D>(1, 1, true);
        ChaseSpeed chase = chaser.GetComponent<ChaseSpeed>();
        chase.currentSpeed = 4;
        Make("Faster", 6, 10, "SpeedChanger", 0, typeof(ChangeChaseSpeed)).Box<BoxCollider2D>(0.2f, 2, true).GetComponent<ChangeChaseSpeed>().value = 20;
        Seconds(1.5f);
        // At 1.5 s the chaser still moves at its starting 4, so the marker's change is not applied
        // at once.
        Assert.Equal(4, chaser.GetComponent<Rigidbody2D>().velocity.x);
        Assert.True(Until(() => chase.newSpeed == 10, 3));
        Seconds(2);
        Assert.Equal(10, chaser.GetComponent<Rigidbody2D>().velocity.x);
    }

    [Fact]
    public void TheSchoolOfFishSwimsOutOnItsInterval()
    {
        GameObject fish = Make("Fish", 0, 0, "Untagged", 0, typeof(Rigidbody2D));
        fish.GetComponent<Rigidbody2D>().gravityScale = 0;
        Make("Scales", 0, 0, "Untagged", 0, typeof(SpriteRenderer)).transform.parent = fish.transform;
        Host.Prefab(fish);
        Make("School", 20, 5, "Untagged", 0, typeof(SchoolOfFish)).GetComponent<SchoolOfFish>().Set("fishInstantiate", new[] { fish, fish })
            .Set("target", new Vector2(-1, 0)).Set("speed", 5f).Set("minFish", 3f).Set("maxFish", 4f).Set("interval", 3f).Set("facing", -1f);
        Seconds(1.9f);
        Assert.Equal(0, Count("Fish(Clone)"));
        Seconds(0.2f);
        Assert.InRange(Count("Fish(Clone)"), 3, 4);
        GameObject one = GameObject.Find("Fish(Clone)");
        // Each fish swims at target (-1, 0) × speed 5, so x velocity is -5, and facing -1 gives a
        // negative x scale.
        Assert.Equal(-5, one.GetComponent<Rigidbody2D>().velocity.x);
        Assert.True(one.transform.localScale.x < 0);
        Seconds(3);
        // Another 3 s gives a second wave, so 6 to 8 fish in all.
        Assert.InRange(Count("Fish(Clone)"), 6, 8);
    }

    [Fact]
    public void TheBossSnowballBreaksOnTheGroundAndFadesAway()
    {
        GameObject snowball = Make("Snowball", 5, 6, "Untagged", 0, typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(Animator), typeof(SnowballHitGround));
        snowball.Box<CircleCollider2D>(1, 0, true);
        // The snowball falls from y 6; on breaking, "dead" is set, the body turns kinematic, the
        // collider is disabled, and the object is then destroyed.
        Assert.True(Until(() => snowball.GetComponent<Animator>().GetBool("dead"), 3));
        Assert.True(snowball.GetComponent<Rigidbody2D>().isKinematic && !snowball.GetComponent<CircleCollider2D>().enabled);
        Assert.True(Until(() => snowball == null, 4));
    }
}
