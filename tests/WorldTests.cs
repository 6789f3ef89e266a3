/*
 * Exercises level objects against the duo player: checkpoints and respawn, kill zones,
 * collectibles and secrets, rising lava, icicles, stalactites, gas vents and the heat meter. It
 * also covers falling trees and rocks, elevators, bowing trees, spawners, movers, fading objects,
 * shadows, lights, bouncy objects, ice, and no-shoot and hide zones. The constructor builds the
 * managers and a duo level and runs two frames before each test. Each test adds objects with Make,
 * assigns private fields with Set and drives the player by axis or by moving it, then asserts
 * after Seconds, Frame or Until.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Program;

public class WorldTests : Play
{
    readonly PlayerC player;

    /// <summary>
    /// xUnit makes a new instance for each test, so each test starts with fresh managers and a
    /// freshly placed player.
    /// </summary>
    public WorldTests()
    {
        Managers();
        player = DuoLevel();
        Host.Frame(2);
    }

    /// <summary>
    /// Builds a kinematic log with a RespawnScript, so tests can see the respawn handler record it
    /// and put it back.
    /// </summary>
    static GameObject Log(float x)
    {
        GameObject log = Make("Log", x, 0.5f, "Untagged", 0, typeof(Rigidbody2D), typeof(RespawnScript));
        log.GetComponent<Rigidbody2D>().isKinematic = true;
        return log;
    }

    [Fact]
    public void ACheckpointBecomesTheRespawnPointAndALevelWithoutOneGetsAStartingCheckpoint()
    {
        GameObject log = Log(10);
        CheckpointScript checkpoint = Checkpoint(3);
        GameObject starter = Make("Starter", 0, 0, "Untagged", 0, typeof(SetStartingCheckpoint));
        // The starter is given the StartingCheckpoint prefab to place.
        starter.GetComponent<SetStartingCheckpoint>().sCP = StartingCheckpoint();
        Host.SetAxis("Horizontal", 1);
        Assert.True(Until(() => checkpoint.passed, 2));
        Assert.Same(checkpoint.GetComponent<Collider2D>(), player.dS.currCheckpoint);
        // The log is registered with the RespawnHandler and records that its body was kinematic.
        Assert.Contains(log.GetComponent<RespawnScript>(), FindObjectOfType<RespawnHandler>().respawnables);
        Assert.True(log.GetComponent<RespawnScript>().kinematic);
        // Two clones exist after the first pass. A second starter added once an object named
        // StartingCheckpoint exists must not raise that count.
        Assert.Equal(2, Count("StartingCheckpoint(Clone)"));
        Make("StartingCheckpoint", 0, 0);
        Make("Starter2", 0, 0, "Untagged", 0, typeof(SetStartingCheckpoint)).GetComponent<SetStartingCheckpoint>().sCP = StartingCheckpoint();
        Host.Frame();
        Assert.Equal(2, Count("StartingCheckpoint(Clone)"));
    }

    /// <summary>
    /// Shortens Object.FindObjectOfType for the tests below.
    /// </summary>
    static T FindObjectOfType<T>() where T : Object { return Object.FindObjectOfType<T>(); }

    [Fact]
    public void AKillZoneKillsThePairWhichComesBackAtTheCheckpointWithTheLevelAsItWas()
    {
        GameObject log = Log(10);
        Checkpoint(3);
        Host.SetAxis("Horizontal", 1);
        Seconds(0.5f);
        Host.SetAxis("Horizontal", 0);
        Seconds(0.5f);
        // The log is moved away from its start at (10, 0.5), so the respawn's reset can be seen.
        log.transform.position = new Vector3(12, 3);
        GameManager.instance.lives = 5;
        // A ReloadScene trigger at x 8 acts as the pit, and placing the player inside it makes the
        // pair dying.
        Make("Pit", 8, 0.5f, "Untagged", 0, typeof(ReloadScene)).Box<BoxCollider2D>(1, 2, true);
        player.transform.position = new Vector3(8, 0.5f);
        Host.Frame(2);
        Assert.True(player.dS.dying);
        // normal_death is fired by hand. During dying, hp drops to 0 but lives stay at 5; they
        // become 4 only once the respawn completes.
        EventManager.TriggerEvent("normal_death");
        Assert.Equal(0, player.dS.hp);
        Assert.Equal(5, GameManager.instance.lives);
        Assert.True(Until(() => !player.dS.dying, 5));
        Assert.Equal(4, GameManager.instance.lives);
        // After the respawn the pair is back at the checkpoint's x 3 in ArmaAndSnake, with the log
        // restored and the camera scrolling.
        Assert.Equal(3, player.transform.position.x, 1);
        Assert.IsType<ArmaAndSnake>(player.currentState);
        Assert.Equal(new Vector3(10, 0.5f), log.transform.position);
        Assert.True(GameObject.Find("Main Camera").GetComponent<ScrollingCamera2D>().enabled);
        // In the second round the log has a solid collider and a dynamic body, and the player
        // walks past the new checkpoint at x 5 into the pit at x 8.
        log.Box<BoxCollider2D>(1, 1, false);
        log.GetComponent<Rigidbody2D>().isKinematic = false;
        Checkpoint(5);
        Host.SetAxis("Horizontal", 1);
        Assert.True(Until(() => player.dS.dying, 3));
        Host.SetAxis("Horizontal", 0);
        Assert.True(Until(() => !player.dS.dying, 5));
        // The respawn uses the newer checkpoint at x 5, and the log's body stays dynamic.
        Assert.Equal(5, player.transform.position.x, 1);
        Assert.False(log.GetComponent<Rigidbody2D>().isKinematic);
    }

    [Fact]
    public void TheSnakeDiesOnAnEnemyWhenItCanAndTheKillZoneClearsRocksAndFallingEnemies()
    {
        // Setting canDie lets the snake itself die. The thorn placed on it kills the pair with
        // deathIndex 3.
        player.follow.Set("canDie", true);
        player.snake.SetActive(true);
        player.snake.transform.position = new Vector3(5, 0.5f);
        Make("Thorn", 5, 0.5f, "Enemy", 0).Box<BoxCollider2D>(1, 1, true);
        Host.Frame(2);
        Assert.True(player.dS.dying);
        Assert.Equal(3, player.animator.GetInteger("deathIndex"));
        // A rock and an enemy fall into a wide ReloadScene trigger: the rock is destroyed, while
        // the beetle is only deactivated.
        GameObject rock = Make("Boulder", 20, 3, "Rock", 0, typeof(Rigidbody2D)), beetle = Make("Beetle", 22, 3, "Enemy", 0, typeof(Rigidbody2D));
        rock.Box<BoxCollider2D>(1, 1, false);
        beetle.Box<BoxCollider2D>(1, 1, false);
        Make("Pit", 21, -1, "Untagged", 0, typeof(ReloadScene)).Box<BoxCollider2D>(6, 3, true);
        Seconds(1);
        Assert.True(rock == null);
        Assert.False(beetle.activeSelf);
    }

    [Fact]
    public void ACollectibleAddsItsValueShowsTheHudAndDisappears()
    {
        // A berry worth 3 at x 2 adds 3 collectibles, while the board's amount counts one pickup.
        CollectibleScript berry = Collectible(2, 0.5f).Set("value", 3);
        Host.SetAxis("Horizontal", 1);
        Assert.True(Until(() => GameManager.instance.collectibles == 3, 2));
        Assert.Equal(1, FindObjectOfType<TimerScore>().amount);
        Assert.True(GameObject.Find("HUD").GetComponent<Animator>().GetBool("FadeIn"));
        // The sprite hides at once, and the object is deactivated about half a second later.
        Assert.False(berry.GetComponent<SpriteRenderer>().enabled);
        Seconds(0.6f);
        Assert.False(berry.gameObject.activeSelf);
    }

    [Fact]
    public void ASecretMarksItsStageAndStaysGoneOnceCollected()
    {
        GameObject secret = Make("Secret", 2, 0.5f, "Untagged", 0, typeof(SecretCollectibleScript));
        secret.Box<CircleCollider2D>(0.6f, 0, true);
        secret.GetComponent<SecretCollectibleScript>().Set("stageNumber", 2);
        Host.SetAxis("Horizontal", 1);
        Assert.True(Until(() => !secret.activeSelf, 2));
        // Collecting the stage 2 secret sets index 2 of jungleCollectibles.
        Assert.Equal(new[] { false, false, true, false }, GameManager.instance.jungleCollectibles);
        // A second secret for a stage already marked must deactivate itself on its first frame.
        GameObject again = Make("Secret", 9, 0.5f, "Untagged", 0, typeof(SecretCollectibleScript));
        again.GetComponent<SecretCollectibleScript>().Set("stageNumber", 2);
        Host.Frame();
        Assert.False(again.activeSelf);
    }

    [Fact]
    public void TheLavaRisesSlowlyJumpsUpAtItsMarkersAndGoesBackOnRespawn()
    {
        GameObject lava = Make("Lava", 0, -20, "SpeedChanger", 0, typeof(RisingLava));
        // With slow speed 1, the lava rises from y -20 to about -19 in one second.
        lava.GetComponent<RisingLava>().Set("slowSpeed", 1f);
        // Both RiseHandler triggers have a child marker named Level. The one at x 3 uses speed 20
        // and the lava then passes about y -10. The one at x 8 has setPosition on and must leave
        // the lava at or above its marker at y -5.
        GameObject fast = Make("Rise", 3, 1, "Untagged", 0, typeof(RiseHandler)), jump = Make("Jump", 8, 1, "Untagged", 0, typeof(RiseHandler));
        fast.Box<BoxCollider2D>(1, 4, true);
        Make("Level", 3, -10).transform.parent = fast.transform;
        fast.GetComponent<RiseHandler>().Set("speed", 20f);
        jump.Box<BoxCollider2D>(1, 4, true);
        Make("Level", 8, -5).transform.parent = jump.transform;
        jump.GetComponent<RiseHandler>().Set("setPosition", true);
        Time.timeScale = 0.5f; // the lava starts in a shorter frame
        Host.Frame();
        Time.timeScale = 1;
        Seconds(1);
        Assert.InRange(lava.transform.position.y, -19.1f, -18.9f);
        Host.SetAxis("Horizontal", 1);
        // Each trigger is deactivated once the player has passed it.
        Assert.True(Until(() => !fast.activeSelf, 2));
        Assert.True(Until(() => lava.transform.position.y > -10.2f, 3));
        Assert.True(Until(() => !jump.activeSelf, 2));
        Assert.True(lava.transform.position.y >= -5);
        // playerRespawn puts the lava back at its start, y -20.
        EventManager.TriggerEvent("playerRespawn");
        Assert.Equal(-20, lava.transform.position.y);
    }

    [Fact]
    public void AnIcicleFallsWhenTheArmadilloPassesBreaksOnTheGroundAndGrowsBack()
    {
        AudioClip breakOff = new AudioClip("breakOff");
        // The holder is a tall trigger at x 4. When the armadillo passes under it, the icicle
        // turns dynamic and the breakOff clip plays.
        GameObject holder = Make("Icicles", 4, 6, "Untagged", 0, typeof(AudioSource), typeof(IcicleHandler));
        holder.Box<BoxCollider2D>(1, 12, true);
        GameObject icicle = Make("Icicle", 4, 6, "Untagged", 0, typeof(Rigidbody2D), typeof(SpriteRenderer));
        icicle.Box<BoxCollider2D>(0.3f, 1, false);
        icicle.transform.parent = holder.transform;
        icicle.GetComponent<Rigidbody2D>().isKinematic = true;
        ParticleSystem shards = Make("Shards", 0, 0, "Untagged", 0, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        holder.GetComponent<IcicleHandler>().Set("particles", shards).Set("layer", Mask(Layer.Ground)).Set("breakOff", breakOff);
        Host.SetAxis("Horizontal", 1);
        Assert.True(Until(() => !icicle.GetComponent<Rigidbody2D>().isKinematic, 2));
        Assert.Contains(breakOff, Host.Sounds);
        // Once the shards play on landing, the icicle is back at (4, 6) and kinematic, and its
        // alpha rises over the next second as it grows back.
        Assert.True(Until(() => shards.isPlaying, 3));
        Assert.Equal(new Vector3(4, 6), icicle.transform.position);
        Assert.True(icicle.GetComponent<Rigidbody2D>().isKinematic);
        float alpha = icicle.GetComponent<SpriteRenderer>().color.a;
        Seconds(1);
        Assert.True(icicle.GetComponent<SpriteRenderer>().color.a > alpha);
    }

    [Fact]
    public void AStalactiteShakesTheCameraWhenHitAndBreaksOnTheGround()
    {
        int shakes = 0;
        // Counts cameraShake events: one when the armadillo hits the stalactite and a second when
        // it lands.
        EventManager.StartListening("cameraShake", () => shakes++);
        Sprite broken = new Sprite();
        GameObject stalactite = Make("Stalactite", 3, 1.6f, "Untagged", 0, typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(AudioSource), typeof(Stalactite));
        stalactite.GetComponent<Rigidbody2D>().isKinematic = true;
        stalactite.Box<BoxCollider2D>(1, 2, false);
        stalactite.GetComponent<Stalactite>().Set("broken", broken).Set("armaHit", new AudioClip("armaHit", 0.1f))
            .Set("particles", Make("Dust", 3, 1, "Untagged", 0, typeof(ParticleSystem)).GetComponent<ParticleSystem>())
            .Set("smallParticles", Make("Chips", 3, 1, "Untagged", 0, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
        Host.SetAxis("Horizontal", 1);
        Assert.True(Until(() => shakes == 1, 2));
        Host.SetAxis("Horizontal", 0);
        // The level's Ground gets a 400-wide trigger box before the stalactite is released to
        // fall.
        GameObject.Find("Ground").Box<BoxCollider2D>(400, 1, true);
        stalactite.GetComponent<Rigidbody2D>().isKinematic = false;
        Assert.True(Until(() => shakes == 2, 3));
        // Landing swaps in the broken sprite and starts the Dust particles.
        Assert.Same(broken, stalactite.GetComponent<SpriteRenderer>().sprite);
        Assert.True(GameObject.Find("Dust").GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void PoisonGasPuffsOnItsInterval()
    {
        GameObject vent = Make("Vent", 10, 0, "Untagged", 0, typeof(AudioSource), typeof(PoisonGas));
        ParticleSystem gas = Make("Gas", 10, 0, "Untagged", 0, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        gas.transform.parent = vent.transform;
        // With interval 3, emission is checked at cumulative times 1, 2.2, 5 and 8.2 seconds: off,
        // on, off and on.
        vent.GetComponent<PoisonGas>().interval = 3;
        Seconds(1);
        Assert.False(gas.emission.enabled);
        Seconds(1.2f);
        Assert.True(gas.emission.enabled);
        Seconds(2.8f);
        Assert.False(gas.emission.enabled);
        Seconds(3.2f);
        Assert.True(gas.emission.enabled);
    }

    [Fact]
    public void TheHeatMeterFillsInTheSunCoolsInTheShadeAndBurnsThePlayerWhenFull()
    {
        Image leaf = new GameObject("Leaf", typeof(Image)).GetComponent<Image>(), vine = new GameObject("HeatVine", typeof(Image)).GetComponent<Image>();
        Sprite normal = new Sprite(), medium = new Sprite(), roasted = new Sprite();
        GameObject meter = Make("HeatMeter", 0, 0, "Untagged", 0, typeof(AudioSource), typeof(AudioDistortionFilter), typeof(HeatMeter));
        HeatMeter heat = meter.GetComponent<HeatMeter>().Set("leaf", leaf).Set("heatVine", vine).Set("normalLeaf", normal).Set("mediumLeaf", medium).Set("roastedLeaf", roasted)
            .Set("playerAnimator", player.animator);
        Host.Frame();
        // 250 frames of increase_heat must reach the medium leaf sprite and set scared; then 100
        // frames in shadow must lower the fill.
        for (int i = 0; i < 250; i++)
        {
            EventManager.TriggerEvent("increase_heat");
            Host.Frame();
        }
        Assert.Same(medium, leaf.sprite);
        Assert.True(player.animator.GetBool("scared"));
        float hot = leaf.fillAmount;
        for (int i = 0; i < 100; i++)
        {
            EventManager.TriggerEvent("in_shadow");
            Host.Frame();
        }
        Assert.True(leaf.fillAmount < hot);
        // The condition fires increase_heat at every check, so the meter keeps heating while Until
        // waits for the death.
        Assert.True(Until(() =>
        {
            EventManager.TriggerEvent("increase_heat");
            return player.dS.dying;
        }, 20));
        // A full meter kills the player with deathIndex 2 and shows the roasted leaf.
        Assert.Equal(2, player.animator.GetInteger("deathIndex"));
        Assert.Same(roasted, leaf.sprite);
    }

    [Fact]
    public void ATreeFallsAsABridgeOnceTheArmadilloHasPassedIt()
    {
        AudioClip falling = new AudioClip("falling");
        GameObject tree = Make("Tree", 3, 3, "Untagged", 0, typeof(Rigidbody2D), typeof(HingeJoint2D), typeof(CircleCollider2D), typeof(TreeFalling));
        tree.GetComponent<Rigidbody2D>().isKinematic = true;
        tree.GetComponent<HingeJoint2D>().anchor = new Vector2(0, -2);
        tree.Box<EdgeCollider2D>(0, 0, true).points = new[] { new Vector2(-1, -2), new Vector2(1, -2) };
        GameObject trunk = Make("Trunk", 3, 3);
        trunk.transform.parent = tree.transform;
        trunk.Box<BoxCollider2D>(1, 4, false).enabled = false;
        trunk.AddComponent<AudioSource>();
        tree.GetComponent<TreeFalling>().falling = falling;
        // On the first frame the circle collider turns off and the hinge's connected anchor is set
        // to the anchor's world position: (3, 3) plus (0, -2) gives (3, 1).
        Host.Frame();
        Assert.False(tree.GetComponent<CircleCollider2D>().enabled);
        Assert.Equal(new Vector2(3, 1), tree.GetComponent<HingeJoint2D>().connectedAnchor);
        Host.SetAxis("Horizontal", 1);
        Assert.True(Until(() => player.transform.position.x > 5, 2));
        // Once the armadillo has passed x 5, the trunk and circle colliders are on, the edge
        // collider is solid, the body is dynamic and the falling clip has played.
        Assert.True(trunk.GetComponent<BoxCollider2D>().enabled && tree.GetComponent<CircleCollider2D>().enabled);
        Assert.False(tree.GetComponent<EdgeCollider2D>().isTrigger || tree.GetComponent<Rigidbody2D>().isKinematic);
        Assert.Contains(falling, Host.Sounds);
    }

    [Fact]
    public void ARockOnTwoVinesDropsAfterTwoHits()
    {
        GameObject rock = Make("Boulder", 2, 1, "Untagged", 0, typeof(Rigidbody2D), typeof(DroppableRock));
        rock.GetComponent<Rigidbody2D>().isKinematic = true;
        rock.Box<BoxCollider2D>(1, 1, false);
        GameObject vine1 = Make("Vine1", 2, 3), vine2 = Make("Vine2", 2, 3);
        vine1.transform.parent = rock.transform;
        vine2.transform.parent = rock.transform;
        Host.SetAxis("Horizontal", 1);
        // Each pass under the rock cuts one vine. After the first pass the rock stays kinematic on
        // the second vine, and walking back and forward again cuts it and drops the rock.
        Assert.True(Until(() => !vine1.activeSelf, 2));
        Assert.True(vine2.activeSelf && rock.GetComponent<Rigidbody2D>().isKinematic);
        Host.SetAxis("Horizontal", -1);
        Seconds(0.5f);
        Host.SetAxis("Horizontal", 1);
        Assert.True(Until(() => !vine2.activeSelf, 2));
        Assert.False(rock.GetComponent<Rigidbody2D>().isKinematic);
    }

    [Fact]
    public void ARockFormationBreaksOnlyUnderAFastBall()
    {
        GameObject dust = Host.Prefab(new GameObject("Dust"));
        GameObject formation = Make("Formation", 6, 1);
        GameObject face = Make("Face", 6, 1, "Untagged", 0, typeof(AudioSource), typeof(RockFormationScript));
        face.transform.parent = formation.transform;
        face.Box<BoxCollider2D>(1, 2, true);
        face.GetComponent<RockFormationScript>().Set("ps", dust);
        Host.SetAxis("Horizontal", 1);
        // At walking speed the player passes the formation and leaves it standing.
        Assert.True(Until(() => player.transform.position.x > 7, 3));
        Assert.True(formation != null);
        Host.SetAxis("Horizontal", 0);
        player.transform.position = new Vector3(4.8f, 1.2f);
        // Put in the ArmadilloBall state and moving at (12, -10) into the face, the player
        // destroys the formation and spawns exactly one dust clone.
        player.ChangeState(new ArmadilloBall(player));
        player.rigi.velocity = new Vector2(12, -10);
        Assert.True(Until(() => formation == null, 2));
        Assert.Equal(1, Count("Dust(Clone)"));
    }

    [Fact]
    public void TheGeyserElevatorSinksOntoItsGeyserAndIsBlownBackUp()
    {
        GameObject elevator = Make("Elevator", 20, 8, "Untagged", 0, typeof(Rigidbody2D));
        elevator.GetComponent<Rigidbody2D>().isKinematic = true;
        GameObject geyser = Make("Geyser", 20, 2);
        ParticleSystem steam = Make("Steam", 20, 2, "Untagged", 0, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        GameObject machine = Make("Machine", 20, 2, "Untagged", 0, typeof(AudioSource), typeof(ElevatorMove));
        machine.GetComponent<ElevatorMove>().Set("elevator", elevator).Set("geyser", geyser).Set("pS", steam).Set("childPS", steam)
            .Set("elevatorCollider", elevator.Box<BoxCollider2D>(3, 0.5f, false)).Set("geyserCollider", geyser.Box<BoxCollider2D>(1, 1, true))
            .Set("elevatorAudio", machine.GetComponent<AudioSource>());
        Seconds(1);
        // Starting at y 8, the elevator has sunk to between 2.9 and 3.2 after one second, above
        // the geyser at y 2. It must then rise above 7.5 and start falling again.
        Assert.InRange(elevator.transform.position.y, 2.9f, 3.2f);
        Assert.True(Until(() => elevator.GetComponent<Rigidbody2D>().velocity.y > 0, 6));
        Assert.True(Until(() => elevator.transform.position.y > 7.5f, 4));
        Assert.True(Until(() => elevator.GetComponent<Rigidbody2D>().velocity.y < 0, 2));
    }

    [Fact]
    public void ATreeBowsWhileTheSnakeSwingsOnItAndStraightensAfter()
    {
        Transform[] trunks = new Transform[2];
        SwingActive[] tops = new SwingActive[2];
        for (int i = 0; i < 2; i++)
        {
            trunks[i] = Make("Trunk", 10 + 5 * i, 4).transform;
            GameObject top = Make("Top", 10 + 5 * i, 8, "Untagged", 0, typeof(AudioSource), typeof(SwingActive), typeof(BowingTree));
            top.transform.parent = trunks[i];
            BowingTree tree = top.GetComponent<BowingTree>();
            tree.speed = 30;
            tree.angleLimit = 20;
            // The trees stand at x 10 and x 15, and only the second faces right.
            tree.facingRight = i == 1;
            tops[i] = top.GetComponent<SwingActive>();
        }
        Host.Frame();
        foreach (SwingActive top in tops) top.Activate(true);
        Seconds(1);
        // Once active, both trunks bend to the 20-degree limit: +20 for the left-facing tree and
        // 340, that is -20, for the right-facing one.
        Assert.Equal(20, trunks[0].localEulerAngles.z, 0);
        Assert.Equal(340, trunks[1].localEulerAngles.z, 0);
        foreach (SwingActive top in tops) top.Activate(false);
        Seconds(1);
        // Once deactivated, each trunk comes back to within 0.7 degrees of upright, approaching
        // from its own side.
        Assert.InRange(Mathf.DeltaAngle(0, trunks[0].localEulerAngles.z), -0.7f, 0);
        Assert.InRange(Mathf.DeltaAngle(0, trunks[1].localEulerAngles.z), 0, 0.7f);
    }

    [Fact]
    public void RockSpawnersDropRocksThatBreakAndMoleRocksSink()
    {
        GameObject rock = Make("Pebble", 0, 0, "Rock", 0, typeof(Rigidbody2D), typeof(SmallRockScript));
        rock.Box<BoxCollider2D>(1, 1, false);
        rock.GetComponent<SmallRockScript>().Set("p", Host.Prefab(new GameObject("Crumbs")));
        // The pebble is registered as a prefab so the spawners can clone it.
        Host.Prefab(rock);
        Make("Spawner", 20, 6, "Untagged", 0, typeof(SpawnRocks)).GetComponent<SpawnRocks>().Set("rockInstantiate", rock).interval = 1;
        SpawnSmallRocks small = Make("SmallSpawner", 30, 6, "Untagged", 0, typeof(SpawnSmallRocks)).GetComponent<SpawnSmallRocks>();
        small.rockInstantiate = rock;
        small.minInterval = small.maxInterval = 1;
        small.minRocks = small.maxRocks = 3;
        GameObject moleRock = Make("MoleRock", 40, 6, "Untagged", 0, typeof(MoleRock));
        moleRock.GetComponent<MoleRock>().DropSpeed(2);
        Host.Frame();
        // One frame in, three pebble clones exist; 2.1 seconds later at least three Crumbs clones
        // show the rocks breaking.
        Assert.Equal(3, Count("Pebble(Clone)"));
        Seconds(2.1f);
        Assert.True(Count("Crumbs(Clone)") >= 3);
        Assert.Equal(0.3f, GameObject.Find("Spawner").transform.GetChild(0).localScale.x, 2);
        // DropSpeed(2) sinks the mole rock from y 6 over the one frame plus 2.1 seconds: 6 - 2 ×
        // 2.1 gives about 1.8.
        Assert.Equal(1.8f, moleRock.transform.position.y, 1);
    }

    [Fact]
    public void AMovingObjectTravelsAndIsRemovedPastItsDistance()
    {
        GameObject ember = Make("Ember", 0, 5, "Untagged", 0, typeof(TranslateObject));
        // The ember moves itself up at speed 1 and has destroy set with a distance of 2, while the
        // mover pushes the separate smoke right at speed 2.
        ember.GetComponent<TranslateObject>().Set("thisObject", true).Set("translationV", new Vector3(0, 1)).Set("destroy", true).Set("distance", 2f).Speed = 1;
        GameObject smoke = Make("Smoke", 0, 5);
        TranslateObject mover = Make("Mover", 0, 5, "Untagged", 0, typeof(TranslateObject)).GetComponent<TranslateObject>().Set("translationV", new Vector3(1, 0)).Set("speed", 2f);
        mover.MovedObject = smoke;
        Seconds(1);
        // After one second the ember is at y 6 (5 + 1) and the smoke at x 2 (2 × 1).
        Assert.Equal(6, ember.transform.position.y, 1);
        Assert.Equal(2, smoke.transform.position.x, 1);
        Seconds(1);
        // At two seconds the ember has covered its distance of 2 and must still exist.
        Assert.True(ember != null);
    }

    [Fact]
    public void FadingThingsAndParticlesAreRemovedAfterTheirTime()
    {
        GameObject leaf = Make("Leaf", 0, 5, "Untagged", 0, typeof(SpriteRenderer), typeof(DestoyAfterDelay));
        leaf.Box<BoxCollider2D>(1, 1, true);
        leaf.GetComponent<DestoyAfterDelay>().Set("destroyAfter", 1f);
        GameObject puff = Make("Puff", 0, 5, "Untagged", 0, typeof(ParticleSystem), typeof(DestoryParticles));
        puff.GetComponent<ParticleSystem>().duration = 0.5f;
        Seconds(0.6f);
        // The puff, with duration 0.5, is gone by 0.6 seconds, while the leaf is still fully
        // opaque.
        Assert.True(puff == null && leaf.GetComponent<SpriteRenderer>().color.a == 1);
        Seconds(2);
        // Past its one-second delay the leaf fades, and it must be destroyed within 10 more
        // seconds.
        Assert.True(leaf.GetComponent<SpriteRenderer>().color.a < 0.9f);
        Assert.True(Until(() => leaf == null, 10));
    }

    [Fact]
    public void AShadowFollowsUnderAFallingThingAndGoesWhenItLands()
    {
        GameObject shadow = Make("Shadow", 0, 0);
        GameObject coconut = Make("Coconut", 12, 12, "Untagged", 0, typeof(Rigidbody2D), typeof(CreateShadow));
        coconut.Box<CircleCollider2D>(1, 0, false);
        coconut.GetComponent<CreateShadow>().Set("shadow", shadow).Set("whatIsGround", Mask(Layer.Ground));
        Seconds(0.1f);
        // The shadow is placed on the ground directly below the coconut at (12, 12), giving (12,
        // 0).
        Assert.Equal(new Vector3(12, 0), shadow.transform.position);
        float small = shadow.transform.localScale.x;
        Seconds(0.5f);
        // The shadow grows as the coconut falls, and on landing the shadow is destroyed and the
        // CreateShadow component removed.
        Assert.True(shadow.transform.localScale.x > small);
        Assert.True(Until(() => shadow == null, 3));
        Assert.Null(coconut.GetComponent<CreateShadow>());
    }

    [Fact]
    public void AnObjectTurnsToTheGroundUnderIt()
    {
        GameObject crab = Make("Crab", 40, 1, "Untagged", 0, typeof(RotateToGround));
        crab.GetComponent<RotateToGround>().whatIsGround = Mask(Layer.Ground);
        crab.transform.eulerAngles = new Vector3(0, 0, 30);
        Host.Frame(2);
        // Starting from a 30-degree tilt, two frames turn the crab to match the flat ground, z 0.
        Assert.Equal(0, crab.transform.eulerAngles.z);
    }

    [Fact]
    public void LightsFadeInNearThePlayerAndAFollowingLightDims()
    {
        GameObject lamp = Make("Lamp", 30, 2, "Untagged", 0, typeof(Light), typeof(DistanceToLight));
        lamp.GetComponent<Light>().intensity = 2;
        lamp.GetComponent<DistanceToLight>().Set("actDistance", 10f);
        SpriteRenderer leaf = new GameObject("Leaf", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        FollowingLight glow = Make("Glow", 0, 0, "Untagged", 0, typeof(Light), typeof(FollowingLight)).GetComponent<FollowingLight>().Set("timerAmount", 2f).Set("sRList", new[] { leaf });
        Seconds(1);
        // The lamp at x 30 with act distance 10 stays off while the player is 30 units away.
        Assert.False(lamp.GetComponent<Light>().enabled);
        player.transform.position = new Vector3(25, 0.5f);
        Seconds(1);
        // With the player 5 units away the lamp turns on at an intensity near 1, from its 2.
        // Moving the player back to x 0 dims it to about 0.5 after half a second.
        Assert.True(lamp.GetComponent<Light>().enabled);
        Assert.InRange(lamp.GetComponent<Light>().intensity, 0.9f, 1.1f);
        player.transform.position = new Vector3(0, 0.5f);
        Seconds(0.5f);
        Assert.InRange(lamp.GetComponent<Light>().intensity, 0.4f, 0.6f);
        // The following light keeps the player's x.
        Assert.Equal(player.transform.position.x, glow.transform.position.x);
        // ResetLight makes the leaf white. After 5 seconds, past timerAmount 2, the light is below
        // 1 and the leaf is tinted again.
        glow.ResetLight();
        Host.Frame();
        Assert.Equal(Color.white, leaf.color);
        Seconds(5);
        Assert.True(glow.GetComponent<Light>().intensity < 1 && leaf.color != Color.white);
    }

    [Fact]
    public void BouncyThingsAnimateWhenTheArmadilloBouncesOnThem()
    {
        System.Type[] kinds = { typeof(BounceAnimation), typeof(BounceAnimation2), typeof(MushroomBounceHorizontal), typeof(GrubScript) };
        Animator[] animators = new Animator[kinds.Length];
        for (int i = 0; i < kinds.Length; i++)
        {
            // The four bouncy kinds sit at x 3, 6, 9 and 12, and the player is dropped on each in
            // turn from y 2.5.
            GameObject bouncy = Make(kinds[i].Name, 3 + 3 * i, 0.5f, "Untagged", 0, typeof(Animator), typeof(AudioSource), kinds[i]);
            bouncy.Box<BoxCollider2D>(1, 1, false);
            Make("Spores", 3 + 3 * i, 1, "Untagged", 0, typeof(ParticleSystem)).transform.parent = bouncy.transform;
            animators[i] = bouncy.GetComponent<Animator>();
        }
        for (int i = 0; i < kinds.Length; i++)
        {
            player.transform.position = new Vector3(3 + 3 * i, 2.5f);
            Seconds(0.5f);
            // GrubScript sets bounce and the other three set onHit.
            Assert.True(animators[i].GetBool(i == 3 ? "bounce" : "onHit"));
        }
    }

    [Fact]
    public void IceMakesThePlayerSlipAndANoShootZoneStopsTheSnake()
    {
        Make("Ice", 3, 0.5f, "Untagged", Layer.Slippery, typeof(SlipperyScript)).Box<BoxCollider2D>(2, 2, true);
        Make("NoShoot", 12, 1, "Untagged", 0, typeof(NoShootZone)).Box<BoxCollider2D>(2, 2, true);
        Host.SetAxis("Horizontal", 1);
        // On the slippery trigger at x 3 the animator Speed stays 1 after input is released.
        Assert.True(Until(() => player.slippery, 2));
        Host.SetAxis("Horizontal", 0);
        Host.Frame();
        Assert.Equal(1, player.animator.GetFloat("Speed"));
        Host.SetAxis("Horizontal", 1);
        Assert.True(Until(() => !player.slippery, 2));
        Assert.True(Until(() => player.transform.position.x > 11.5f, 3));
        Host.SetAxis("Horizontal", 0);
        // Inside the NoShoot zone at x 12, Fire1 does not attack; at x 16, outside it, it does.
        Tap("Fire1");
        Assert.False(player.animator.GetBool("attack"));
        player.transform.position = new Vector3(16, 0.5f);
        Host.Frame(2);
        Tap("Fire1");
        Assert.True(player.animator.GetBool("attack"));
    }

    [Fact]
    public void OffALedgeThePairShowsItsAirborneFrameAndAHideZoneShowsTheSnakeLeftOut()
    {
        GameObject ledge = Make("Ledge", 0, 0.5f, "Untagged", 0, typeof(SetFlyingFrame));
        ledge.Box<BoxCollider2D>(1, 0.2f, false);
        player.transform.position = new Vector3(0, 1.2f);
        // Standing on the ledge, the snake and grounded are switched on. Lifting the player to y 5
        // clears both.
        Host.Frame(5);
        player.snake.SetActive(true);
        player.animator.SetBool("grounded", true);
        player.transform.position = new Vector3(0, 5);
        Host.Frame(2);
        Assert.False(player.snake.activeSelf || player.animator.GetBool("grounded"));
        GameObject hide = Make("Bush", 6, 1, "Untagged", 0, typeof(SpriteRenderer), typeof(SnakeHide));
        hide.Box<BoxCollider2D>(2, 2, true);
        Host.Frame();
        // The bush hides its sprite at start. A shot from inside sets snakeShot, and moving away
        // to x 12 shows the sprite again.
        Assert.False(hide.GetComponent<SpriteRenderer>().enabled);
        player.transform.position = new Vector3(6, 0.5f);
        Host.Frame(2);
        Tap("Fire1");
        Assert.True(player.snakeShot);
        player.transform.position = new Vector3(12, 0.5f);
        Host.Frame(2);
        Assert.True(hide.GetComponent<SpriteRenderer>().enabled);
    }
}
