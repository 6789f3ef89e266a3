using UnityEngine;
using Xunit;
using static Program;

public class BossTests : Play
{
    readonly PlayerC player;
    bool cutscene;

    public BossTests()
    {
        Managers();
        player = DuoLevel();
        Host.Frame(2);
        EventManager.StartListening("cutscene", () => cutscene = true);
    }

    static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(target);
    }

    [Fact]
    public void TheOcelotLeavesItsTreeJumpsPunchesRushesFaintsAndRunsOffBeaten()
    {
        Make("BossSpot", 15.4f, 7.5f, "Untagged", 0, typeof(OcelotSpotHit)).Box<BoxCollider2D>(4, 2, true);
        GameObject ocelot = Make("Ocelot", 0, 0, "Boss", Layer.Enemy, typeof(Rigidbody2D), typeof(Animator), typeof(AudioSource), typeof(Health), typeof(OcelotScript));
        ocelot.Box<BoxCollider2D>(1, 1, false);
        ocelot.GetComponent<Rigidbody2D>().gravityScale = 4;
        ocelot.GetComponent<SetGrounded>().Set("whatIsGround", Mask(Layer.Ground));
        ocelot.GetComponent<Health>().health = 1;
        ocelot.GetComponent<OcelotScript>().Set("aClips", Clips(1)).Set("collectibles", Host.Prefab(new GameObject("Berries")))
            .Set("points", new[] { Make("Right", 12, 0.5f).transform, Make("Middle", 2.5f, 0.5f).transform, Make("Left", -7, 0.5f).transform });
        Make("Reset", 0, 1, "Untagged", 0, typeof(ResetScript)).Box<BoxCollider2D>(1, 1, true).GetComponent<ResetScript>().ocelotInstantiate = Host.Prefab(ocelot);
        Host.Frame(2);
        OcelotScript boss = GameObject.Find("Ocelot(Clone)").GetComponent<OcelotScript>();
        Animator animator = boss.GetComponent<Animator>();
        Seconds(5);
        Assert.Equal(15.4f, boss.transform.position.x, 1);
        EventManager.TriggerEvent("active");
        Assert.True(Until(() => boss.jumped));
        Host.Send(boss.gameObject, "Jump");
        Assert.True(Until(() => animator.GetBool("attack")));
        bool jumped = false;
        Assert.True(Until(() =>
        {
            if (boss.jumped && !jumped) Host.Send(boss.gameObject, "Jump");
            jumped = boss.jumped;
            return animator.GetBool("goRush");
        }, 30));
        player.transform.position = new Vector3(-20, 0.5f);
        Host.Send(boss.gameObject, "Rushing");
        Assert.True(Until(() => Field<object>(boss, "state").ToString() == "Tree"));
        Assert.True(boss.transform.position.x > 11);
        Host.Send(boss.gameObject, "Jump");
        Assert.True(Until(() => !boss.invincible, 2));
        player.transform.position = new Vector3(13.6f, 7.5f);
        Assert.True(Until(() => animator.GetBool("fainted"), 1));
        Seconds(2);
        player.transform.position = new Vector3(boss.transform.position.x - 2.5f, 0.5f);
        Host.Frame();
        Tap("Fire1");
        Seconds(0.2f);
        Assert.Equal(0, boss.GetComponent<Health>().health);
        Assert.True(Until(() => !boss.gameObject.activeSelf, 20));
        Assert.True(boss.transform.position.x > 160 && cutscene);
    }
}
