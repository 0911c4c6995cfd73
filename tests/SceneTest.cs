using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the example's scene in a fresh save folder, drives it as the example does, and unloads
/// it afterwards; a test fails if any script threw.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected static readonly Vector2 Up = new Vector2(0f, 1f);
    protected static readonly Vector2 Down = new Vector2(0f, -1f);
    protected static readonly Vector2 Left = new Vector2(-1f, 0f);
    protected static readonly Vector2 Right = new Vector2(1f, 0f);

    readonly string folder = Path.Combine(Path.GetTempPath(), "boxing-test-" + Guid.NewGuid());

    protected SceneTest()
    {
        UnityEngine.Random.InitState(7);
        Load();
    }

    protected string Folder
    {
        get { return folder; }
    }

    void Load()
    {
        GameScene.Load(folder);
        Driver.Wait(1f);
    }

    /// <summary>
    /// Quits and starts the game again on the same saved data.
    /// </summary>
    protected void Reload()
    {
        Host.Unload();
        Load();
    }

    protected static T Find<T>(string name)
    {
        return Host.Objects.First(go => go.name == name).GetComponent<T>();
    }

    protected static string Shown(string name)
    {
        return Find<Text>(name).text;
    }

    protected static bool OnScreen(string name)
    {
        return Host.Objects.Any(go => go.name == name && go.activeInHierarchy);
    }

    protected static PlayerStateController Player
    {
        get { return Find<PlayerStateController>("Player"); }
    }

    protected static EnemyStateController Enemy
    {
        get { return Find<EnemyStateController>("Enemy"); }
    }

    /// <summary>
    /// Fight, close the tutorial, and wait out the 3-2-1 until the clock runs.
    /// </summary>
    protected static void StartFight()
    {
        Assert.True(Driver.Click("Fight"));
        Driver.Wait(2.5f);
        Assert.True(Driver.Click("Close"));
        Driver.Wait(4.5f);
    }

    /// <summary>
    /// Waits until the named object is on screen, at most the given seconds.
    /// </summary>
    protected static bool WaitFor(string name, float seconds)
    {
        for (float waited = 0f; waited < seconds && !OnScreen(name); waited += 0.1f)
        {
            Driver.Wait(0.1f);
        }
        return OnScreen(name);
    }

    public void Dispose()
    {
        Exception[] errors = Host.Errors.ToArray();
        Host.Unload();
        Directory.Delete(folder, true);
        Assert.Empty(errors);
    }
}
