/*
 * Drives each boss fight through its phases by building, in code, the scene objects a boss
 * component reads and then stepping time while moving the player by hand. Scene objects include
 * trigger spots, route points, lava, rock prefabs and child colliders, and private fields are
 * wired by name with Set. Time advances with Frame, Seconds and Until, and animation-event
 * messages such as Jump, Rushing or CreateRock are sent with Host.Send. xUnit builds a new
 * instance for every test, so each fact starts from fresh managers, a new two-character level, two
 * settled frames and a listener that records the "cutscene" event in a shared flag. Checks read
 * animator parameters, positions and private fields such as state, hp and punchCounter, in the
 * order the fight should reach them.
 */
using UnityEngine;
using Xunit;
using static Program;

public class BossTests : Play
{
    readonly PlayerC player;
    /// <summary>
    /// Set by the "cutscene" listener and never cleared inside a test, so it records whether the
    /// ending event fired at any point before it is read.
    /// </summary>
    bool cutscene;

    public BossTests()
    {
        Managers();
        player = DuoLevel();
        // Two frames run before any listener or boss exists, so each test starts from a level
        // whose objects have already gone through their first updates.
        Host.Frame(2);
        EventManager.StartListening("cutscene", () => cutscene = true);
    }

    [Fact]
    public void TheOcelotLeavesItsTreeJumpsPunchesRushesFaintsAndRunsOffBeaten()
    {
        // Trigger box at the tree position (15.4, 7.5). The later check on x 15.4 confirms the
        // boss reached this spot, and the player stands beside it to make the boss faint.
        Make("BossSpot", 15.4f, 7.5f, "Untagged", 0, typeof(OcelotSpotHit)).Box<BoxCollider2D>(4, 2, true);
        // This object is used as a template: ResetScript receives it as a prefab, and the checks
        // below run on the "Ocelot(Clone)" instance looked up by name.
        GameObject ocelot = Make("Ocelot", 0, 0, "Boss", Layer.Enemy, typeof(Rigidbody2D), typeof(Animator), typeof(AudioSource), typeof(Health), typeof(OcelotScript));
        ocelot.Box<BoxCollider2D>(1, 1, false);
        ocelot.GetComponent<Rigidbody2D>().gravityScale = 4;
        ocelot.GetComponent<SetGrounded>().Set("whatIsGround", Mask(Layer.Ground));
        // One health point, so the single Fire1 tap at the end of the test must bring it to
        // exactly 0.
        ocelot.GetComponent<Health>().health = 1;
        // The three route points sit at x 12, 2.5 and -7, all at ground height 0.5.
        ocelot.GetComponent<OcelotScript>().Set("aClips", Clips(1)).Set("collectibles", Host.Prefab(new GameObject("Berries")))
            .Set("points", new[] { Make("Right", 12, 0.5f).transform, Make("Middle", 2.5f, 0.5f).transform, Make("Left", -7, 0.5f).transform });
        Make("Reset", 0, 1, "Untagged", 0, typeof(ResetScript)).Box<BoxCollider2D>(1, 1, true).GetComponent<ResetScript>().ocelotInstantiate = Host.Prefab(ocelot);
        Host.Frame(2);
        OcelotScript boss = GameObject.Find("Ocelot(Clone)").GetComponent<OcelotScript>();
        Animator animator = boss.GetComponent<Animator>();
        // No "active" event has been sent yet, so after five seconds the boss must still be at the
        // tree's x of 15.4, compared to one decimal place.
        Seconds(5);
        Assert.Equal(15.4f, boss.transform.position.x, 1);
        EventManager.TriggerEvent("active");
        Assert.True(Until(() => boss.jumped));
        // The Jump animation event is delivered by hand once the jumped flag is seen, and the test
        // then waits for the punch.
        Host.Send(boss.gameObject, "Jump");
        Assert.True(Until(() => animator.GetBool("attack")));
        // Holds the jumped value from the previous poll, so Jump is sent once on each
        // false-to-true change of boss.jumped instead of on every frame the flag stays true. The
        // loop ends when goRush is set, with a 30-second limit.
        bool jumped = false;
        Assert.True(Until(() =>
        {
            if (boss.jumped && !jumped) Host.Send(boss.gameObject, "Jump");
            jumped = boss.jumped;
            return animator.GetBool("goRush");
        }, 30));
        // The player is moved far left to x -20 before Rushing is sent. The boss must then end in
        // the Tree state at an x above 11, back on the right side.
        player.transform.position = new Vector3(-20, 0.5f);
        Host.Send(boss.gameObject, "Rushing");
        Assert.True(Until(() => Field<object>(boss, "state").ToString() == "Tree"));
        Assert.True(boss.transform.position.x > 11);
        Host.Send(boss.gameObject, "Jump");
        // Invincibility has to end within two seconds of the final Jump before the faint can be
        // triggered.
        Assert.True(Until(() => !boss.invincible, 2));
        // Standing at (13.6, 7.5), inside the BossSpot trigger at tree height, has to make the
        // boss faint within one second.
        player.transform.position = new Vector3(13.6f, 7.5f);
        Assert.True(Until(() => animator.GetBool("fainted"), 1));
        Seconds(2);
        // Two and a half units left of the fainted boss at ground height is where the Fire1 tap
        // must land. After one frame to settle and 0.2 s for the hit, health has to be 0.
        player.transform.position = new Vector3(boss.transform.position.x - 2.5f, 0.5f);
        Host.Frame();
        Tap("Fire1");
        Seconds(0.2f);
        Assert.Equal(0, boss.GetComponent<Health>().health);
        // The beaten boss runs off: it must deactivate within 20 s at an x beyond 160, and the
        // cutscene event must have fired by then.
        Assert.True(Until(() => !boss.gameObject.activeSelf, 20));
        Assert.True(boss.transform.position.x > 160 && cutscene);
    }

