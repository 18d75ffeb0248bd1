/*
 * Checks single game rules: most tests launch a fresh game through Play and drive it with typed
 * commands, and some call a rule or a conversion directly. Results are read from the camera's
 * body, saved progress, the printed log, the screen listing and one row's obstacles. Play.Printed
 * empties the log on each call, so each check sees only what came after the one before it.
 * Play.Launch clears every saved value, so each launch starts only from the tuples passed in, and
 * tests never run in parallel.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules that the jobs rest on.</summary>
public class RuleTests
{
    /// <summary>
    /// A level cell reused by the hole test, which changes one of its fields to get the clamped
    /// case.
    /// </summary>
    private const string Hole = "O|0|30|10|1|0|0|0|0|6|0";

    [Fact]
    public void Speed_GentleBeforeLevelFour_ThenByCycle_ThenTheLastSpeed()
    {
        // Each tuple is the saved level, the saved cycle and the expected upward camera speed. The
        // speed is compared to three decimal places.
        foreach (var (level, cycle, speed) in new[] { (3, 0, 1.275f), (4, 0, 1.5f), (4, 7, 1.8f) })
        {
            Play.Game(("lvl", level), ("levelCycle", cycle));
            // The tap starts the run, and the short wait lets the camera pick up its speed.
            Play.Do("tap pnl_touch", "wait 0.1");
            Assert.Equal(speed, Play.Manager.cameraController.rigid.velocity.y, 3);
        }
    }

    [Fact]
    public void CycleEnd_FinishingTheLastLevelOfACycleSavesTheCycleAndOpensTheEndGamePanel()
    {
        // The file is written before the launch and deleted right after it, so later tests launch
        // without it.
        File.WriteAllText("RemoteConfig.txt", "end_game_shown\tOn\n");
        Play.Game(("lvl", 100), ("levelCycle", 0));
        File.Delete("RemoteConfig.txt");
        Play.Do("tap pnl_touch");
        // Plays until the ball reaches height 1000 or the run ends, which plays out the level.
        Play.RideTo(1000);
        Play.Do("wait 2");
        // The saved cycle has gone from 0 to 1.
        Assert.Equal(1, SaveLoadManager.getLevelCycle());
        Assert.Contains("ad: rewarded 2", Play.Printed());
        // The first screen line lists the open panels, as the line checked after closing shows.
        Assert.Contains("pnl_gameEnd", Play.Screen.Split('\n')[0]);
        Play.Do("tap btn_closeEndGame", "wait 0.5");
        Assert.Equal("panels: pnl_inGame pnl_menu", Play.Screen.Split('\n')[0]);
        // The trailing newline makes this match 101 only, and not a longer number that starts with
        // it.
        Assert.Contains("txt_lvlStart: 101\n", Play.Screen);
    }

    [Fact]
    public void RatePrompt_OnlyOnLevelsThreeTenAndTwenty_OncePerLevel_NeverAfterAReview()
    {
        // No game is launched here, so saved values are cleared by hand.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("lvl", 4);
        Assert.False(RateManager.isCooledDown());
        PlayerPrefs.SetInt("lvl", 3);
        Assert.True(RateManager.isCooledDown());
        // With level 3 recorded as already asked, level 3 no longer qualifies, while level 10
        // still does.
        SaveLoadManager.setLastRate(3);
        Assert.False(RateManager.isCooledDown());
        PlayerPrefs.SetInt("lvl", 10);
        Assert.True(RateManager.isCooledDown());
        SaveLoadManager.setRateStatus(2);
        Assert.True(RateManager.isCooledDown());
        // At level 10 with rate status 2 the check passes, and with rate status 0 it fails.
        SaveLoadManager.setRateStatus(0);
        Assert.False(RateManager.isCooledDown());
    }

    [Fact]
    public void LevelCells_AWrongNumberIsReportedWithItsFieldAndPlace()
    {
        Play.Game(("admRights", 55));
        Play.Do("type inp_csv h;;;;c0;;;\\nv1;;K|x|1|1|1|0|0|0|0|0|0;;;;;", "tap btn_buildMode");
        Assert.Contains("\nArgumentException: Invalid conversion: string (\"x\") to int (colorIndex of L: 2 C: 1 in CSV: 700)\n", Play.Printed());
        Play.Do("type inp_csv h;;;;c0;;;\\nv1;;K|0|1|1|1|0|0|0|0|0|0@a|0|0|12|0|0|0|0|0;;;;;", "tap btn_buildMode");
        Assert.Contains("(entryTime of L: 2 C: 1 in CSV: 700)", Play.Printed());
    }

    [Fact]
    public void Conversions_EmptyIsZero_OtherTextThrows_ColoursByHexOrName()
    {
        Assert.Equal(0, "".ToInt());
        Assert.Equal(-12, "-12".ToInt());
        // Only an empty string counts as zero, so a lone space throws.
        Assert.Throws<ArgumentException>(() => " ".ToInt());
        Assert.Equal(0f, "".ToFloat());
        Assert.Equal(2.5f, "2.5".ToFloat());
        Assert.Equal(Color.red, "#F00".ToColor());
        Assert.Equal(Color.red, "FF0000".ToColor());
        Assert.Equal(Color.red, "red".ToColor());
        // An alpha of 80 in hex is 128.
        Assert.Equal(128 / 255f, "#FF000080".ToColor().a);
        // Five hex digits fit none of the accepted lengths.
        Assert.Equal("Invalid conversion: string (\"#12345\") to color", Assert.Throws<ArgumentException>(() => "#12345".ToColor()).Message);
    }

    [Fact]
    public void HolePlacement_FlushWithAWallAtTheSides_ClampedInsideNearTheCentre()
    {
        Play.Game(("admRights", 55));
        string clamped = Hole.Replace("0|0|0|6", "9|0|0|6");
        Play.Do("type inp_csv h;;;;c0;;;\\nv1;" + Hole + ";;;;" + clamped + ";;" + Hole, "tap btn_buildMode");
        GameObject[] holes = Play.Row(1);
        // Searches inactive children too, since some wall and half-circle parts are switched off.
        Transform Part(int hole, string name) => holes[hole].GetComponentsInChildren<Transform>(true).Single(t => t.name == name);
        // The side holes sit at mirrored positions, while the changed middle cell is held at
        // 2.049.
        Assert.Equal(new[] { -2.849f, 2.049f, 2.849f }, holes.Select(h => (float)Math.Round(h.transform.position.x, 3)));
        Assert.True(Part(0, "leftWall").gameObject.activeSelf);
        Assert.False(Part(0, "leftHalfCircle").gameObject.activeSelf);
        Assert.Equal(-1f, Part(0, "leftWall").localPosition.x);
        Assert.True(Part(1, "leftHalfCircle").gameObject.activeSelf && Part(1, "rightHalfCircle").gameObject.activeSelf);
        Assert.False(Part(1, "rightWall").gameObject.activeSelf);
        Assert.True(Part(2, "rightWall").gameObject.activeSelf);
        Assert.False(Part(2, "rightHalfCircle").gameObject.activeSelf);
    }

    [Fact]
    public void CustomMotion_DirectionsInDegrees_BoomerangCircleAndFriction()
    {
        Play.Game();
        var mover = new GameObject("mover");
        mover.AddComponent<Rigidbody>();
        Collider collider = mover.AddComponent<BoxCollider>();
        CustomMotion motion = mover.AddComponent<CustomMotion>();
        motion.setSpeedVector(12, 0, 90);
        Assert.Equal(new Vector3(0, 0, -0.996f), motion.spdVec);
        motion.setSpeedVector(12, 90, 0);
        Assert.Equal(new Vector3(0, 0.996f, 0), motion.spdVec);
        // Friction 5 gives a drag of 0.5 and no boomerang or physics material.
        motion.setBoomerangOrFriction(0, 5);
        Assert.Equal(0.5f, motion.rigid.drag);
        Assert.Null(collider.material);
        Assert.Equal(0f, motion.bmrg);
        // Boomerang 10 gives pattern 1, an x-pointing centre vector, a boomerang of 0.5 and the
        // first physics material.
        motion.setBoomerangOrFriction(10, 1);
        Assert.Equal(1, motion.pattern);
        Assert.Equal(new Vector3(0.996f, 0, 0), motion.cntrVec);
        Assert.Equal(0.5f, motion.bmrg);
        Assert.Same(Play.Manager.levelGenerator.physMats[0], collider.material);
        // A delay of 15 is stored as 1.5 seconds.
        motion.setDelay(15);
        Assert.Equal(1.5f, motion.delay);
    }
}
