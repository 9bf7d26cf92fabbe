using System;
using System.Collections.Generic;
using System.IO;
using GhostBuster;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The game boots once per process, as on a device; every test that touches it shares this boot
// and moves between scenes as a player does.
public class GameFixture
{
    public readonly List<string> Log = new List<string>();
    public readonly float BootTime;

    public GameFixture()
    {
        string data = Path.Combine(Path.GetTempPath(), "ghostbuster-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        Engine.PersistentDataPath = data;
        Engine.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Application.logMessageReceived += (message, stack, type) => Log.Add(message);
        Web.Start();
        Program.Boot();
        BootTime = Time.time;
    }

    public static string Scene
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    // Runs player commands, one a line.
    public void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            Program.Command(line);
        }
    }

    public void Open(string scene)
    {
        Preloader.Load(scene);
        Until(() => Scene == scene && !Preloader.Loading && GameObject.Find("Preloader") == null);
    }

    public void Until(Func<bool> done, float seconds = 20)
    {
        for (float t = 0; t < seconds && !done(); t += 1 / 30f)
        {
            Engine.Step(1 / 30f);
            System.Threading.Thread.Sleep(1);
        }
        Assert.True(done(), "timed out");
    }

    // Opens a level of a mission as its button does.
    public void Play(int mission, int level)
    {
        Model.SetCurrentMissionIndex(mission);
        Model.CurrentMission.SetCurrentLevel(level);
        bool started = false;
        Timer.OnStart = () => started = true;
        Open("GhostBusterAR");
        Until(() => started);
        Timer.OnStart = null;
    }
}

[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<GameFixture>
{
}