    [Fact]
    public void TheOlderOcelotWalksToThePlayerPunchesThriceAndRushesToItsTree()
    {
        // This fight uses OcelotBossScript instead of the ResetScript and prefab setup. The
        // component is added only after its points, Eyes and Feet children and body collider
        // exist.
        Make("BossSpot", 14, 6, "Untagged", 0, typeof(OcelotSpotHit)).Box<BoxCollider2D>(1, 1, true);
        Make("LeftPoint", 9, 0.5f);
        Make("RightPoint", 14, 0.5f);
        GameObject ocelot = Make("Ocelot", 6, 0.5f, "Boss", Layer.Enemy, typeof(Rigidbody2D), typeof(Animator));
        ocelot.Box<BoxCollider2D>(1, 1, false);
        Make("Eyes", 6, 0.5f).transform.parent = ocelot.transform;
        Make("Feet", 6, -0.05f).Box<BoxCollider2D>(0.8f, 0.2f, true).transform.parent = ocelot.transform;
        OcelotBossScript boss = ocelot.AddComponent<OcelotBossScript>();
        boss.whatIsGround = Mask(Layer.Ground);
        // The ocelot starts at x 6. Its first punch within three seconds has to happen between x 2
        // and 2.6, so it must have walked left toward the player.
        Assert.True(Until(() => Field<int>(boss, "punchCounter") == 1, 3));
        Assert.InRange(ocelot.transform.position.x, 2, 2.6f);
        Assert.True(Until(() => Field<int>(boss, "punchCounter") == 3, 4));
        // After the third punch it has to reach the Tree state within four seconds, at an x
        // between 13 and 14, beside RightPoint (14) and under the BossSpot.
        Assert.True(Until(() => Field<object>(boss, "state").ToString() == "Tree", 4));
        Assert.InRange(ocelot.transform.position.x, 13, 14);
        Assert.True(boss.animator.GetBool("attack") && boss.animator.GetBool("jumpT"));
    }

