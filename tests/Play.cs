using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A play session in a fresh scene, with its own save folder; it fails if a script threw.</summary>
public abstract class Play : IDisposable
{
    protected readonly string saves = Path.Combine(Path.GetTempPath(), "platformer-" + Guid.NewGuid().ToString("N"));

    protected Play()
    {
        Directory.CreateDirectory(saves);
        Application.dataPath = saves;
        Host.scenes = Program.Scenes;
        Host.Reset("jungle1");
    }

    public void Dispose()
    {
        Exception[] errors = Host.Errors.ToArray();
        Host.Reset("jungle1");
        Directory.Delete(saves, true);
        Assert.Empty(errors);
    }

    protected static void Seconds(float seconds) { Host.Frame((int)Math.Round(seconds * 50)); }

    protected static void Tap(string button)
    {
        Host.Press(button);
        Host.Frame();
        Host.Release(button);
        Host.Frame();
    }
}
