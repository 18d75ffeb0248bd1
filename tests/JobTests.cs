using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test a job, played through the scenes and commands of example/.</summary>
public class JobTests
{
    private static string Panels => Play.Screen.Split('\n')[0];

    [Fact]
    public void Launch_SplashGivesWayToTheFirstLevelAndSecretTapsToggleAdmin()
    {
        Play.Launch(("highscore", 12));
        Play.Do("tap btn_threeTap", "tap btn_threeTap", "tap btn_threeTap", "tap btn_oneTap");
        Assert.False(SaveLoadManager.isAdmin());
        Play.Do("tap btn_threeTap", "tap btn_threeTap", "tap btn_threeTap", "tap btn_threeTap", "tap btn_oneTap");
        Assert.True(SaveLoadManager.isAdmin());
        Play.Do("tap btn_oneTap");
        Assert.False(SaveLoadManager.isAdmin());

        Play.Do("wait 3.4");
        Assert.Equal("panels:", Panels);
        Play.Do("wait 0.2");
        string screen = Play.Screen;
        Assert.Equal("panels: pnl_inGame pnl_menu", Panels);
        foreach (string line in new[] { "txt_lvlStart: 1", "txt_lvlEnd: 2", "txt_csvCode: 700", "txt_welcome: Stage 1", "txt_score: 12" })
            Assert.Contains(line + "\n", screen);

        string[] cells = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources/Levels/_700.csv"))
            .Skip(1).SelectMany(l => l.Split(';').Skip(1)).Where(c => c != "").ToArray();
        int pieces = cells.Sum(c => c.Split('|')[10] is string mesh && mesh.Length > 1 ? mesh.Count(d => d != '4') : 1);
        Assert.Equal(pieces, Play.Manager.levelGenerator.allObstacles.Count);
        GameObject enemy = Play.Row(25)[2];
        Assert.Equal("Enemy", enemy.tag);
        Assert.Equal(-1.257f, enemy.transform.position.x, 2);
    }

    [Fact]
    public void Play_TouchStartsTheRunAtTheLevelSpeed_DragSteers_ScoreAndBarRise()
    {
        Play.Game();
        Play.Do("tap pnl_touch", "wait 1");
        Assert.True(GameManager.isRunning);
        Assert.Equal(1.275f, Play.Manager.cameraController.rigid.velocity.y, 3);
        Assert.Equal(0f, Play.Ball.transform.position.x, 2);
        Play.Do("press 540 300", "drag 640 300 0.5", "release", "wait 2");
        Assert.True(Play.Ball.transform.position.x > 0.5f);
        int score = (int)Play.Manager.score;
        Assert.True(score > 2);
        Assert.Contains("txt_score: " + score + "\n", Play.Screen);
        Assert.True(Play.Manager.uiManager.imgs.img_bar.fillAmount > 0.05f);
    }

    [Fact]
    public void Crash_OnAnEnemy_SlowsFlashesShattersAndShowsTheBest_ThenAFreshLevel()
    {
        Play.Game(("atb", 3));
        Play.CrashLeft();
        Assert.Contains("haptic: Failure", Play.Printed());
        Assert.Equal(0.2f, Time.timeScale);
        Assert.True(Play.Manager.uiManager.imgs.img_flash.enabled);
        Assert.False(Play.Ball.GetComponent<MeshRenderer>().enabled);
        Assert.Contains(Engine.Objects, o => o.GetComponent<ShellFadeOut>() != null);
        int best = (int)Play.Manager.score;
        Assert.True(best > 3);

        Play.Do("wait 2");
        Assert.Equal("panels: pnl_inGame pnl_restart", Panels);
        Assert.Contains("txt_allTimeBest0: Best: " + best + "\n", Play.Screen);
        Play.Do("tap pnl_restart", "wait 0.5");
        Assert.Equal("panels: pnl_inGame pnl_menu", Panels);
        Assert.Contains("txt_score: 0\n", Play.Screen);
        Assert.Contains("ball: 0.00 0.00 3.50 #FFFFFF", Play.Screen);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Finish_SavesTheScore_ShowsLevelComplete_BuildsTheNextLevelAfterOneAndAHalfSeconds()
    {
        Play.Game();
        Play.Do("tap pnl_touch");
        Play.RideTo(1000);
        Assert.False(GameManager.isRunning);
        Assert.Equal("panels: pnl_inGame pnl_levelComp", Panels);
        Assert.True(SaveLoadManager.getHighScore() > 30);
        Assert.Equal((int)Play.Manager.score, SaveLoadManager.getHighScore());
        Play.Do("wait 1.4");
        Assert.Contains("txt_csvCode: 700", Play.Screen);
        Play.Do("wait 0.2");
        Assert.Contains("txt_lvlStart: 2\ntxt_lvlEnd: 3\n", Play.Screen);
        Assert.Contains("txt_csvCode: 701", Play.Screen);
        Assert.Contains("pnl_menu", Panels);
    }
}
