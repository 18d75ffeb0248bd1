using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Launches the game through example/'s scenes and commands, with fresh progress, and keeps what it
/// printed.
/// </summary>
public static class Play
{
    private static StringWriter output;

    /// <summary>A new launch with the given saved values, run until the game scene is up.</summary>
    public static void Launch(params (string key, int value)[] saved)
    {
        GameManager.isRunning = GameManager.isContinueUsed = BuildManager.isBuildModeActive = false;
        PlayerPrefs.DeleteAll();
        foreach (var (key, value) in saved) PlayerPrefs.SetInt(key, value);
        output = new StringWriter();
        Console.SetOut(output);
        Scenes.Register();
        Engine.Launch("Splash");
    }

    public static void Game(params (string key, int value)[] saved)
    {
        Launch(saved);
        Do("wait 3.6");
    }

    public static void Do(params string[] lines)
    {
        foreach (string line in lines) Commands.Run(line);
    }

    public static string Screen => Commands.Screen();

    /// <summary>What was printed since the last call.</summary>
    public static string Printed()
    {
        string text = output.ToString();
        output.GetStringBuilder().Clear();
        return text;
    }

    public static GameManager Manager => GameManager.instance;
    public static PlayerController Ball => GameManager.instance.levelGenerator.playerController;

    public static GameObject[] Row(int row) =>
        Manager.levelGenerator.allObstacles.Where(o => o != null && o.name == row.ToString()).OrderBy(o => o.transform.position.x).ToArray();

    /// <summary>Plays on, unsteered, until the condition holds (or 100 seconds have gone).</summary>
    public static void Until(Func<bool> condition)
    {
        for (int i = 0; i < 6000 && !condition(); i++) Engine.Frame();
    }

    /// <summary>Plays on, unsteered, until the ball is at the given height or the run ends.</summary>
    public static void RideTo(float y) => Until(() => !GameManager.isRunning || Ball.transform.position.y >= y);

    public static void CrashLeft()
    {
        Do("tap pnl_touch", "press 540 300", "drag 400 300 0.5");
        for (int i = 0; i < 1200 && GameManager.isRunning; i++) Engine.Frame();
        Do("release");
    }
}