    [Fact]
    public void TheBadgerDropsRocksOnlyWhereThePlayerIsSlapsWhenBothSidesAreBlockedAndRaisesTheLavaWhenHit()
    {
        // Kinematic, so gravity does not move the lava from y -130; the check after the hit reads
        // LavaScript.active rather than its position.
        GameObject lava = Make("Lava", 0, -130, "Untagged", 0, typeof(Rigidbody2D), typeof(LavaScript));
        lava.GetComponent<Rigidbody2D>().isKinematic = true;
        GameObject[] points = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // Three OnArea triggers at x -4, 4 and 0, each 2 wide and 12 tall and centred at y 5.
            // The badger's asserted positions (-4, 5) and (4, 5) are the first two.
            points[i] = Make("Point" + i, new[] { -4, 4, 0 }[i], 5, "Untagged", 0, typeof(OnArea));
            points[i].Box<BoxCollider2D>(2, 12, true);
        }
        GameObject rock = Make("Rock", 0, 0, "Untagged", 0, typeof(Rigidbody2D), typeof(BadgerRockScript));
        rock.Box<BoxCollider2D>(1, 1, false);
        GameObject badger = Make("Badger", 0, 5, "Boss", Layer.Enemy, typeof(SpriteRenderer), typeof(Animator), typeof(BadgerScript));
        badger.Box<BoxCollider2D>(1, 1, true);
        // timeAmount is 1 s. With the player at x -4, after 2.1 s the badger must be over the left
        // point with leftBlocked and drop set.
        BadgerScript boss = badger.GetComponent<BadgerScript>().Set("appearingPoints", points).Set("timeAmount", 1f).Set("instantiateRock", Host.Prefab(rock)).Set("instSmallRock", Host.Prefab(new GameObject("Pebble")));
        Animator animator = badger.GetComponent<Animator>();
        player.transform.position = new Vector3(-4, 0.5f);
        Seconds(2.1f);
        Assert.Equal(new Vector3(-4, 5), badger.transform.position);
        Assert.True(boss.leftBlocked && animator.GetBool("drop"));
        // With the player in the middle, four seconds later the badger is over the right point but
        // rightBlocked stays false, so rocks fall only where the player stands.
        player.transform.position = new Vector3(0, 0.5f);
        Seconds(4);
        Assert.Equal(new Vector3(4, 5), badger.transform.position);
        Assert.False(boss.rightBlocked);
        player.transform.position = new Vector3(4, 0.5f);
        Assert.True(Until(() => boss.rightBlocked, 4));
        // Once both sides are blocked and the player is at x -1, the badger must slap within six
        // seconds from (-3, 5).
        player.transform.position = new Vector3(-1, 0.5f);
        Assert.True(Until(() => animator.GetBool("attack"), 6));
        Assert.Equal(new Vector3(-3, 5), badger.transform.position);
        // Moving the player right to x 6 must switch it to throwR within two seconds.
        player.transform.position = new Vector3(6, 0.5f);
        Assert.True(Until(() => animator.GetBool("throwR"), 2));
        player.transform.position = new Vector3(-1, 0.5f);
        // A hit with the player back at x -1 must leave hp at 2, activate the lava, clear both
        // blocked flags and hide the sprite, all within two frames.
        boss.hit = true;
        Host.Frame(2);
        Assert.Equal(2, Field<float>(boss, "hp"));
        Assert.True(lava.GetComponent<LavaScript>().active);
        Assert.False(boss.leftBlocked || boss.rightBlocked || badger.GetComponent<SpriteRenderer>().enabled);
        player.transform.position = new Vector3(-3, 0.5f);
        // CreateRock is sent by hand with the player at x -3, and the dropped rock has to kill the
        // player within two seconds.
        Host.Send(badger, "CreateRock");
        Assert.True(Until(() => player.dS.dying, 2));
        // Geyser with a Platform child at x -10. A rock copy placed three units above it must set
        // launch, and one frame later the rock must be gone. Unity's overloaded == makes a
        // destroyed object compare equal to null.
        GameObject geyser = Make("Geyser", -10, 1, "Untagged", 0, typeof(Animator));
        Make("Platform", -10, 1, "Platform").Box<BoxCollider2D>(2, 0.5f, false).transform.parent = geyser.transform;
        GameObject falling = Object.Instantiate(rock, new Vector3(-10, 4), Quaternion.identity);
        Assert.True(Until(() => geyser.GetComponent<Animator>().GetBool("launch"), 2));
        Host.Frame();
        Assert.True(falling == null);
        Assert.True(Until(() => !player.dS.dying, 5));
        // attack is reset by hand, so the second round of blocking and slapping can be seen
        // turning it on again.
        animator.SetBool("attack", false);
        player.transform.position = new Vector3(-4, 0.5f);
        Assert.True(Until(() => boss.leftBlocked, 12));
        player.transform.position = new Vector3(4, 0.5f);
        Assert.True(Until(() => boss.rightBlocked, 12));
        player.transform.position = new Vector3(-1, 0.5f);
        Assert.True(Until(() => animator.GetBool("attack"), 6));
        player.transform.position = new Vector3(6, 0.5f);
        // This hit comes with the player moved away to x 6 after the slap, and hp must stay at 2.
        boss.hit = true;
        Host.Frame(2);
        Assert.Equal(2, Field<float>(boss, "hp"));
    }

    /// <summary>
    /// Builds a gopher with hp 2 and three 4-wide OnArea points. The third point sits at ground
    /// height (0, 0.5), so the gopher can come up beside a player standing near x 0.
    /// </summary>
    static GopherBoss Gopher()
    {
        GameObject[] points = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            points[i] = Make("Point" + i, new[] { -4, 4, 0 }[i], new[] { 5, 5, 0.5f }[i], "Untagged", 0, typeof(OnArea));
            points[i].Box<BoxCollider2D>(4, 12, true);
        }
        GameObject gopher = Make("Gopher", 0, 5, "Boss", Layer.Enemy, typeof(Animator), typeof(AudioSource), typeof(FacePlayer), typeof(GopherBoss));
        gopher.Box<BoxCollider2D>(1, 1, false);
        return gopher.GetComponent<GopherBoss>().Set("appearingPoints", points).Set("hp", 2);
    }

    [Fact]
    public void TheGopherDropsRocksWhereThePlayerIsTakesAKnockedRockThatRaisesTheLavaAndFallsAtZero()
    {
        bool damaged = false, lavaDown = false;
        EventManager.StartListening("damage", () => damaged = true);
        EventManager.StartListening("lavaDown", () => lavaDown = true);
        GameObject lava = Make("Lava", 0, -130, "Untagged", 0, typeof(Rigidbody2D), typeof(LavaScript));
        lava.GetComponent<Rigidbody2D>().isKinematic = true;
        lava.GetComponent<LavaScript>().Set("speed", 40f).Set("timerAmount", 0.5f);
        GopherBoss boss = Gopher();
        GameObject gopher = boss.gameObject;
        player.transform.position = new Vector3(-2.5f, 0.5f);
        bool rightDropped = false;
        // |= keeps rightDropped true once RightBlocked has been seen on any poll. The
        // non-short-circuit | still evaluates LeftBlocked every time. Polling stops at the first
        // blocked side, and the next check requires that side to have been the left one.
        Assert.True(Until(() => (rightDropped |= boss.RightBlocked) | boss.LeftBlocked, 60));
        Assert.False(rightDropped);
        Assert.Equal(new Vector3(-4, 5), gopher.transform.position);
        // With the player at x -2.5, left of the gopher's spot at x -4, the gopher has to end with
        // a negative x scale.
        Assert.True(gopher.transform.localScale.x < 0);
        // Kinematic with zero gravity, so only DropRockOnBoss's linear 0-to-1 curves move the
        // rock. Start plus magnitudes, (-1.9 - 2.1, 0.5 + 4.5), is (-4, 5), the gopher's position.
        GameObject rock = Make("Rock", -1.9f, 0.5f, "Untagged", 0, typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(ParticleSystem), typeof(DropRockOnBoss));
        rock.Box<BoxCollider2D>(0.5f, 0.5f, false);
        rock.GetComponent<Rigidbody2D>().isKinematic = true;
        rock.GetComponent<Rigidbody2D>().gravityScale = 0;
        rock.GetComponent<DropRockOnBoss>().Set("x", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1))).Set("y", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)))
            .Set("magX", -2.1f).Set("magY", 4.5f).Set("leftSide", true);
        // The rock must raise the "damage" event within two seconds and clear LeftBlocked.
        Assert.True(Until(() => damaged, 2));
        Assert.False(boss.LeftBlocked);
        // With speed 40 and timerAmount 0.5, the lava has to climb from -130 to at least -112
        // within five seconds. It then has to fire "lavaDown" and sink below its starting height.
        Assert.True(Until(() => lava.transform.position.y >= -112, 5));
        Assert.True(Until(() => lavaDown, 3));
        Assert.True(lava.transform.position.y < -130);
        // hp started at 2 and the rock took one, so setting Hit must bring it to zero and fire the
        // cutscene on the next frame.
        boss.Hit = true;
        Host.Frame();
        Assert.True(cutscene);
    }

    [Fact]
    public void TheGopherComingUpUnderThePlayerHidesAfterItsMeleeHitWhileASideIsOpen()
    {
        Animator animator = Gopher().GetComponent<Animator>();
        // x 1.5 lies inside the ground-level point, which is 4 wide around x 0. The gopher must
        // surface there and attack within 40 s, then be hiding two frames later.
        player.transform.position = new Vector3(1.5f, 0.5f);
        Assert.True(Until(() => animator.GetBool("attack"), 40));
        Host.Frame(2);
        Assert.True(animator.GetBool("hiding"));
    }

    [Fact]
    public void TheBearSwipesIsStunnedChargesTheWallSendsRockWavesAndStartsAgainWithThePlayer()
    {
        // Rocks are counted by their clone name after the wall hit, which the RockWave spawner
        // reacts to through its "DropRocks" event name.
        GameObject rock = Host.Prefab(Make("Rock", 0, 0, "Rock", 0, typeof(Rigidbody2D)));
        Make("RockWave", 5, 8, "Untagged", 0, typeof(InstantiateObject)).GetComponent<InstantiateObject>().Set("eventName", "DropRocks").Set("objectInstantiate", rock);
        GameObject wall = Make("Wall", 10, 1), bush = Make("Bush", -20, 1);
        GameObject bear = Make("Bear", -10, 1, "Boss", Layer.Enemy, typeof(Rigidbody2D), typeof(Animator), typeof(AudioSource), typeof(OrientCharacter), typeof(BearBoss));
        bear.GetComponent<Rigidbody2D>().isKinematic = true;
        bear.Box<BoxCollider2D>(2, 2, false);
        BearBoss boss = bear.GetComponent<BearBoss>().Set("player", player.gameObject).Set("wall", wall).Set("bush", bush);
        Animator animator = bear.GetComponent<Animator>();
        Make("SpeedChanger", -7, 1, "SpeedChanger").Box<BoxCollider2D>(0.5f, 2, true);
        Seconds(0.5f);
        // The bear starts at x -10 and must pass -9 within half a second, then be stunned within
        // two more seconds.
        Assert.True(bear.transform.position.x > -9);
        Assert.True(Until(() => animator.GetBool("stunned"), 2));
        player.transform.position = new Vector3(15, 0.5f);
        // After the player moves away to x 15, the stunned bear must not move for four seconds. It
        // then has to hit the wall with hp at 3.
        float stunned = bear.transform.position.x;
        Seconds(4);
        Assert.Equal(stunned, bear.transform.position.x);
        Assert.True(Until(() => animator.GetBool("hitWall"), 3));
        Assert.Equal(3, Field<int>(boss, "hp"));
        Seconds(3.5f);
        // Three and a half seconds after the wall hit, exactly two rock clones must exist.
        Assert.Equal(2, Count("Rock(Clone)"));
        Assert.True(Until(() => animator.GetBool("attack"), 3));
        player.transform.position = new Vector3(25, 0.5f);
        Make("SpeedChanger", 14, 1, "SpeedChanger").Box<BoxCollider2D>(0.5f, 2, true);
        // Forcing hp to 1 and adding a SpeedChanger at x 14 lets the next charge end the fight.
        // The cutscene must start within eight seconds, and the bear then stays put.
        boss.Set("hp", 1);
        Assert.True(Until(() => cutscene, 8));
        float beaten = bear.transform.position.x;
        Seconds(2);
        Assert.Equal(beaten, bear.transform.position.x);
        // "playerDeath" must restore hp to 4. "playerRespawn" must put the bear back at x -10 at
        // once, and it has to move again within half a second.
        EventManager.TriggerEvent("playerDeath");
        Seconds(0.5f);
        Assert.Equal(4, Field<int>(boss, "hp"));
        EventManager.TriggerEvent("playerRespawn");
        Assert.Equal(-10, bear.transform.position.x);
        Seconds(0.5f);
        Assert.True(bear.transform.position.x > -9.5f);
    }

    [Fact]
    public void TheVultureFliesItsLoopDroppingBonesTiresAfterAHoldAndLosesHealthToTheRam()
    {
        GameObject bone = Host.Prefab(Make("Bone", 0, 0, "Enemy", 0, typeof(Rigidbody2D)));
        // The loop runs between (-6, 6) and (14, 6). The vulture starts on the first point with
        // gravity off.
        Transform[] points = { Make("P0", -6, 6).transform, Make("P1", 14, 6).transform };
        GameObject vulture = Make("Vulture", -6, 6, "Enemy", Layer.Action, typeof(Rigidbody2D), typeof(Animator), typeof(AudioSource), typeof(IsGrabbed), typeof(OrientCharacter), typeof(VultureBoss));
        vulture.GetComponent<Rigidbody2D>().gravityScale = 0;
        vulture.Box<BoxCollider2D>(2, 1, false);
        vulture.Box<CircleCollider2D>(1, 0, false);
        Make("Beak", -6, 5).transform.parent = vulture.transform;
        Make("Dust", -6, 6, "Untagged", 0, typeof(ParticleSystem)).transform.parent = vulture.transform;
        VultureBoss boss = vulture.GetComponent<VultureBoss>().Set("points", points).Set("bone", bone).Set("player", player.gameObject)
            .Set("hurting", Clips(1)).Set("flying", Clips(1)).Set("panting", Clips(1));
        Animator animator = vulture.GetComponent<Animator>();
        Host.Frame();
        Assert.True(animator.GetBool("flyingBone"));
        // DropBone is the animation event, sent by hand, and it must create exactly one bone.
        Host.Send(vulture, "DropBone");
        Assert.Equal(1, Count("Bone(Clone)"));
        // When the vulture turns grabbable, the dust particles and the box collider have to be
        // active. It must also be flying left after 0.2 s.
        Assert.True(Until(() => animator.GetBool("grabbable"), 3));
        Assert.True(vulture.GetComponentInChildren<ParticleSystem>().isPlaying && vulture.GetComponent<BoxCollider2D>().enabled);
        Seconds(0.2f);
        Assert.True(vulture.GetComponent<Rigidbody2D>().velocity.x < 0);
        // Holding the vulture must tire it within four seconds and enable the circle collider.
        // When tired clears, the circle collider is off and it is invulnerable again.
        vulture.GetComponent<IsGrabbed>().Grabbed = true;
        Assert.True(Until(() => animator.GetBool("tired"), 4));
        Assert.True(vulture.GetComponent<CircleCollider2D>().enabled);
        Assert.True(Until(() => !animator.GetBool("tired"), 6));
        Assert.False(vulture.GetComponent<CircleCollider2D>().enabled || !Field<bool>(boss, "invulnerable"));
        Assert.True(Until(() => animator.GetBool("grabbable"), 6));
        vulture.GetComponent<IsGrabbed>().Grabbed = true;
        Assert.True(Until(() => animator.GetBool("tired"), 4));
        // A balled armadillo placed 0.9 left of the tired vulture must cost it one hp (to 3) and
        // set damaged.
        player.ChangeState(new ArmadilloBall(player));
        player.transform.position = vulture.transform.position + new Vector3(-0.9f, 0);
        Host.Frame(2);
        Assert.Equal(3, Field<int>(boss, "hp"));
        Assert.True(animator.GetBool("damaged"));
        player.transform.position = new Vector3(0, 0.5f);
        Host.Frame(2);
        // hp and invulnerability are forced so the next contact, from the right this time, is the
        // last one and fires the cutscene.
        boss.Set("hp", 1).Set("invulnerable", false);
        player.transform.position = vulture.transform.position + new Vector3(0.9f, 0);
        Host.Frame(2);
        Assert.True(cutscene);
    }
}
