/*
 * Checks the ordinary enemies of the two-character level one per test: each builds an enemy with
 * the components and named private fields it reads, then steps time and moves the player.
 * Animation events such as Attack, StartJump, Spit and ReleaseOwlings are sent by hand with
 * Host.Send. Results are read from animator parameters, rigidbody velocities, positions, clone
 * counts and the Host.Sounds list. The Goat helper builds the same mountain goat for three tests,
 * and one of them switches it to aimless running.
 */
using UnityEngine;
using Xunit;
using static Program;

public class EnemyTests : Play
{
    readonly PlayerC player;

    public EnemyTests()
    {
        Managers();
        player = DuoLevel();
        Host.Frame(2);
    }

    [Fact]
    public void TheMoleAppearsOnItsTimerFacesTheArmadilloAndSlapsItAwayOrMisses()
    {
        // Two separate clips, so Host.Sounds shows whether the hit or the miss was played.
        AudioClip hit = new AudioClip("hit"), miss = new AudioClip("miss");
        GameObject mole = Make("Mole", 2, 0.5f, "Untagged", 0, typeof(Animator), typeof(AudioSource), typeof(AppearingMoleScript));
        mole.Box<BoxCollider2D>(3, 1, true);
        mole.GetComponent<AppearingMoleScript>().Set("hit", hit).Set("miss", miss);
        Animator animator = mole.GetComponent<Animator>();
        // The mole's timer must not have shown it at 3.5 s but must have it fading in and slapping
        // by 4.5 s.
        Seconds(3.5f);
        Assert.False(animator.GetBool("Fade"));
        Seconds(1);
        Assert.True(animator.GetBool("Fade") && animator.GetBool("Slap"));
        Host.Send(mole, "Attack");
        // With the player inside the mole's 3-wide trigger, the attack must bounce it up and to
        // the left faster than 10 units per second on each axis.
        Assert.True(player.bounced && player.rigi.velocity.x < -10 && player.rigi.velocity.y > 10);
        Assert.Contains(hit, Host.Sounds);
        // x 10 is outside the trigger, and the velocity is cleared so the bounce doesn't carry the
        // player. The mole must turn to face it and the next attack plays the miss clip.
        player.transform.position = new Vector3(10, 0.5f);
        player.rigi.velocity = Vector2.zero;
        Seconds(0.5f);
        Assert.True(mole.transform.localScale.x < 0);
        Host.Send(mole, "Attack");
        Assert.Contains(miss, Host.Sounds);
    }

    [Fact]
    public void TheCaveSpiderJumpsTurnsAfterItsJumpsSpitsAndBurstsWhenHit()
    {
        GameObject acid = Host.Prefab(Make("Acid", 0, 0, "Enemy", 0, typeof(Rigidbody2D)));
        GameObject spider = Make("Spider", 8, 0.5f, "Enemy", Layer.Enemy, typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(Animator), typeof(AudioSource), typeof(EnemyHit), typeof(SetGrounded), typeof(CaveSpider));
        spider.Box<BoxCollider2D>(1, 1, false);
        spider.GetComponent<Rigidbody2D>().gravityScale = 4;
        Make("Burst", 8, 0.5f, "Untagged", 0, typeof(ParticleSystem)).transform.parent = spider.transform;
        spider.GetComponent<SetGrounded>().Set("whatIsGround", Mask(Layer.Ground));
        spider.GetComponent<CaveSpider>().Set("aB", acid);
        Animator animator = spider.GetComponent<Animator>();
        // Three jump cycles, each started by sending StartJump by hand, must all move the spider
        // right.
        for (int jump = 0; jump < 3; jump++)
        {
            Assert.True(Until(() => animator.GetBool("jump")));
            Host.Send(spider, "StartJump");
            Assert.True(spider.GetComponent<Rigidbody2D>().velocity.x > 0);
            Assert.True(Until(() => !animator.GetBool("jump") && animator.GetBool("landed")));
        }
        // After the three jumps it spits one acid clone. Its next jump goes left, so it turns
        // around after each set of three.
        Assert.True(Until(() => animator.GetBool("attack")));
        Host.Send(spider, "Spit");
        Assert.Equal(1, Count("Acid(Clone)"));
        Assert.True(Until(() => animator.GetBool("jump")));
        Host.Send(spider, "StartJump");
        Assert.True(spider.GetComponent<Rigidbody2D>().velocity.x < 0);
        // A hit must make four more acid clones (five in all), play the burst particles, and
        // deactivate the spider within 1.1 s.
        spider.GetComponent<EnemyHit>().Hit = true;
        Host.Frame();
        Assert.Equal(5, Count("Acid(Clone)"));
        Assert.True(spider.GetComponentInChildren<ParticleSystem>().isPlaying);
        Seconds(1.1f);
        Assert.False(spider.activeSelf);
    }

