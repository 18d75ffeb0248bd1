/*
 * Plays the game end to end and checks each job: every test starts a scene through the Play
 * helper, sometimes with name and value pairs passed in. It then drives the scene with text
 * commands such as tap, wait, press, drag, release, type and slide. Afterwards it checks the
 * printed screen, the live game objects and the values read back through SaveLoadManager. The
 * first line of Play.Screen names the open panels, and later lines of the form "name: text" carry
 * labels, so many checks look for a whole line ending in a newline. Static state such as
 * GameManager.isRunning and Time.timeScale is read straight after the commands, so the order of
 * those commands decides what each assertion sees.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test a job, played through the scenes and commands of example/.</summary>
public class JobTests
{
    /// <summary>
    /// The first screen line lists the open panels, for example "panels: pnl_inGame pnl_menu", or
    /// just "panels:" when none are open.
    /// </summary>
    private static string Panels => Play.Screen.Split('\n')[0];

    [Fact]
    public void Launch_SplashGivesWayToTheFirstLevelAndSecretTapsToggleAdmin()
    {
        Play.Launch(("highscore", 12));
        // Three taps on btn_threeTap followed by btn_oneTap do not grant admin. The next sequence
        // shows that four taps do, and that one further btn_oneTap clears admin again.
        Play.Do("tap btn_threeTap", "tap btn_threeTap", "tap btn_threeTap", "tap btn_oneTap");
        Assert.False(SaveLoadManager.isAdmin());
        Play.Do("tap btn_threeTap", "tap btn_threeTap", "tap btn_threeTap", "tap btn_threeTap", "tap btn_oneTap");
        Assert.True(SaveLoadManager.isAdmin());
        Play.Do("tap btn_oneTap");
        Assert.False(SaveLoadManager.isAdmin());

        // No panel is open at 3.4 s and both are open by 3.6 s, so the splash ends inside that
        // window.
        Play.Do("wait 3.4");
        Assert.Equal("panels:", Panels);
        Play.Do("wait 0.2");
        string screen = Play.Screen;
        Assert.Equal("panels: pnl_inGame pnl_menu", Panels);
        foreach (string line in new[] { "txt_lvlStart: 1", "txt_lvlEnd: 2", "txt_csvCode: 700", "txt_welcome: Stage 1", "txt_score: 12" })
            Assert.Contains(line + "\n", screen);

        // Counts the pieces expected from the level file: it skips the header row and each row's
        // first field, then keeps the non-empty cells.
        string[] cells = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources/Levels/_700.csv"))
            .Skip(1).SelectMany(l => l.Split(';').Skip(1)).Where(c => c != "").ToArray();
        // Field 10 of a cell counts one piece for each character other than '4' when it is longer
        // than one character, and one piece otherwise. For example, "0141" gives 3 pieces, while
        // the Cube constant's "0" gives 1.
        int pieces = cells.Sum(c => c.Split('|')[10] is string mesh && mesh.Length > 1 ? mesh.Count(d => d != '4') : 1);
        Assert.Equal(pieces, Play.Manager.levelGenerator.allObstacles.Count);
        GameObject enemy = Play.Row(25)[2];
        Assert.Equal("Enemy", enemy.tag);
        // -1.257 is minus one column width, 8.7975/7 ≈ 1.2568, the same width that the obstacle
        // test calls step.
        Assert.Equal(-1.257f, enemy.transform.position.x, 2);
    }

    [Fact]
    public void Play_TouchStartsTheRunAtTheLevelSpeed_DragSteers_ScoreAndBarRise()
    {
        Play.Game();
        // The touch panel starts the run, and after a second the camera is climbing at the level's
        // speed while the ball is still centred.
        Play.Do("tap pnl_touch", "wait 1");
        Assert.True(GameManager.isRunning);
        Assert.Equal(1.275f, Play.Manager.cameraController.rigid.velocity.y, 3);
        Assert.Equal(0f, Play.Ball.transform.position.x, 2);
        // The press is at x 540, the middle of the stub's 1080-pixel-wide screen. Dragging 100
        // pixels to the right moves the ball more than half a unit to the right.
        Play.Do("press 540 300", "drag 640 300 0.5", "release", "wait 2");
        float x = Play.Ball.transform.position.x;
        Assert.True(x > 0.5f);
        // A finger held still does not push, though its press frame runs no physics step.
        Play.Do("press 100 300", "wait 0.5", "release");
        Assert.Equal(x, Play.Ball.transform.position.x, 2);
        int score = (int)Play.Manager.score;
        Assert.True(score > 2);
        // The score line on screen must match the manager's score truncated to an integer.
        Assert.Contains("txt_score: " + score + "\n", Play.Screen);
        Assert.True(Play.Manager.uiManager.imgs.img_bar.fillAmount > 0.05f);
        // Falling back and climbing again to a height already reached scores nothing.
        Play.Do("press 540 300", "drag 540 100 0.3", "release");
        // The drag 200 pixels downwards pulls the ball back, and the next assertion checks that it
        // drops more than two units below the height where the score was recorded.
        float best = Play.Manager.score, y = Play.Ball.transform.position.y;
        Play.Do("wait 1");
        Assert.True(Play.Ball.transform.position.y < y - 2);
        Play.RideTo(y);
        Assert.Equal(best, Play.Manager.score);
        // A long drag stops at the track's wall.
        Play.Do("press 540 300", "drag 0 300 0.5", "release", "wait 1");
        // The drag runs to the screen's left edge, yet the ball stays between -4.4 and -3.5, which
        // is near half the 8.7975-unit track width.
        Assert.InRange(Play.Ball.transform.position.x, -4.4f, -3.5f);
    }

    [Fact]
    public void Crash_OnAnEnemy_SlowsFlashesShattersAndShowsTheBest_ThenAFreshLevel()
    {
        Play.Game(("atb", 3));
        // The crash must show its effects at once: a failure haptic is printed, time runs at a
        // fifth of normal speed, a flash appears, and the ball's mesh is hidden while its shell
        // pieces are spawned.
        Play.CrashLeft();
        Assert.Contains("haptic: Failure", Play.Printed());
        Assert.Equal(0.2f, Time.timeScale);
        Assert.True(Play.Manager.uiManager.imgs.img_flash.enabled);
        Assert.False(Play.Ball.GetComponent<MeshRenderer>().enabled);
        Assert.Contains(Engine.Objects, o => o.GetComponent<ShellFadeOut>() != null);
        int best = (int)Play.Manager.score;
        Assert.True(best > 3);

        // After two seconds the restart panel shows the best score, which the crash left equal to
        // the run's score.
        Play.Do("wait 2");
        Assert.Equal("panels: pnl_inGame pnl_restart", Panels);
        Assert.Contains("txt_allTimeBest0: Best: " + best + "\n", Play.Screen);
        // Restarting gives a fresh level: the score is 0, the ball line reads position 0, 0, 3.5
        // in white, and time runs at normal speed again.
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
        // Riding to height 1000 goes past the level's end, so the run has stopped by the time
        // control returns.
        Play.RideTo(1000);
        Assert.False(GameManager.isRunning);
        Play.Do("wait 0.5");
        Assert.Equal("panels: pnl_inGame pnl_levelComp", Panels);
        // The finish saves the run's score as the high score, so the two must be equal.
        Assert.True(SaveLoadManager.getHighScore() > 30);
        Assert.Equal((int)Play.Manager.score, SaveLoadManager.getHighScore());
        // The next level is built between 1.4 s and 1.6 s after the finish: level 1 still shows at
        // 1.4 s, and by 1.6 s level 2 shows with its file code moved from 700 to 701.
        Play.Do("wait 0.9");
        Assert.Contains("txt_lvlStart: 1\n", Play.Screen);
        Play.Do("wait 0.2");
        Assert.Contains("txt_lvlStart: 2\ntxt_lvlEnd: 3\n", Play.Screen);
        Assert.Contains("txt_csvCode: 701", Play.Screen);
    }

    [Fact]
    public void Continue_CountsDownFromTen_TheAdContinuesFromTheCrashLine_NoThanksOrZeroStartsAfresh()
    {
        Play.Game();
        Play.CrashLeft();
        // The timer reads 7 three and a half seconds after the continue panel opens, which fits a
        // countdown starting at ten.
        Play.Do("wait 2", "tap btn_openContinue", "wait 3.5");
        Assert.Contains("txt_timer: 7\n", Play.Screen);
        int score = (int)Play.Manager.score;
        Play.Do("tap btn_continue", "wait 0.5");
        Assert.Contains("ad: rewarded for continue", Play.Printed());
        Assert.True(GameManager.isContinueUsed);
        Assert.Equal(1, GameManager.rewardedUsage);
        Assert.Contains("txt_score: " + score + "\n", Play.Screen);
        // After the rewarded continue, the last three obstacles created are friends named -1, 0
        // and 1.
        GameObject[] friends = Play.Manager.levelGenerator.allObstacles.TakeLast(3).ToArray();
        Assert.Equal(new[] { "-1", "0", "1" }, friends.Select(o => o.name));
        Assert.All(friends, o => Assert.Equal("Friend", o.tag));
        // The crash row is rebuilt just above the start, with the three friends below it.
        Assert.Equal(7.82f + 4 * 1.257f, Play.Row(25)[0].transform.position.y, 1);

        Play.CrashLeft();
        // Choosing "no thanks" clears the continue flag and starts over from a score of 0.
        Play.Do("wait 2", "tap btn_openContinue", "wait 2.5", "tap btn_noThanks", "wait 0.5");
        Assert.False(GameManager.isContinueUsed);
        Assert.Contains("txt_score: 0\n", Play.Screen);

        Play.CrashLeft();
        // At ten seconds the continue panel's image is still shown; one second later the game is
        // back at the menu and the rewarded count has been reset to 0.
        Play.Do("wait 2", "tap btn_openContinue", "wait 10");
        Assert.True(Play.Manager.uiManager.panels.pnl_continue.GetComponent<UnityEngine.UI.Image>().enabled);
        Play.Do("wait 1");
        Assert.Equal("panels: pnl_inGame pnl_menu", Panels);
        Assert.Equal(0, GameManager.rewardedUsage);
    }

    [Fact]
    public void ColorSwap_PassingTheGateChangesTheBallsColourAndFlipsFriendAndEnemyBehindIt()
    {
        Play.Game(("lvl", 2));
        LevelGenerator level = Play.Manager.levelGenerator;
        // This records each non-neutral obstacle past row 17 together with its tag before the gate
        // is passed, so the tags can be compared once the colour has swapped.
        var behind = level.allObstacles.Where(o => int.Parse(o.name) > 17 && !o.CompareTag("Neutral")).Select(o => (o, o.tag)).ToList();
        Assert.Contains(behind, b => b.tag == "Friend");
        Assert.Contains(behind, b => b.tag == "Enemy");
        GameObject gate = level.allObstacles.Single(o => o.GetComponent<ColorSwap>() != null);
        Play.Do("tap pnl_touch");
        Play.RideTo(gate.transform.position.y - 1);
        // The third line from the end is the ball line, which ends in the ball's colour; before
        // the gate that colour is white.
        Assert.EndsWith("#FFFFFF", Play.Screen.Split('\n')[^3]);
        Play.RideTo(gate.transform.position.y + 1);
        Play.Do("wait 0.5");
        Assert.True(GameManager.isRunning);
        Assert.Equal(2, level.playerColorIndex);
        Assert.EndsWith("#" + ColorUtility.ToHtmlStringRGB(level.materials[2].color), Play.Screen.Split('\n')[^3]);
        Assert.NotEqual(level.materials[0].color, level.materials[2].color);
        // Obstacles destroyed since the snapshot are skipped, and every one that remains must have
        // the opposite tag from the one recorded.
        Assert.All(behind.Where(b => b.o != null), b => Assert.NotEqual(b.tag, b.o.tag));
    }

    private const string Cube = "K|0|1|1|1|0|0|0|0|0|0";

    [Fact]
    public void Obstacles_CellsBecomeShapedPlacedObjects_MoversStartInView_GlassBreaksIntoFragmentsThatGoOffScreen()
    {
        Play.Game(("admRights", 55));
        // The pasted level separates rows with a literal backslash and n, as typed into the field.
        // It holds a header, a mover in row 1, empty rows 2 to 8, and filled rows 9, 10 and 12.
        string level = "h;;;;c0;;;\\nv1;;;;;;;K|1|1|1|1|0|0|0|0|0|0@0|180|0|12|0|0|0|0|0" + string.Concat(Enumerable.Range(2, 7).Select(j => "\\n" + j + ";;;;;;;"))
            + "\\n9;C|1|2|2|2|45|5|0|0|0|0;;;;;;K|0|1|1|1|0|0|0|0|1|0\\n10;;K|0|1|1|1|0|0|0|0|0|0141;;;;C|4|1|1|1|0|0|0|0|4|0;\\n11;;;;;;;\\n12;;;;K|4|1|1|1|0|0|0|0|2|0;;;";
        Play.Do("type inp_csv " + level, "tap btn_buildMode");
        LevelGenerator generator = Play.Manager.levelGenerator;
        // The track is seven columns across 8.7975 units, so step ≈ 1.2568.
        float step = 8.7975f / 7;

        GameObject shaped = Play.Row(9)[0];
        Assert.NotNull(shaped.GetComponent<SphereCollider>());
        Assert.Equal("Enemy", shaped.tag);
        Assert.Same(generator.materials[1], shaped.GetComponent<MeshRenderer>().material);
        Assert.Equal(Vector3.one * 2, shaped.transform.localScale);
        // The cell's rotation of 45 turns the right vector up by sin 45° ≈ 0.707.
        Assert.Equal(0.707f, (shaped.transform.rotation * Vector3.right).y, 2);
        // -3 * step + step / 2 ≈ -3.142.
        Assert.Equal(-3 * step + step / 2, shaped.transform.position.x, 2);
        Assert.True(Play.Row(9)[1].GetComponent<Rigidbody>().isKinematic);
        GameObject[] row10 = Play.Row(10);
        // The "0141" cell gives the first three objects at half scale. The following cell adds the
        // neutral object at an eighth of the scale.
        Assert.Equal(new[] { "Friend", "Enemy", "Enemy", "Neutral" }, row10.Select(o => o.tag));
        Assert.All(row10.Take(3), o => Assert.Equal(Vector3.one / 2, o.transform.localScale));
        Assert.Equal(Vector3.one / 8, row10[3].transform.localScale);
        GameObject glass = Play.Row(12).Single();
        Assert.NotNull(glass.GetComponent<Glass>());
        Assert.Equal("Neutral", glass.tag);

        GameObject mover = Play.Row(1).Single();
        Play.Do("tap pnl_touch");
        // Breaking the glass leaves a holder named after row 12 with four fragments as the newest
        // obstacle.
        Play.Until(() => glass == null);
        GameObject fragments = generator.allObstacles.Last();
        Assert.Equal("12", fragments.name);
        Assert.Equal(4, fragments.transform.childCount);
        Assert.Equal(Vector3.zero, mover.GetComponent<Rigidbody>().velocity);
        // The mover stays at rest until it is level with the top of the camera's view, and only
        // then starts moving left.
        Play.Until(() => mover.GetComponent<Rigidbody>().velocity != Vector3.zero);
        Assert.Equal(mover.transform.position.y, Play.Manager.cameraController.transform.position.y + Play.Manager.cameraController.mostTop, 0);
        Assert.Equal(-0.996f, mover.GetComponent<Rigidbody>().velocity.x, 2);
        // The fragments are removed only after they leave the screen, and the run must still be
        // going when they are all gone.
        Play.Until(() => fragments.transform.childCount == 0);
        Assert.True(GameManager.isRunning);
        Assert.Equal(0, fragments.transform.childCount);
    }

    [Fact]
    public void Holes_TheOpeningTakesItsSize_ObstaclesAndTheBallPassIn_GettingOutRestores_DroppingThroughEndsTheRun()
    {
        Play.Game(("lvl", 3));
        // In level 3 the hole is the third object of row 22, centred at x 0. Its bridge,
        // layerChanger and right half circle are sized and placed to match the opening.
        GameObject hole = Play.Row(22)[2];
        Transform Part(string name) => hole.GetComponentsInChildren<Transform>(true).Single(t => t.name == name);
        Assert.Equal(0f, hole.transform.position.x, 3);
        Assert.Equal(new Vector3(2, 1, 1), Part("bridge").localScale);
        Assert.Equal(new Vector3(3.12f, 0.8f, 0.8f), Part("layerChanger").localScale);
        Assert.Equal(1f, Part("rightHalfCircle").localPosition.x);
        Play.Do("wait 0.1");
        // Within 0.1 s the hole's neighbours in row 22 are moved to the HoleObstacles layer.
        Assert.Equal(LayerMask.NameToLayer("HoleObstacles"), Play.Row(22)[1].layer);
        Assert.Equal(LayerMask.NameToLayer("HoleObstacles"), Play.Row(22)[3].layer);

        Play.Do("tap pnl_touch");
        Play.Until(() => Play.Ball.touchController.inHole);
        // Inside the hole the ball switches to the HolePlayer layer with a mass of 1. Once it is
        // out, it goes back to the Player layer with a mass of 1000.
        Assert.Equal(LayerMask.NameToLayer("HolePlayer"), Play.Ball.gameObject.layer);
        Assert.Equal(1f, Play.Ball.touchController.rb.mass);
        Play.Until(() => !Play.Ball.touchController.inHole);
        Assert.True(GameManager.isRunning);
        Assert.Equal(LayerMask.NameToLayer("Player"), Play.Ball.gameObject.layer);
        Assert.Equal(1000f, Play.Ball.touchController.rb.mass);

        Play.Game(("lvl", 3));
        Play.Do("tap pnl_touch");
        Play.Until(() => Play.Ball.touchController.inHole);
        // The stand-in has no gravity: the ball is put where it would have fallen through the opening.
        Play.Ball.transform.localPosition += new Vector3(0, 0, 1);
        Play.Do("wait 0.1");
        Assert.False(GameManager.isRunning);
        // Dropping through ends the run and records 23 as the game-over line.
        Assert.Equal(23, LevelGenerator.gameOverLine);
        float depth = Play.Ball.transform.localPosition.z;
        Play.Do("wait 2");
        // The ball keeps sinking along z after the run ends and stays visible, and then the
        // restart panel appears.
        Assert.True(Play.Ball.transform.localPosition.z > depth);
        Assert.True(Play.Ball.GetComponent<MeshRenderer>().enabled);
        Assert.Equal("panels: pnl_inGame pnl_restart", Panels);
    }

    [Fact]
    public void Settings_OpenAndClose_VibrationAndSoundBySliderOrButton_SavedAndApplied()
    {
        Play.Game();
        Play.Do("tap btn_settings", "wait 0.5");
        Assert.Equal("panels: pnl_inGame pnl_menu pnl_settings", Panels);
        SoundManager sounds = Play.Ball.soundManager;
        // Sound starts muted. Moving the slider to 1 plays the win sound, saves the setting and
        // unmutes both sources.
        Assert.True(sounds.collision.mute);
        Play.Do("slide sld_sound 1");
        Assert.Contains("sound: win", Play.Printed());
        Assert.True(SaveLoadManager.soundActive());
        Assert.False(sounds.collision.mute || sounds.others.mute);
        Play.Do("tap btn_sound");
        Assert.False(SaveLoadManager.soundActive());
        Assert.True(sounds.others.mute);
        // Turning vibration off shows the crossed-out line and prints no haptic, until the slider
        // turns vibration on again and prints a selection haptic.
        Play.Do("tap btn_vibration");
        Assert.False(SaveLoadManager.vibrationActive());
        Assert.True(Play.Manager.uiManager.imgs.img_vibrationLine.gameObject.activeSelf);
        Assert.DoesNotContain("haptic", Play.Printed());
        Play.Do("slide sld_vibration 1");
        Assert.Contains("haptic: Selection", Play.Printed());
        Play.Do("tap btn_closeSettings", "wait 0.5");
        Assert.Equal("panels: pnl_inGame pnl_menu", Panels);

        // Values given at launch are applied at once: sound is unmuted and the vibration slider
        // sits at 0.
        Play.Game(("sound", 1), ("vibration", 0));
        Assert.False(Play.Ball.soundManager.collision.mute);
        Assert.Equal(0f, Play.Manager.uiManager.slds.sld_vibration.value);
    }

    [Fact]
    public void Rating_PromptAfterLevelThree_FourOrFiveStarsOpenTheStore_FewerOpenTheReviewMail_ClosingThePopup()
    {
        // Finishing level 3 opens the rating popup and records 3 as the level of the last prompt.
        Play.Game(("lvl", 3));
        Play.Do("tap pnl_touch");
        Play.RideTo(1000);
        Play.Do("wait 0.5");
        Assert.Contains("pnl_rate", Panels);
        Assert.Equal(3, SaveLoadManager.getLastRate());
        // With Star_btn1 chosen, the rate button shows a review field instead of opening the
        // store. Submitting the review opens a mail link and closes the popup.
        Play.Do("tap Star_btn1", "tap btn_rate");
        Assert.Contains("txt_review: ", Play.Screen);
        Assert.DoesNotContain("open URL", Play.Printed());
        Play.Do("type inp_review Too fast for me", "tap btn_submit", "wait 0.5");
        Assert.Contains("open URL: mailto:contact@studio.example?subject=", Play.Printed());
        Assert.DoesNotContain("pnl_rate", Panels);

        RateManager rate = Play.Manager.rateManager;
        // Rate reopens the popup directly, so the store path and the close button can each be
        // checked without finishing another level.
        rate.Rate();
        Play.Do("wait 0.5", "tap Star_btn3", "tap btn_rate", "wait 0.5");
        Assert.Contains("open URL: market://details?id=com.example.game", Play.Printed());
        Assert.DoesNotContain("pnl_rate", Panels);
        rate.Rate();
        Play.Do("wait 0.5", "tap btn_closeRate", "wait 0.5");
        Assert.DoesNotContain("pnl_rate", Panels);
        Assert.DoesNotContain("open URL", Play.Printed());
    }

    [Fact]
    public void Admin_FpsReadout_RestartButtonReloads_LevelButton_BuildModePlaysAPastedLevel()
    {
        Play.Game(("admRights", 55));
        Play.Do("wait 2");
        // The admin readout shows both the frame time and the frame rate.
        Assert.Contains("fpsIndicator: 16.7 ms (60 fps)\n", Play.Screen);
        Play.Do("tap btn_level");
        Assert.Equal(2, SaveLoadManager.getLevel());
        GameManager before = Play.Manager;
        // The restart button reloads the scene, so the old manager compares equal to null as a
        // destroyed object, and the new scene shows level 2's file code 701.
        Play.Do("tap restartButton", "wait 0.1");
        Assert.True(before == null);
        Assert.Contains("txt_csvCode: 701\n", Play.Screen);

        Play.Do("type inp_csv h;;;;c0;;;\\nv1;;;" + Cube + ";;;;", "tap btn_buildMode");
        Assert.True(BuildManager.isBuildModeActive);
        // The single cube sits in the third column, one step left of centre, as in the launch
        // test.
        Assert.Equal(-1.257f, Play.Manager.levelGenerator.allObstacles.Single().transform.position.x, 2);
        Play.Do("tap pnl_touch", "wait 0.1");
        Assert.Equal(1f, Play.Manager.cameraController.rigid.velocity.y);
        // Building with an empty field leaves build mode and restores the saved level's file 701.
        Play.Do("type inp_csv", "tap btn_buildMode");
        Assert.False(BuildManager.isBuildModeActive);
        Assert.Equal("701", Play.Manager.levelGenerator.levelNumber);
    }

    [Fact]
    public void Quality_TheFirstLaunchFrameRateTestSetsTheQualityLevelAndTheLevelFiles()
    {
        // Each pass runs three runs of 30 frames at a fixed frame time. At 1/60 ≈ 0.0167 s, which
        // is under 0.02, the device is marked high-end and quality rises from 2 to 3. At 1/30 ≈
        // 0.0333 s both stay as they were.
        foreach (float frame in new[] { 1 / 60f, 1 / 30f })
        {
            Play.Game(("admRights", 55));
            Assert.Equal(0, SaveLoadManager.getHighEndDevice());
            Assert.Equal(2, QualitySettings.GetQualityLevel());
            for (int run = 0; run < 3; run++)
            {
                Play.Do("tap pnl_touch");
                for (int i = 0; i < 30; i++) Engine.Frame(frame);
                Play.Do("tap restartButton", "wait 0.1");
            }
            Assert.Equal(frame < 0.02f ? 1 : 0, SaveLoadManager.getHighEndDevice());
            Assert.Equal(frame < 0.02f ? 3 : 2, QualitySettings.GetQualityLevel());
        }
    }

    [Fact]
    public void Links_ThePrivacyLinkOpensItsAddress()
    {
        Play.Game();
        // The privacy button must print the privacy address as an opened URL.
        Play.Do("tap btn_settings", "wait 0.5", "tap btn_privacy");
        Assert.Contains("open URL: https://studio.example/privacy\n", Play.Printed());
    }
}
