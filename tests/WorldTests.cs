using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Program;

public class WorldTests : Play
{
    readonly PlayerC player;

    public WorldTests()
    {
        Managers();
        player = DuoLevel();
        Host.Frame(2);
    }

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
        starter.GetComponent<SetStartingCheckpoint>().sCP = StartingCheckpoint();
        Host.SetAxis("Horizontal", 1);
        Assert.True(Until(() => checkpoint.passed, 2));
        Assert.Same(checkpoint.GetComponent<Collider2D>(), player.dS.currCheckpoint);
        Assert.Contains(log.GetComponent<RespawnScript>(), FindObjectOfType<RespawnHandler>().respawnables);
        Assert.True(log.GetComponent<RespawnScript>().kinematic);
        Assert.Equal(2, Count("StartingCheckpoint(Clone)"));
        Make("StartingCheckpoint", 0, 0);
        Make("Starter2", 0, 0, "Untagged", 0, typeof(SetStartingCheckpoint)).GetComponent<SetStartingCheckpoint>().sCP = StartingCheckpoint();
        Host.Frame();
        Assert.Equal(2, Count("StartingCheckpoint(Clone)"));
    }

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
        log.transform.position = new Vector3(12, 3);
        GameManager.instance.lives = 5;
        Make("Pit", 8, 0.5f, "Untagged", 0, typeof(ReloadScene)).Box<BoxCollider2D>(1, 2, true);
        player.transform.position = new Vector3(8, 0.5f);
        Host.Frame(2);
        Assert.True(player.dS.dying);
        Assert.Equal(0, player.dS.hp);
        Assert.Equal(5, GameManager.instance.lives);
        Assert.True(Until(() => !player.dS.dying, 5));
        Assert.Equal(4, GameManager.instance.lives);
        Assert.Equal(3, player.transform.position.x, 1);
        Assert.IsType<ArmaAndSnake>(player.currentState);
        Assert.Equal(new Vector3(10, 0.5f), log.transform.position);
        Assert.True(GameObject.Find("Main Camera").GetComponent<ScrollingCamera2D>().enabled);
    }

    [Fact]
    public void TheSnakeDiesOnAnEnemyWhenItCanAndTheKillZoneClearsRocksAndFallingEnemies()
    {
        player.follow.Set("canDie", true);
        player.snake.SetActive(true);
        player.snake.transform.position = new Vector3(5, 0.5f);
        Make("Thorn", 5, 0.5f, "Enemy", 0).Box<BoxCollider2D>(1, 1, true);
        Host.Frame(2);
        Assert.True(player.dS.dying);
        Assert.Equal(3, player.animator.GetInteger("deathIndex"));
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
        CollectibleScript berry = Collectible(2, 0.5f).Set("value", 3);
        Host.SetAxis("Horizontal", 1);
        Assert.True(Until(() => GameManager.instance.collectibles == 3, 2));
        Assert.Equal(1, FindObjectOfType<TimerScore>().amount);
        Assert.True(GameObject.Find("HUD").GetComponent<Animator>().GetBool("FadeIn"));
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
        Assert.Equal(new[] { false, false, true, false }, GameManager.instance.jungleCollectibles);
        GameObject again = Make("Secret", 9, 0.5f, "Untagged", 0, typeof(SecretCollectibleScript));
        again.GetComponent<SecretCollectibleScript>().Set("stageNumber", 2);
        Host.Frame();
        Assert.False(again.activeSelf);
    }

    [Fact]
    public void TheLavaRisesSlowlyJumpsUpAtItsMarkersAndGoesBackOnRespawn()
    {
        GameObject lava = Make("Lava", 0, -20, "SpeedChanger", 0, typeof(RisingLava));
        lava.GetComponent<RisingLava>().Set("slowSpeed", 1f);
        GameObject fast = Make("Rise", 3, 1, "Untagged", 0, typeof(RiseHandler)), jump = Make("Jump", 8, 1, "Untagged", 0, typeof(RiseHandler));
        fast.Box<BoxCollider2D>(1, 4, true);
        Make("Level", 3, -10).transform.parent = fast.transform;
        fast.GetComponent<RiseHandler>().Set("speed", 20f);
        jump.Box<BoxCollider2D>(1, 4, true);
        Make("Level", 8, -5).transform.parent = jump.transform;
        jump.GetComponent<RiseHandler>().Set("setPosition", true);
        Seconds(1);
        Assert.InRange(lava.transform.position.y, -19.1f, -18.9f);
        Host.SetAxis("Horizontal", 1);
        Assert.True(Until(() => !fast.activeSelf, 2));
        Assert.True(Until(() => lava.transform.position.y > -10.2f, 3));
        Assert.True(Until(() => !jump.activeSelf, 2));
        Assert.True(lava.transform.position.y >= -5);
        EventManager.TriggerEvent("playerRespawn");
        Assert.Equal(-20, lava.transform.position.y);
    }

    [Fact]
    public void AnIcicleFallsWhenTheArmadilloPassesBreaksOnTheGroundAndGrowsBack()
    {
        AudioClip breakOff = new AudioClip("breakOff");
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
        GameObject.Find("Ground").Box<BoxCollider2D>(400, 1, true);
        stalactite.GetComponent<Rigidbody2D>().isKinematic = false;
        Assert.True(Until(() => shakes == 2, 3));
        Assert.Same(broken, stalactite.GetComponent<SpriteRenderer>().sprite);
        Assert.True(GameObject.Find("Dust").GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void PoisonGasPuffsOnItsInterval()
    {
        GameObject vent = Make("Vent", 10, 0, "Untagged", 0, typeof(AudioSource), typeof(PoisonGas));
        ParticleSystem gas = Make("Gas", 10, 0, "Untagged", 0, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        gas.transform.parent = vent.transform;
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
        Assert.True(Until(() =>
        {
            EventManager.TriggerEvent("increase_heat");
            return player.dS.dying;
        }, 20));
        Assert.Equal(2, player.animator.GetInteger("deathIndex"));
        Assert.Same(roasted, leaf.sprite);
    }
}
