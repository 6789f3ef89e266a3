/*
 * Provides the base every test class derives from: a fresh jungle1 scene and a temporary save
 * folder per test instance. Scripts run through Host frames at 50 per second, with helpers to
 * wait, tap buttons and build solo characters. The constructor points Application.dataPath at the
 * save folder and resets the scene. Dispose resets again, deletes the folder and fails the test if
 * any script error was recorded. Parallel runs are disabled for the assembly because Host,
 * Time.timeScale and the managers' static instances are shared by every test.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A play session in a fresh scene, with its own save folder; it fails if a script threw.</summary>
public abstract class Play : IDisposable
{
    /// <summary>
    /// A fresh Guid in "N" format (32 hex digits, no dashes) gives each test instance its own
    /// folder, so one test's saves never feed another's.
    /// </summary>
    protected readonly string saves = Path.Combine(Path.GetTempPath(), "platformer-" + Guid.NewGuid().ToString("N"));

    protected Play()
    {
        Directory.CreateDirectory(saves);
        // Saves go under Application.dataPath, so pointing it at the temp folder keeps every write
        // inside it.
        Application.dataPath = saves;
        // Host needs the scene list before Reset can load jungle1.
        Host.scenes = Program.Scenes;
        Host.Reset("jungle1");
    }

    public void Dispose()
    {
        // Errors are copied out before the reset, and the assertion comes last. That way the scene
        // is reset and the folder deleted even when the test fails.
        Exception[] errors = Host.Errors.ToArray();
        Host.Reset("jungle1");
        Directory.Delete(saves, true);
        Assert.Empty(errors);
    }

    /// <summary>Runs frames until the condition holds, for at most the given game time; says whether it came.</summary>
    protected static bool Until(Func<bool> condition, float seconds = 10)
    {
        // At 50 frames per game second, Until(c, 2) runs at most 100 frames. The condition is
        // checked once more after the loop, so it counts if it becomes true on the last frame.
        for (int i = 0; i < seconds * 50 && !condition(); i++) Host.Frame();
        return condition();
    }

    /// <summary>Reads a field of a script, as Unity's inspector shows it.</summary>
    protected static T Field<T>(object target, string name)
    {
        // Fields are looked up by instance name, public or not. GetField returns null for an
        // unknown name, so a misspelt name surfaces as a NullReferenceException.
        return (T)target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(target);
    }

    /// <summary>What the scripts logged while the given play ran.</summary>
    protected static string Logged(Action play)
    {
        // Script logs go to Console.Error, which is swapped for a StringWriter during play. It is
        // restored in finally even if play throws.
        StringWriter log = new StringWriter();
        TextWriter error = Console.Error;
        Console.SetError(log);
        try { play(); }
        finally { Console.SetError(error); }
        return log.ToString();
    }

    /// <summary>
    /// Counts objects by name through their Transforms, so every live GameObject is counted once.
    /// </summary>
    protected static int Count(string name) { return UnityEngine.Object.FindObjectsOfType(typeof(Transform)).Count(t => t.name == name); }
    /// <summary>
    /// A single-layer mask: layer 3 gives 1 &lt;&lt; 3 = 8.
    /// </summary>
    protected static LayerMask Mask(int layer) { return 1 << layer; }
    protected static AudioClip[] Clips(int count) { return Enumerable.Range(0, count).Select(i => new AudioClip("clip" + i)).ToArray(); }

    /// <summary>
    /// The armadillo is built at height 0.5 with physics, audio, animation and death and hit
    /// scripts. It gets the starting checkpoint, ground and slippery masks, and friction materials
    /// of 1 and 0 before being attached to the level.
    /// </summary>
    protected static SoloArmadillo SoloArmadillo(float x)
    {
        GameObject arma = Program.Make("SoloArmadillo", x, 0.5f, "SoloArmadillo", Program.Layer.Player, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(AudioSource), typeof(Animator), typeof(DeathScriptSolo), typeof(GetHitSolo), typeof(SoloArmadillo));
        Program.Body(arma);
        arma.GetComponent<DeathScriptSolo>().Set("checkpointInstantiate", Program.StartingCheckpoint());
        SoloArmadillo solo = arma.GetComponent<SoloArmadillo>();
        solo.whatIsGround = Mask(Program.Layer.Ground);
        solo.whatIsSlippery = Mask(Program.Layer.Slippery);
        solo.maxFrictionMaterial = new PhysicsMaterial2D { friction = 1 };
        solo.zeroFrictionMaterial = new PhysicsMaterial2D { friction = 0 };
        Program.Level(arma.transform);
        return solo;
    }

    protected static SnakeSolo SoloSnake(float x, float y)
    {
        GameObject snake = Program.Make("SoloSnake", x, y, "SoloSnake", Program.Layer.Snake, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(AudioSource), typeof(Animator), typeof(DeathScriptSolo), typeof(GetHitSolo), typeof(SnakeSolo));
        // The snake's body has gravity switched off.
        snake.GetComponent<Rigidbody2D>().gravityScale = 0;
        snake.GetComponent<DeathScriptSolo>().Set("checkpointInstantiate", Program.StartingCheckpoint());
        Program.Level(snake.transform);
        return snake.GetComponent<SnakeSolo>();
    }

    /// <summary>
    /// Game time is converted at 50 frames per second and rounded: Seconds(1.6f) runs 80 frames,
    /// Seconds(0.2f) runs 10.
    /// </summary>
    protected static void Seconds(float seconds) { Host.Frame((int)Math.Round(seconds * 50)); }

    /// <summary>
    /// The press and the release each get their own frame, so scripts see both the button going
    /// down and coming back up.
    /// </summary>
    protected static void Tap(string button)
    {
        Host.Press(button);
        Host.Frame();
        Host.Release(button);
        Host.Frame();
    }
}