    [Fact]
    public void PatrollingEnemiesTurnAtTheEndsOfTheirBeat()
    {
        GameObject beetle = Make("Beetle", 20, 0.5f, "Enemy", Layer.Enemy, typeof(Rigidbody2D), typeof(BasicEnemy));
        beetle.Box<BoxCollider2D>(1, 1, false);
        beetle.GetComponent<BasicEnemy>().Set("distance", 2f).Set("move", 4f);
        GameObject wasp = Make("Wasp", 30, 5, "Enemy", Layer.Enemy, typeof(Rigidbody2D), typeof(PatrolScript));
        wasp.GetComponent<Rigidbody2D>().gravityScale = 0;
        wasp.GetComponent<PatrolScript>().Set("distance", 2f).Set("moveX", 4f).Set("moveY", 2f);
        // Index 0 holds the smallest value seen and index 1 the largest. The Clamp with the
        // running minimum as upper bound and -100 as lower bound does the minimum for beetleX[0].
        float[] beetleX = { 20, 20 }, waspX = { 30, 30 }, waspY = { 5, 5 };
        for (int i = 0; i < 200; i++)
        {
            Host.Frame();
            beetleX[0] = Mathf.Clamp(beetle.transform.position.x, -100, beetleX[0]);
            beetleX[1] = System.Math.Max(beetleX[1], beetle.transform.position.x);
            waspX[1] = System.Math.Max(waspX[1], wasp.transform.position.x);
            waspY[0] = System.Math.Min(waspY[0], wasp.transform.position.y);
        }
        // Over 200 frames the beetle ranges about two units either side of its start at 20,
        // matching distance 2. The wasp rises to about x 32 and sinks to about y 3, two units from
        // its start on each axis.
        Assert.InRange(beetleX[0], 17.8f, 18.1f);
        Assert.InRange(beetleX[1], 21.9f, 22.2f);
        Assert.InRange(waspX[1], 31.9f, 32.2f);
        Assert.InRange(waspY[0], 2.8f, 3.1f);
        // The facing has to match the sign of move: a positive x scale while moving right.
        Host.Frame();
        Assert.Equal(beetle.GetComponent<BasicEnemy>().move > 0, beetle.transform.localScale.x > 0);
    }

    [Fact]
    public void TheBatSwarmFollowsItsCurves()
    {
        GameObject bat = Make("Bat", 10, 6);
        AnimationCurve curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
        // The curve rises from 0 to 1 at half time and falls back to 0. The bat has to reach (20,
        // 6) after 0.5 s, then x 16 and y above 18 by 0.7 s.
        Make("Swarm", 10, 6, "Untagged", 0, typeof(BatSwarm)).GetComponent<BatSwarm>().Set("bat", bat).Set("xMove", curve).Set("yMove", curve)
            .Set("speedX", 1f).Set("speedY", 2f).Set("timerX", 0f);
        Seconds(0.5f);
        Assert.Equal(20, bat.transform.position.x, 1);
        Assert.Equal(6, bat.transform.position.y, 1);
        Seconds(0.2f);
        Assert.Equal(16, bat.transform.position.x, 1);
        Assert.True(bat.transform.position.y > 18);
    }

