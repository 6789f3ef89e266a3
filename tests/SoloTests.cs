using UnityEngine;
using Xunit;
using static Program;

public class SoloTests : Play
{
    static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(target);
    }

    [Fact]
    public void TheMadSnakeChasesGrabsAndKillsTheArmadilloLosesItWhileItHidesAndFollowsTheStage()
    {
        Managers();
        SoloArmadillo arma = SoloArmadillo(0);
        Transform[] under = { Make("U0", 40, 0.5f).transform, Make("U1", 60, 0.5f).transform, Make("U2", 80, 0.5f).transform };
        GameObject snake = Make("MadSnake", 20, 0.5f, "Enemy", 0, typeof(Animator), typeof(AudioSource), typeof(OrientCharacter), typeof(MadSnakeScript));
        MadSnakeScript mad = snake.GetComponent<MadSnakeScript>().Set("armadillo", arma.gameObject).Set("undergroundPoints", under).Set("speed", 5f).Set("patrolSpeed", 4f)
            .Set("skullsSpawn", Make("Skulls", 100, 0.5f).transform).Set("spiderwebSpawn", Make("Web", 120, 0.5f).transform).Set("endingSpawn", Make("End", 140, 0.5f).transform);
        Animator animator = snake.GetComponent<Animator>();
        Host.Frame();
        EventManager.TriggerEvent("enterHide");
        Seconds(8);
        Assert.False(arma.GetComponent<Rigidbody2D>().isKinematic || animator.GetBool("Attack"));
        Assert.Equal(MadSnakeScript.SnakeStates.Looking, Field<MadSnakeScript.SnakeStates>(mad, "state"));
        Assert.True(System.Math.Abs(snake.transform.position.x - arma.transform.position.x) > 2);
        EventManager.TriggerEvent("leaveHide");
        Assert.True(Until(() => animator.GetBool("Attack"), 8));
        Assert.True(arma.GetComponent<Rigidbody2D>().isKinematic);
        Host.Send(snake, "AttackArmadillo");
        Assert.True(arma.death.dying);
        EventManager.TriggerEvent("safe");
        Assert.True(Until(() => animator.GetBool("Idle"), 1));
        EventManager.TriggerEvent("playerRespawn");
        Assert.Equal(MadSnakeScript.SnakeStates.Chasing, Field<MadSnakeScript.SnakeStates>(mad, "state"));
        string[] stages = { "underground", "backToSurface", "skulls", "spiderWeb", "end" };
        float[] places = { 40, 40, 100, 120, 140 };
        for (int i = 0; i < stages.Length; i++)
        {
            EventManager.TriggerEvent(stages[i]);
            Assert.Equal(places[i], snake.transform.position.x);
        }
    }

    [Fact]
    public void SirBubblesStartsWhenTheSnakeEntersItsZoneSwapsTheMusicAndReachesTheSnakeStandingStill()
    {
        Managers();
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
        Seconds(0.5f);
        Assert.False(boss.active);
        Host.SetAxis("Horizontal", 1);
        Assert.True(Until(() => boss.active, 2));
        Host.SetAxis("Horizontal", 0);
        Host.Frame();
        snake.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        Assert.True(Until(() => music.clip == bubblesMusic && music.volume == 1, 4));
        Assert.True(bubbles.GetComponent<Animator>().GetBool("active"));
        Assert.True(Until(() => boss.distanceToSnake < 1, 30));
    }
}
