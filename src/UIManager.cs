/*
 * Drives the game's on-screen interface. After each frame's movement it turns the player's height
 * into a progress-bar fill and a score that grows only at a new peak. Panels are shown or hidden
 * through setActivePanel, which starts a DOTween fade coroutine for every child button, slider,
 * image and text instead of toggling the objects. The continue panel runs a ten-second real-time
 * countdown that either ends the run or hands over to the rewarded-ad flow, and closing panels
 * passes control back to GameManager.resetGame. Settings sliders save vibration and sound choices
 * through SaveLoadManager, and time is slowed during the game-over flash.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using MoreMountains.NiceVibrations;
using Firebase.RemoteConfig;

public class UIManager : MonoBehaviour {

    public Buttons btns;
    public Images imgs;
    public Texts txts;
    public InputFields inps;
    public Sliders slds;
    public Panels panels;

    public GameObject handAnimation;
    public GameObject fpsIndicator;
    public GameObject buildButton;
    public GameObject restartButton;
    /// <summary>
    /// Height at which the bar is full. LateUpdate divides by it, so it must be set above zero
    /// before a run starts.
    /// </summary>
    public static float max_Y;

    public bool isEndGameShown;
    public bool scoreActive;
    /// <summary>
    /// Compared against 25, 50 and 75 in setBestLineHeight to hide fixed markers that would overlap
    /// the best line.
    /// </summary>
    public int percentage;
    public float fillRate;
    /// <summary>
    /// Highest bar fraction reached in the current run. resetFillAmount sets it back to
    /// alreadyFilled.
    /// </summary>
    private float peakRate;
    /// <summary>
    /// Bar fraction that is already filled when a run starts. LateUpdate maps heights from 0 to
    /// max_Y onto the range alreadyFilled to 1.
    /// </summary>
    public float alreadyFilled;
    public float noThanksDelay = 2f;
 
    private void LateUpdate() {
        // Example: alreadyFilled 0.2, player y 5, max_Y 10 gives 0.2 + 0.8 * 0.5 = 0.6.
        float rate = alreadyFilled + (1 - alreadyFilled) * (GameManager.instance.levelGenerator.playerController.transform.position.y / max_Y);
        // Heights above max_Y give a rate above 1, so the bar and score freeze at the last value
        // instead of overflowing.
        if(rate <= 1 && GameManager.isRunning && rate > alreadyFilled) {
            // Score grows only on new height: it is measured from the run's peak, so falling back
            // lowers the bar without taking points away, and climbing back to the peak adds none.
            if(rate > peakRate) {
                // The gain is in bar units times max_Y, not raw height. With alreadyFilled 0.2 and
                // max_Y 10, climbing one unit raises rate by 0.08 and adds 0.8 to the score.
                GameManager.instance.score += (rate - peakRate) * max_Y;
                peakRate = rate;
            }
            // The cast truncates, so 12.9 is shown as 12.
            txts.txt_score.text = ((int)GameManager.instance.score).ToString();
            fillRate = rate;
            imgs.img_bar.fillAmount = fillRate;
        }
    }
    // -----------------------------------------------------------------------------------------

    private void Start() {
        LocalizationManager.SetPermaTexts();
        /// Show Build Mode buttons for admin.
        if(SaveLoadManager.isAdmin()) {
            fpsIndicator.SetActive(true);
            buildButton.SetActive(true);
            restartButton.SetActive(true);
        }
        /// Settings and Ads.
        if(SaveLoadManager.hasNoAds()) {
            btns.btn_noAds.gameObject.SetActive(false);
        }

        // Each slider is set in one direction only. The other state relies on the value the slider
        // already has in the scene.
        if(!SaveLoadManager.vibrationActive())  { slds.sld_vibration.value = 0f; }
        if(SaveLoadManager.soundActive())       { slds.sld_sound.value = 1f; }

        txts.txt_score.text = SaveLoadManager.getHighScore().ToString();
        // The in-game score starts from the saved high score, and LateUpdate adds height gains on
        // top of it.
        GameManager.instance.score = SaveLoadManager.getHighScore();
    }
    // -----------------------------------------------------------------------------------------

    public void startGameAnim() {
        /// Hide finger anim when player presses play button.
        handAnimation.SetActive(false);
        setActivePanel(panels.pnl_menu, false);
    }
    // -----------------------------------------------------------------------------------------
    
    public void resetFillAmount() {
        // Resetting peakRate along with the fill makes the next run earn points again from the
        // bar's starting point.
        fillRate = peakRate = alreadyFilled;
        imgs.img_bar.fillAmount = alreadyFilled; 
    }
    // -----------------------------------------------------------------------------------------

    public void setActivePanel(GameObject pnl, bool isActive, float bg_a = 1f) {
        // Inactive children are included here, so hidden buttons, sliders and images are faded
        // too.
        foreach(Button b in pnl.GetComponentsInChildren<Button>(true)) {
            StartCoroutine(ActivateButton(b, isActive));
        }
        foreach(Slider b in pnl.GetComponentsInChildren<Slider>(true)) {
            StartCoroutine(ActivateSlider(b, isActive));
        }
        
        Image[] imgs = pnl.GetComponentsInChildren<Image>(true);
        // The panel's own Image is its background. ActivateImage gives it bg_a instead of full
        // opacity.
        Image bg = pnl.GetComponent<Image>();
        foreach(Image i in imgs) {
            StartCoroutine(ActivateImage(i, isActive, bg, bg_a));
        }
       
        // Unlike the lookups above, this one skips inactive children, so texts under inactive
        // objects are not faded.
        Text[] txts = pnl.GetComponentsInChildren<Text>();
        if(txts.Length > 0) {
            foreach(Text t in txts) {
                StartCoroutine(ActivateText(t, isActive));
            }
        }
    }
    // -----------------------------------------------------------------------------------------

    private IEnumerator ActivateButton(Button b, bool isActive) {
        // The "no thanks" button appears only after a delay. WaitForSeconds runs on scaled time,
        // so multiplying by timeScale keeps the delay in real seconds. At timeScale 0.2 it waits
        // 0.4 scaled seconds, which is 2 real seconds.
        if(b.gameObject.name == "btn_noThanks" & isActive) {
            yield return new WaitForSeconds(noThanksDelay * Time.timeScale);
        }
        b.interactable = isActive;
        // Together with the OnComplete below, this keeps the component on while it fades out. It
        // is only switched off once the fade has finished, and it is switched on at once when
        // showing.
        b.enabled |= isActive;

        Color oldColor = b.image.color;
        Color newColor = new Color(oldColor.r, oldColor.g, oldColor.b, isActive ? 1 : 0);
        // The duration is scaled by timeScale for the same reason: 0.45 real seconds whether time
        // is slowed or not.
        b.image.DOColor(newColor, 0.45f * Time.timeScale).OnComplete(() => b.enabled &= isActive);
    }

    private IEnumerator ActivateSlider(Slider b, bool isActive) {
        b.interactable = isActive;
        b.enabled |= isActive;

        Color oldColor = b.image.color;
        Color newColor = new Color(oldColor.r, oldColor.g, oldColor.b, isActive ? 1 : 0);
        b.image.DOColor(newColor, 0.45f * Time.timeScale).OnComplete(() => b.enabled &= isActive);
        // There is no delay for sliders. This yield only makes the method a coroutine like its
        // siblings.
        yield return null;
    }

    private IEnumerator ActivateImage(Image i, bool isActive, Image bg, float bg_a) {
        if(i.gameObject.name == "btn_noThanks" & isActive) {
            yield return new WaitForSeconds(noThanksDelay * Time.timeScale);
        }
        i.enabled |= isActive;

        Color oldColor = i.color;
        Color newColor = new Color(oldColor.r, oldColor.g, oldColor.b, isActive ? 1 : 0);
        if(i == bg & isActive) {
            // Example: openRestartPanel passes 0.9, so its background stops at 90% opacity while
            // its other images go fully opaque.
            newColor.a = bg_a;
        }
        i.DOColor(newColor, 0.45f * Time.timeScale).OnComplete(() => i.enabled &= isActive);
    }

    private IEnumerator ActivateText(Text t, bool isActive) {
        // The parent's name is checked because the label is a child of the button object.
        if(t.transform.parent.name == "btn_noThanks" & isActive) {
            yield return new WaitForSeconds(noThanksDelay * Time.timeScale);
        }
        t.enabled |= isActive;

        Color oldColor = t.color;
        // When showing, the csv code text fades in to half opacity and every other text to full.
        // When hiding, all go to zero.
        Color newColor = new Color(oldColor.r, oldColor.g, oldColor.b, !isActive ? 0 : t.transform != txts.txt_csvCode.transform ? 1 : 0.5f);
        t.DOColor(newColor, 0.45f * Time.timeScale).OnComplete(() => t.enabled &= isActive);
    }
    // -----------------------------------------------------------------------------------------

    public void setLevelTexts(int i) {
        txts.txt_lvlStart.text = i.ToString();
        txts.txt_lvlEnd.text = (i + 1).ToString();
        // The stage label uses the saved level from SaveLoadManager, not the argument i.
        string stage = LocalizationManager.Stage + SaveLoadManager.getLevel();
        txts.txt_restartStage.text = txts.txt_continueStage.text = txts.txt_welcome.text = stage;
        txts.txt_csvCode.text = GameManager.instance.levelGenerator.levelNumber;
    }
    // -----------------------------------------------------------------------------------------
    
    /// <summary>
    /// Preserves X and Y value and sets Z to 0.
    /// </summary>
    public void PreserveZ(Transform transform) {
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
    }

    public void setWelcomeTextHeight(float f) {
        // The text is placed in world space at x 0 and height f, then its local Z is cleared.
        txts.txt_welcome.gameObject.transform.position = Vector2.up * f;
        PreserveZ(txts.txt_welcome.gameObject.transform);
    }

    public void set25LineHeight(float height, float width) {
        txts.line25.gameObject.SetActive(true);
        // The marker is placed at the given height, just 0.05 short of the given width on the x
        // axis.
        txts.line25.gameObject.transform.position = Vector3.up * height + Vector3.right * (width - 0.05f);
        PreserveZ(txts.line25.gameObject.transform);
    }

    public void set50LineHeight(float height, float width) {
        txts.line50.gameObject.SetActive(true);
        txts.line50.gameObject.transform.position = Vector3.up * height + Vector3.right * (width - 0.05f);
        PreserveZ(txts.line50.gameObject.transform);
    }

    public void set75LineHeight(float height, float width) {
        txts.line75.gameObject.SetActive(true);
        txts.line75.gameObject.transform.position = Vector3.up * height + Vector3.right * (width - 0.05f);
        PreserveZ(txts.line75.gameObject.transform);
    }

    public void setBestLineHeight(float height, Color playerColor, float width) {
        txts.bestLine.gameObject.SetActive(true);
        txts.bestLine.gameObject.transform.position = Vector3.up * height + Vector3.right * (width - 0.05f);
        PreserveZ(txts.bestLine.gameObject.transform);

        // A fixed marker is hidden when the best percentage is within 3 of it. For example, 48
        // hides the 50 line, but 47 does not.
        if(Mathf.Abs(percentage - 25) < 3) {
            txts.line25.gameObject.SetActive(false);
        }
        if(Mathf.Abs(percentage - 50) < 3) {
            txts.line50.gameObject.SetActive(false);
        }
        if(Mathf.Abs(percentage - 75) < 3) {
            txts.line75.gameObject.SetActive(false);
        }
        txts.bestLine.text = LocalizationManager.Best;
        txts.bestLine.color = playerColor;
    }

    public void closePercentageTexts() {
        txts.line25.gameObject.SetActive(false);
        txts.line50.gameObject.SetActive(false);
        txts.line75.gameObject.SetActive(false);
        txts.bestLine.gameObject.SetActive(false);
    }
    // -----------------------------------------------------------------------------------------

    public void gameOverAnimation(System.Action onComplete) {
        // Time is slowed before the flash, so the whole game-over sequence plays in slow motion.
        // This method does not restore it.
        slowDownTimer();
        imgs.img_flash.enabled = true;
        // The duration of 1 * timeScale lasts one real second at 0.2 scale. Afterwards the color
        // is set back to white so the next flash starts opaque.
        imgs.img_flash.DOColor(new Color(0.6f, 0.6f, 0.6f, 0f), 1f * Time.timeScale).OnComplete(() => {
            imgs.img_flash.enabled = false;
            imgs.img_flash.color = Color.white;
            onComplete();
        });
    }

    public void slowDownTimer() {
        Time.timeScale = 0.2f;
        // fixedDeltaTime is multiplied, not assigned, so repeated calls compound: from 0.02, two
        // calls give 0.0008. speedUpTimer sets the absolute values 1 and 0.02.
        Time.fixedDeltaTime *= 0.2f;
    }

    public void speedUpTimer() {
        Time.timeScale = 1f;
        Time.fixedDeltaTime = 0.02f;
    }

    public void openRestartPanel() {
        txts.txt_allTimeBest0.text = LocalizationManager.Best + ": " + SaveLoadManager.getAllTimeBest();
        setActivePanel(panels.pnl_restart, true, 0.9f);
        AdManager.instance.showInterstitial(2);
    }

    public void openSettingsPanel() {
        // Acts as a toggle. The panel's background Image stays enabled while the panel is shown,
        // so pressing again hides it.
        setActivePanel(panels.pnl_settings, !panels.pnl_settings.GetComponent<Image>().enabled);
        AdManager.instance.showInterstitial(3);
    }

    public void closeSettingsPanel() {
        setActivePanel(panels.pnl_settings, false);
    }

    public void openContinuePanel() {
        txts.txt_allTimeBest1.text = LocalizationManager.Best + ": " + SaveLoadManager.getAllTimeBest();     
        imgs.img_continueCountDownBar.fillAmount = 1;
        // Matches the ten-second countdown that startTimer begins below.
        txts.txt_timer.text = "10";
        setActivePanel(panels.pnl_continue, true, 0.9f);
        startTimer();
        AdManager.instance.showInterstitial(4);
    }

    public void openRatePanel() {
        setActivePanel(panels.pnl_rate, true, 0.9f);
        AdManager.instance.showInterstitial(5);
    }

    public void closeRatePanel() {
        setActivePanel(panels.pnl_rate, false);
    }

    public void openLevelCompPanel() {
        setActivePanel(panels.pnl_levelComp, true, 0.6f);
        AdManager.instance.showInterstitial(6);
    }

    public void closeLevelCompPanel() {
        setActivePanel(panels.pnl_levelComp, false);
    }

    public void openEndGamePanel() {
        setActivePanel(panels.pnl_gameEnd, true);
        AdManager.instance.showRewarded(2);
    }
    public void closeEndGamePanel() {
        setActivePanel(panels.pnl_gameEnd, false);
        // Hiding the end-game panel also starts a fresh run, not a continued one.
        GameManager.instance.resetGame(false);
    }

    private void startTimer() {
        // The coroutine is started by name so closeContinuePanel can stop it by name.
        StartCoroutine("countDownForContinue");
    }

    private IEnumerator countDownForContinue() {
        // Drains the countdown bar from full to empty alongside the numeric timer.
        StartCoroutine(imgs.img_continueCountDownBar.fillRateCoroutine(1, 0, 10));
        // Real-time waits keep the countdown at normal speed even though time is slowed to 0.2
        // after game over.
        yield return new WaitForSecondsRealtime(1);

        for(int i = 9; i >= 0; i--) {
            txts.txt_timer.text = i.ToString();
            // The countdown stops early if the game has resumed or a rewarded ad has finished.
            if(GameManager.isRunning || AdManager.rewardedCompleted) {
                break;
            }
            // At zero with no rewarded ad opened, the panel closes without continuing, which
            // resets the game. If an ad is open, the loop simply ends and leaves the panel up.
            if(i == 0 && !AdManager.rewardedOpened) {
                // 0.2s to later pressing the "watch-ad" button before game ends.
                yield return new WaitForSecondsRealtime(0.2f);
                closeContinuePanel(false);
            }
            yield return new WaitForSecondsRealtime(1);
        }
    }
    // -----------------------------------------------------------------------------------------

    public void toggleVibration(Slider slider) {
        // The slider counts as on only at its maximum value.
        bool isActive = Mathf.Approximately(slider.value, slider.maxValue);
        imgs.img_vibrationLine.gameObject.SetActive(!isActive);

        // Settings are saved only on an actual change. Vibrate runs after saving, so switching on
        // gives a buzz, while switching off reads the new "off" state and stays silent.
        if(isActive != SaveLoadManager.vibrationActive()) {
            SaveLoadManager.setVibrationStatus(isActive);
            VibrationManager.Vibrate(HapticTypes.Selection);
        }
    }

    public void toggleVibrationWithButton() {
        // Only moves the slider to the opposite of the saved setting; nothing is saved here.
        slds.sld_vibration.value = SaveLoadManager.vibrationActive() ? 0 : 1;
    }

    public void toggleSound(Slider slider) {
        bool isActive = Mathf.Approximately(slider.value, slider.maxValue);
        imgs.img_soundWaves.gameObject.SetActive(isActive);

        // Both audio sources are muted or unmuted on every call, even when the saved setting is
        // unchanged.
        GameManager.instance.levelGenerator.playerController.soundManager.collision.mute = !isActive;
        GameManager.instance.levelGenerator.playerController.soundManager.others.mute = !isActive;

        if(isActive != SaveLoadManager.soundActive()) {
            SaveLoadManager.setSoundStatus(isActive);
            GameManager.instance.levelGenerator.playerController.soundManager.PlayWinSound();
        }
    }

    public void toggleSoundWithButton() {
        slds.sld_sound.value = SaveLoadManager.soundActive() ? 0 : 1;
    }
    // -----------------------------------------------------------------------------------------

    public void closeContinuePanel(bool isContinue) {
        // This stops every coroutine on this component, including the countdown and any pending
        // "no thanks" delays, before the panels fade out.
        StopAllCoroutines();
        StopCoroutine("countDownForContinue");
        setActivePanel(panels.pnl_restart, false);
        setActivePanel(panels.pnl_continue, false);
        // If the game is already running again, only the panels are closed. Otherwise declining
        // resets at once, and continuing resets with true after a short real-time wait.
        if(!GameManager.isRunning) {
            if(!isContinue) {
                GameManager.instance.resetGame(false);
                return;
            }
            StartCoroutine("resetGameCoroutine");
        }
    }

    private IEnumerator resetGameCoroutine() {
        yield return new WaitForSecondsRealtime(0.2f);  // 0.2s waiting to rewarded ad.
        GameManager.instance.resetGame(true);
    }

    public void closeRestartPanel() {
        setActivePanel(panels.pnl_restart, false);
        GameManager.instance.resetGame(false);
    }
    // -----------------------------------------------------------------------------------------

    public void SwapRatePopupObjects(bool isReview) {
        // Swaps the rate prompt for the review form or back.
        btns.btn_submit.gameObject.SetActive(isReview);
        btns.btn_rate.gameObject.SetActive(!isReview);
        // The review text is cleared on each swap.
        inps.inp_review.text = string.Empty;
        inps.inp_review.gameObject.SetActive(isReview);
        txts.txt_rate.gameObject.SetActive(!isReview);
        txts.txt_review.gameObject.SetActive(isReview);
        // Both buttons start non-interactable whichever side is shown.
        btns.btn_submit.interactable = false;
        btns.btn_rate.interactable = false;
    }

    public void OpenLink(string link) {
        Application.OpenURL(link);
    }
    // -----------------------------------------------------------------------------------------
    //                                     Serializations
    [System.Serializable]
    public class Texts {
        public Text txt_lvlStart;
        public Text txt_lvlEnd;
        public Text txt_timer;
        public Text txt_restartStage;
        public Text txt_continueStage;
        public Text txt_csvCode;
        public Text txt_review;
        public Text txt_rate;
        public Text txt_tapToRestart;
        public Text txt_continueQ;
        public Text txt_levelCompleted;
        public Text txt_score;
        public Text txt_allTimeBest0;
        public Text txt_allTimeBest1;
        /// <summary>
        /// The TextMesh entries are world-space texts positioned by the height methods above,
        /// unlike the UI Text fields.
        /// </summary>
        public TextMesh txt_welcome;
        public TextMesh line25;
        public TextMesh line50;
        public TextMesh line75;
        public TextMesh bestLine;
        public TextMesh successRate;
        public TextMesh swipeText;
    }
    //-------------------------------------------
    [System.Serializable]
    public class Buttons {
        public Button btn_noAds;
        public Button btn_restorePurchase;
        public Button btn_buildMode;
        public Button btn_submit;
        public Button btn_rate;
        public Button btn_continue;
        public Button btn_noThanks;
    }
    //-------------------------------------------
    [System.Serializable]
    public class InputFields {
        public InputField inp_review;
    }
    //-------------------------------------------
    [System.Serializable]
    public class Images {
        public Image img_bar;
        public Image img_flash;
        public Image img_continueCountDownBar;
        public Image img_vibrationLine;
        public Image img_soundWaves;
    }
    //-------------------------------------------
    [System.Serializable]
    public class Sliders {
        public Slider sld_vibration;
        public Slider sld_sound;
    }
    //-------------------------------------------
    [System.Serializable]
    public class Panels {
        public GameObject pnl_menu;
        public GameObject pnl_restart;
        public GameObject pnl_continue;
        public GameObject pnl_rate;
        public GameObject pnl_gameEnd;
        public GameObject pnl_inGame;
        public GameObject pnl_settings;
        public GameObject pnl_touch;
        public GameObject pnl_levelComp;
    }

}