    [Fact]
    public void AFlyingEnemyFliesItsRouteRaisedOverItsColliderAndFacesThePlayer()
    {
        Transform[] route = { Make("P0", 10, 5).transform, Make("P1", 16, 5).transform, Make("P2", 13, 8).transform };
        GameObject bird = Make("Bird", 10, 6, "Enemy", Layer.Enemy, typeof(CircleCollider2D), typeof(FigureFlyingEnemy), typeof(SetFigureFlyingsPoints));
        bird.GetComponent<FigureFlyingEnemy>().Set("facePlayer", true).route = route;
        bird.GetComponent<SetFigureFlyingsPoints>().Set("col", bird.GetComponent<CircleCollider2D>()).Set("figure", bird.GetComponent<FigureFlyingEnemy>());
        Host.Frame();
        // One frame lifts each route point by 0.5, the default radius of the added
        // CircleCollider2D: 5, 5 and 8 become 5.5, 5.5 and 8.5.
        Assert.Equal(new[] { 5.5f, 5.5f, 8.5f }, System.Array.ConvertAll(route, p => p.position.y));
        Assert.True(bird.transform.localScale.x < 0);
        // The bird must face the player and then pass x 15.5, y 8 and back below x 10.5, two
        // seconds allowed for each leg.
        Assert.True(Until(() => bird.transform.position.x > 15.5f, 2));
        Assert.True(Until(() => bird.transform.position.y > 8, 2));
        Assert.True(Until(() => bird.transform.position.x < 10.5f, 2));
    }

    [Fact]
    public void AHangingEnemyBobsGoesBehindWhileGrabbedAndGoesHomeOnRespawn()
    {
        GameObject spider = Make("Hanging", 10, 6, "Enemy", Layer.Action, typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(IsGrabbed), typeof(HangingEnemy));
        spider.GetComponent<Rigidbody2D>().gravityScale = 0;
        spider.GetComponent<SpriteRenderer>().sortingOrder = 3;
        spider.GetComponent<HangingEnemy>().Set("distance", 1f).Set("moveY", 2f);
        // With distance 1 and moveY 2, after 0.6 s it must be at about y 7, one unit above its
        // start, and heading down.
        Seconds(0.6f);
        Assert.InRange(spider.transform.position.y, 6.9f, 7.1f);
        Assert.True(spider.GetComponent<HangingEnemy>().moveY < 0);
        // While grabbed the sprite goes behind at order -1; on release it returns to its own order
        // 3.
        spider.GetComponent<IsGrabbed>().Grabbed = true;
        Host.Frame();
        Assert.Equal(-1, spider.GetComponent<SpriteRenderer>().sortingOrder);
        spider.GetComponent<IsGrabbed>().Grabbed = false;
        Host.Frame();
        Assert.Equal(3, spider.GetComponent<SpriteRenderer>().sortingOrder);
        // "playerRespawn" has to put it back at (10, 6) at once and restore moveY to 2.
        EventManager.TriggerEvent("playerRespawn");
        Assert.Equal(new Vector3(10, 6), spider.transform.position);
        Assert.Equal(2, spider.GetComponent<HangingEnemy>().moveY);
    }

    [Fact]
    public void AnOpossumRushesThePlayerItSeesUnlessBalledAndDiesWhenHitOffGuard()
    {
        Opossum rusher = Opossum(-7);
        rusher.GetComponent<CharacterSoundScript>().audioClips = Clips(1);
        // While the game manager marks the player invulnerable the opossum must not attack. Once
        // that is cleared it must attack within 0.2 s and have moved past x -5.
        GameManager.instance.invulnerable = true;
        Seconds(0.5f);
        Assert.False(rusher.GetComponent<Animator>().GetBool("attack"));
        GameManager.instance.invulnerable = false;
        Seconds(0.2f);
        Assert.True(rusher.GetComponent<Animator>().GetBool("attack"));
        Assert.True(rusher.transform.position.x > -5);
        // A hit while rushing is consumed (Hit is false again after one frame) and the rusher
        // stays active at the end.
        rusher.GetComponent<EnemyHit>().Hit = true;
        Host.Frame();
        Assert.False(rusher.GetComponent<EnemyHit>().Hit);
        // An opossum far away at x 20 that is hit must play dead and deactivate within 1.6 s.
        Opossum idle = Opossum(20);
        Host.Frame();
        idle.GetComponent<EnemyHit>().Hit = true;
        Host.Frame();
        Assert.True(idle.GetComponent<Animator>().GetBool("dead"));
        Seconds(1.6f);
        Assert.False(idle.gameObject.activeSelf);
        Assert.True(rusher.gameObject.activeSelf);
    }

