using System;
using System.IO;
using System.Linq;
using System.Reflection;
using braneLia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game the way host/ does, with PlayerPrefs and pictures in a fresh folder, and leaves
// no state behind for the next test.
public sealed class GameRun : IDisposable
{
    public readonly string DataPath = Path.Combine(Path.GetTempPath(), "house-test-" + Guid.NewGuid().ToString("N"));
    public MainMono Com;

    public GameRun(Action<string> beforeStart = null)
    {
        ResetGame();
        Player.Reset(DataPath);
        UnityEngine.Random.InitState(7);
        if (beforeStart != null)
        {
            beforeStart(DataPath);
        }
    }

    // Builds the scene and runs its first frame, as the host does.
    public GameRun Start()
    {
        Com = GameScene.Build();
        Frames(1);
        return this;
    }

    // A restart: the process ends and starts again on the same saved data.
    public GameRun Restart()
    {
        ResetGame();
        Player.Reset(DataPath);
        return Start();
    }

    public void Frames(int n)
    {
        for (int i = 0; i < n; i++)
        {
            Player.Frame(1f / 30);
        }
    }

    public void Wait(float seconds)
    {
        Frames((int)Math.Ceiling(seconds * 30));
    }

    // Holds a key down for a number of frames.
    public void HoldKey(KeyCode key, int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Player.HoldKey(key);
            Frames(1);
        }
    }

    // Menu: buys the first house, which loads it with its task points.
    public void EnterHouse()
    {
        Wait(2);
        Click("Middle/Customs1/Button");
        Wait(1);
    }

    // Holds the pointer down and sweeps it over a screen rectangle, a frame a position, then lets
    // go and waits for the progress check.
    public void Sweep(float x0, float x1, float y0, float y1, int n, float wait)
    {
        Player.PressPointer(0);
        for (int i = 0; i <= n; i++)
            for (int j = 0; j <= n; j++)
            {
                Player.MovePointer(x0 + (x1 - x0) * i / n, y0 + (y1 - y0) * j / n);
                Frames(1);
            }
        Player.ReleasePointer(0);
        Frames(1);
        Wait(wait);
    }

    public T Find<T>(string path) where T : Component
    {
        return Player.SceneComponents<T>().FirstOrDefault(c => Program.PathOf(c.transform).EndsWith(path));
    }

    public string Text(string path)
    {
        Text t = Find<Text>(path);
        return t == null ? null : t.text;
    }

    public void Click(string path)
    {
        Button b = Find<Button>(path);
        Assert.True(b != null && b.Click(), "no button to click at " + path);
        Frames(1);
    }

    public bool Logged(string part)
    {
        return Player.Log.Any(l => l.Contains(part));
    }

    static void ResetGame()
    {
        foreach (Type t in new[] { typeof(MainManager), typeof(UIManager), typeof(NumericalValue) })
        {
            t.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
        ((System.Collections.IDictionary)typeof(UIManager).GetField("m_dicPanelList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
    }

    public void Dispose()
    {
        ResetGame();
        Player.Reset(DataPath);
        Directory.Delete(DataPath, true);
    }
}
