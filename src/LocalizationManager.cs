/// <summary>
/// The game's texts. English only.
/// </summary>
public static class LocalizationManager
{
    public static string Stage = "Stage ";
    public static string Best = "Best";

    /// <summary>
    /// Writes the texts that nothing else writes.
    /// </summary>
    public static void SetPermaTexts()
    {
        UIManager.Texts txts = GameManager.instance.uiManager.txts;
        txts.txt_tapToRestart.text = "Tap to restart";
        txts.txt_continueQ.text = "Continue?";
        txts.txt_levelCompleted.text = "Level completed!";
        txts.txt_rate.text = "Do you like the game? Rate us!";
        txts.txt_review.text = "Tell us how we can make it better";
        txts.swipeText.text = "Hold and drag to play";
    }
}