    [Fact]
    public void TheOtherOpossumPatrolsRushesWhenItSeesThePlayerAndDiesWhenHitOffGuard()
    {
        GameObject go = Make("Opossum", -5, 0.5f, "Enemy", Layer.Enemy, typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(Animator), typeof(AudioSource), typeof(CharacterSoundScript), typeof(EnemyHit), typeof(OpossumScript));
        go.Box<BoxCollider2D>(1.5f, 1, false);
        go.GetComponent<CharacterSoundScript>().audioClips = Clips(1);
        OpossumScript opossum = go.GetComponent<OpossumScript>();
        opossum.distance = 1;
        opossum.move = 2;
        opossum.chaseSpeed = 8;
        opossum.giveUpSpeed = 2;
        opossum.player = Mask(Layer.Player);
        opossum.animator = go.GetComponent<Animator>();
        GameManager.instance.invulnerable = true;
        Seconds(2);
        // Start -5, distance 1, move 2: for two seconds it must patrol within about a unit either
        // side and not attack the invulnerable player.
        Assert.InRange(go.transform.position.x, -6.1f, -3.9f);
        Assert.False(opossum.animator.GetBool("Attack"));
        GameManager.instance.invulnerable = false;
        Until(() => opossum.invulnerable, 3);
        Assert.True(opossum.animator.GetBool("Attack"));
        // Hit while in its attack, it must be left with hp 1.
        go.GetComponent<EnemyHit>().Hit = true;
        Host.Frame();
        Assert.Equal(1, opossum.hp);
        // Moving the player far away must clear invulnerable within three seconds. The second hit
        // must flip it upside down and deactivate it within 1.6 s.
        player.transform.position = new Vector3(-30, 0.5f);
        Assert.True(Until(() => !opossum.invulnerable, 3));
        go.GetComponent<EnemyHit>().Hit = true;
        Host.Frame();
        Assert.True(go.GetComponent<SpriteRenderer>().flipY);
        Seconds(1.6f);
        Assert.False(go.activeSelf);
    }

    static MountainGoat Goat()
    {
        // Seven clips go to its sound script. The head is a 2 by 1.2 trigger child; force is 15
        // and chase speed 12.
        GameObject goat = Make("Goat", 8, 0.5f, "Neutral", Layer.Enemy, typeof(Rigidbody2D), typeof(Animator), typeof(AudioSource), typeof(CharacterSoundScript), typeof(SetGrounded), typeof(MountainGoat));
        goat.Box<BoxCollider2D>(1.5f, 1, false);
        GameObject head = Make("Head", 8, 0.5f, "Neutral", Layer.Enemy);
        head.transform.parent = goat.transform;
        goat.GetComponent<CharacterSoundScript>().audioClips = Clips(7);
        goat.GetComponent<SetGrounded>().Set("whatIsGround", Mask(Layer.Ground));
        MountainGoat script = goat.GetComponent<MountainGoat>().Set("headCollider", head.Box<BoxCollider2D>(2, 1.2f, true)).Set("force", 15f);
        script.distance = 1;
        script.move = 2;
        script.chaseSpeed = 12;
        script.playerMask = Mask(Layer.Player);
        return script;
    }

    [Fact]
    public void TheMountainGoatPatrolsSeesThePlayerWindsUpChargesAndRamsItAway()
    {
        GameObject goat = Goat().gameObject;
        Animator animator = goat.GetComponent<Animator>();
        // It must wind up within two seconds facing left, negative x scale. It must still not have
        // seen the player 2.5 s later.
        Assert.True(Until(() => animator.GetBool("prepare"), 2));
        Assert.True(goat.transform.localScale.x < 0);
        Seconds(2.5f);
        Assert.False(animator.GetBool("playerSeen"));
        // The charge must bounce the player up and left faster than 5 units per second on each
        // axis, and set playerSeen.
        Assert.True(Until(() => player.bounced, 2));
        Assert.True(animator.GetBool("playerSeen"));
        Assert.True(player.rigi.velocity.x < -5 && player.rigi.velocity.y > 5);
        // A Respawn trigger placed where the goat stands makes it go back to patrolling at about
        // one unit per half second, which is move 2 per second.
        Make("Respawn", goat.transform.position.x, 1, "Respawn").Box<BoxCollider2D>(2, 2, true);
        Seconds(0.5f);
        float x = goat.transform.position.x;
        Seconds(0.5f);
        Assert.InRange(goat.transform.position.x, x + 0.9f, x + 1.1f);
    }

