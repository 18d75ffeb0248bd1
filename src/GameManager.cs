/*
 * Coordinates a run: it holds the shared GameManager.instance that other components reach, reads
 * speeds and UI flags from Remote Config, and sets the camera speed on start. It also handles game
 * over, restart, continue and level completion. The saved high score acts as the running score
 * carried between levels: gameOver zeroes it, a continue or a level completion stores the current
 * score, and resetGame reloads score from it. startGame sets isRunning true, and gameOver,
 * RestartButtonOnClick and nextLevelInit clear it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using Firebase.RemoteConfig;
using System;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    public LevelGenerator levelGenerator;
    public UIManager uiManager;
    public CameraController cameraController;
    public RateManager rateManager;

    public ParticleSystem endLevelStar0;
    public ParticleSystem endLevelStar1;

    /// <summary>
    /// Entry 0 is the number of levels per cycle, and the entries from 1 on set the camera speed.
    /// </summary>
    public System.Collections.Generic.List<int> speedList = new System.Collections.Generic.List<int>();

    public float score;
    public static bool isRunning;
    public static bool isContinueUsed;
    public static int rewardedUsage;

    public float buildModeCamSpeed = 1;
    
    private float timer;

    void Awake()
    {
        // Set first, because later calls and other components reach the manager through instance.
        instance = this;
        uiManager.speedUpTimer();
        GC.Collect();
        ParseSpeeds();
        ApplySomeFirebaseValues();
    }

    private void ApplySomeFirebaseValues()
    {
        // Each setting has its own try, so a failing key leaves only that setting at its existing
        // value.
        try
        {
            uiManager.isEndGameShown = FirebaseRemoteConfig.GetValue("end_game_shown").StringValue.ToLower() == "true" || FirebaseRemoteConfig.GetValue("end_game_shown").StringValue.ToLower() == "on";
        }
        catch { }
        try
        {
            uiManager.scoreActive = FirebaseRemoteConfig.GetValue("score_active").StringValue.ToLower() == "true" || FirebaseRemoteConfig.GetValue("score_active").StringValue.ToLower() == "on";
            uiManager.txts.txt_score.transform.parent.gameObject.SetActive(uiManager.scoreActive);
            uiManager.txts.txt_allTimeBest0.gameObject.SetActive(uiManager.scoreActive);
            uiManager.txts.txt_allTimeBest1.gameObject.SetActive(uiManager.scoreActive);
        }
        catch { }
        try
        {
            uiManager.noThanksDelay = (float)FirebaseRemoteConfig.GetValue("no_thanks_delay").DoubleValue;
            // When SaveLoadManager.hasNoAds() is true, or the remote value is negative, the delay
            // becomes zero.
            if (uiManager.noThanksDelay < 0 || SaveLoadManager.hasNoAds())
                uiManager.noThanksDelay = 0;
        }
        catch { }
    }

    public void FirstLaunchProcess() {
        // A level cycle of -1 marks data not yet initialised, and setting the cycle to 0 after
        // randomising makes this block run only once.
        if (SaveLoadManager.getLevelCycle() == -1) {
            SaveLoadManager.randomizeDataLevel();
            SaveLoadManager.setLevelCycle(0);
        }
    }
    public void startGame() {
        uiManager.panels.pnl_touch.SetActive(false);
        levelGenerator.playerController.touchController.rb.constraints = 0;
        if (BuildManager.isBuildModeActive)
        {
            cameraController.setSpeed(buildModeCamSpeed > 0.1f ? buildModeCamSpeed : 1);
        }
        else
        {
            // With the default list, levels below 4 get 150 * 0.0085 = 1.275. After that, cycle 0
            // uses 150 / 100 = 1.5, and any cycle from 3 on uses the last entry, 1.8.
            if (SaveLoadManager.getLevel() < 4)
            {
                cameraController.setSpeed(speedList[1] * 0.0085f);
            }
            else if (SaveLoadManager.getLevelCycle() < (speedList.Count - 1))
                cameraController.setSpeed(speedList[SaveLoadManager.getLevelCycle() + 1] / 100f);
            else
                cameraController.setSpeed(speedList[speedList.Count - 1] / 100f);
        }
        uiManager.startGameAnim();
        isRunning = true;
    }

    private void ParseSpeeds()
    {
        string speeds;
        try
        {
            speeds = FirebaseRemoteConfig.GetValue("speed").StringValue;
        }
        catch
        {
            speeds = "100,150,160,170,180";
        }
        // The try covers only the lookup, so an entry that is not an integer makes int.Parse throw
        // out of Awake.
        string[] speedEntries = speeds.Trim().Split(',');
        foreach (string speedEntry in speedEntries)
        {
            speedList.Add(int.Parse(speedEntry));
        }
    }

    public void gameOver(bool collision = true) {
        VibrationManager.Vibrate(HapticTypes.Failure);
        // Zeroing the carried score here is what makes the next fresh resetGame start from 0.
        SaveLoadManager.setHighScore(0);
        levelGenerator.StopAllCoroutines();
        if ((int)score > SaveLoadManager.getAllTimeBest())
        {
            SaveLoadManager.setAllTimeBest((int)score);
        }
        isRunning = false;
        uiManager.gameOverAnimation(onGameOverAnimCompleted);
        levelGenerator.playerController.setActive(false);
        if (collision)
        {
            levelGenerator.playerController.fractureAnimation();
        }
        else
        {
            // Started by name so that resetGame can stop it with StopCoroutine using the same
            // string.
            levelGenerator.playerController.StartCoroutine("dropAnimation");
        }
    }

    public void RestartButtonOnClick()
    {
        isRunning = false;
        levelGenerator.playerController.setActive(false);
        cameraController.resetCamera();
        SceneManager.LoadScene("Game", LoadSceneMode.Single);
    }

    public void resetGame(bool isContinue = false) {
        if (isContinue) {
            rewardedUsage++;
            // A continue keeps the progress fill and stores the current score so it is reloaded
            // below. A fresh game clears rewardedUsage, the fill and the player colour index
            // instead.
            uiManager.alreadyFilled = uiManager.fillRate;
            SaveLoadManager.setHighScore((int)score);
        }
        else { 
            rewardedUsage = 0;
            uiManager.alreadyFilled = 0;
            levelGenerator.playerColorIndex = 0;
        }
        isContinueUsed = isContinue;
        levelGenerator.playerController.StopCoroutine("dropAnimation");
        uiManager.txts.txt_score.text = SaveLoadManager.getHighScore().ToString();
        // For example, after a game over the stored value is 0, so score restarts at 0; after a
        // continue at score 37, it resumes at 37.
        score = SaveLoadManager.getHighScore();
        uiManager.txts.successRate.gameObject.SetActive(false);
        uiManager.panels.pnl_touch.SetActive(true);
        uiManager.speedUpTimer();
        uiManager.closePercentageTexts();
        EZCameraShake.CameraShaker.Instance.cameraShakeInstances.Clear();
        cameraController.resetCamera();
        levelGenerator.destroyLevel();
        levelGenerator.playerController.setActive(true);
        uiManager.handAnimation.SetActive(true);
        uiManager.setActivePanel(uiManager.panels.pnl_menu, true);
        uiManager.resetFillAmount();
    }

    void onGameOverAnimCompleted() {
        uiManager.openRestartPanel();
    }

    public void nextLevel() {
        VibrationManager.Vibrate(HapticTypes.Success);
        SaveLoadManager.setHighScore((int)score);
        if(SaveLoadManager.getHighScore() > SaveLoadManager.getAllTimeBest())
        {
            SaveLoadManager.setAllTimeBest(SaveLoadManager.getHighScore());
        }
        levelGenerator.playerController.soundManager.PlayWinSound();
        endLevelStar0.Play();
        endLevelStar1.Play();
        uiManager.openLevelCompPanel();
        if (RateManager.isCooledDown())
            rateManager.Rate();
        // Completing a level resets the interstitial cooldown to the default interval.
        AdManager.interstitialCooldown = AdManager.defaultAdInterval;
        AdjustManager.LogEvent("lvl" + SaveLoadManager.getLevel());
        levelGenerator.bestHeight = 0;
        uiManager.imgs.img_bar.fillAmount = 1f;
        StartCoroutine("nextLevelInit");
    }

    public void OnContinueButtonClick() {
        AdManager.instance.showRewardedForColor();
    }

    IEnumerator nextLevelInit() {
        isRunning = false;
        levelGenerator.playerController.setActive(false);
        yield return new WaitForSeconds(1.5f);
        endLevelStar0.Stop();
        endLevelStar0.Clear();
        endLevelStar1.Stop();
        endLevelStar1.Clear();
        uiManager.closeLevelCompPanel();
        SaveLoadManager.increaseLevel();
        // Integer division groups levels into cycles of speedList[0]. With 100, reaching level 101
        // gives (101 - 1) / 100 = 1, which is above cycle 0, so the cycle advances and the
        // end-game panel may open.
        if ((SaveLoadManager.getLevel()-1) / speedList[0] > SaveLoadManager.getLevelCycle()) {
            
            SaveLoadManager.setLevelCycle((SaveLoadManager.getLevel()-1) / speedList[0]);
            if (uiManager.isEndGameShown)
            {
                uiManager.openEndGamePanel();
            }
            else
            {
                resetGame();
            }
        } else {
            resetGame();
        }
    }
}
