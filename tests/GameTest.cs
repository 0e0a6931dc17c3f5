using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine with the start's scenes registered, runs the game's
/// frames, and fails if a script threw on the way.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly TextWriter console = Console.Out;
    protected readonly StringWriter Log = new StringWriter();

    protected GameTest()
    {
        Engine.Reset();
        PauseMenu.isPaused = false;
        File.Delete("data.bin");
        Console.SetOut(Log);
        Scenes.Register();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>Loads a scene holding the start's common objects and the test's own.</summary>
    protected static void Load(Action build, string name = "Level00")
    {
        Engine.AddScene(name, () => { Scenes.Common(); build(); });
        LoadScene(name);
    }

    /// <summary>Loads a level with a floor from x = -30 to 10, walled at both ends, and the test's objects.</summary>
    protected static void OnFloor(Action more = null) => Load(() => { Scenes.Floor(-30, 10); more?.Invoke(); });

    protected static void LoadScene(string name)
    {
        SceneManager.LoadScene(name);
        Engine.Step(2);
    }

    protected static void Run(float seconds) => Engine.Step((int)Math.Round(seconds / Time.fixedDeltaTime));

    /// <summary>Holds the keys for the given frames, then lets go.</summary>
    protected static void Press(KeyCode key, int frames = 1)
    {
        Engine.Hold(key);
        Engine.Step(frames);
        Engine.Hold();
    }

    /// <summary>A Boss-tagged body on the enemy layer with its health and "BossHealthBar".</summary>
    protected static BossHealth Boss(float x, float y)
    {
        Scenes.Bar("BossHealthBar");
        GameObject boss = Scenes.Block("Boss", x, y, 2, 2, Scenes.EnemyLayer);
        boss.tag = "Boss";
        BossHealth health = boss.AddComponent<BossHealth>();
        health.animator = boss.AddComponent<Animator>();
        return health;
    }

    protected static GameObject Player => GameObject.Find("Player");
    protected static T Get<T>(string name = "Player") => GameObject.Find(name).GetComponent<T>();
    protected static float X(string name) => GameObject.Find(name).transform.position.x;
    protected static void Place(string name, float x, float y) => GameObject.Find(name).transform.position = new Vector3(x, y);
    protected static bool Played(string sound) => Array.Find(AudioManager.instance.sounds, s => s.name == sound).source.isPlaying;
}