    [Fact]
    public void TheAimlessGoatDashesFifteenUnitsASecond()
    {
        GameObject goat = Goat().Set("aimlessRun", true).gameObject;
        Assert.True(Until(() => goat.GetComponent<Animator>().GetBool("playerSeen"), 5));
        float x = goat.transform.position.x;
        Seconds(0.2f);
        // At fifteen units per second, 0.2 s should cover about 3 units to the left; 2.8 to 3.2 is
        // accepted.
        Assert.InRange(x - goat.transform.position.x, 2.8f, 3.2f);
    }

    [Fact]
    public void TheGoatForgetsAPlayerWhoDiesInItsSight()
    {
        Animator animator = Goat().GetComponent<Animator>();
        Assert.True(Until(() => animator.GetBool("prepare"), 2));
        // After "normal_death" and one second to finish, the next 1.5 s must play no sounds and
        // prepare must be off.
        EventManager.TriggerEvent("normal_death");
        Seconds(1);
        Host.Sounds.Clear();
        Seconds(1.5f);
        Assert.Empty(Host.Sounds);
        Assert.False(animator.GetBool("prepare"));
    }

    [Fact]
    public void TheMotherOwlReleasesOwletsThatKnockThePlayerOffASwingAndDieAndThenRests()
    {
        GameObject owlet = Make("Owlet", 0, 0, "Enemy", 0, typeof(Rigidbody2D), typeof(AudioSource), typeof(FacePlayer), typeof(Owling));
        owlet.GetComponent<Rigidbody2D>().gravityScale = 0;
        owlet.Box<CircleCollider2D>(1, 0, true);
        owlet.AddComponent<SpriteRenderer>();
        Make("Feathers", 0, 0, "Untagged", 0, typeof(ParticleSystem)).transform.parent = owlet.transform;
        GameObject owl = Make("MotherOwl", 4, 5, "Untagged", 0, typeof(Animator), typeof(AudioSource), typeof(MotherOwl));
        owl.GetComponent<MotherOwl>().Set("owlingInstantiate", Host.Prefab(owlet)).Set("audioClips", Clips(5));
        Make("Branch", 4.5f, 3.8f, "Untagged", Layer.Swing).Box<BoxCollider2D>(1, 1, false);
        // Jump is pressed and SetSnakeRope sent by hand, so the player swings from the branch on
        // the Swing layer.
        Host.Press("Jump");
        Host.Frame(2);
        Host.Send(player.gameObject, "SetSnakeRope");
        Assert.True(Until(() => player.currentState is SnakeSwinging, 1));
        Host.Frame();
        Assert.True(owl.GetComponent<Animator>().GetBool("release"));
        // ReleaseOwlings must create five owlets. One has to knock the player off the swing within
        // ten seconds, back to the ArmaAndSnake state.
        Host.Send(owl, "ReleaseOwlings");
        Assert.Equal(5, Count("Owlet(Clone)"));
        Assert.True(Until(() => player.bounced, 10));
        Assert.IsType<ArmaAndSnake>(player.currentState);
        Seconds(2.1f);
        // Some owlets must be gone 2.1 s later. With the player moved away, all must be gone
        // within twelve seconds, and then release is off.
        Assert.True(Count("Owlet(Clone)") < 5);
        player.transform.position = new Vector3(-20, 0.5f);
        Assert.True(Until(() => Count("Owlet(Clone)") == 0, 12));
        Host.Frame();
        Assert.False(owl.GetComponent<Animator>().GetBool("release"));
    }

    [Fact]
    public void TheFountainThrowsFireballsThatBurstOnTheArmadilloAndKillIt()
    {
        GameObject fireball = Make("Fireball", 0, 0, "Fireball", 0, typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(Animator), typeof(SmallFireballScript));
        // A circle collider of radius 8 reaches the player from the fountain spawn point.
        fireball.Box<CircleCollider2D>(8, 0, false);
        Make("Fountain", 0, 0.5f, "Untagged", 0, typeof(SpawnFireballs)).GetComponent<SpawnFireballs>().Set("fireballInstantiate", Host.Prefab(fireball)).interval = 1;
        // With interval 1, after 2.1 s exactly one fireball must exist, burst, and have killed the
        // player. A second later there is still only one.
        Seconds(2.1f);
        Assert.Equal(1, Count("Fireball(Clone)"));
        Assert.True(GameObject.Find("Fireball(Clone)").GetComponent<Animator>().GetBool("dead"));
        Assert.True(player.dS.dying);
        Seconds(1);
        Assert.Equal(1, Count("Fireball(Clone)"));
    }
}
