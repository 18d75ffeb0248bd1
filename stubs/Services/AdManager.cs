// Stand-in for the ad service: shows no ad and prints what it would show. The rewarded ad behind the
// Continue button counts as watched and hands its reward on.
using UnityEngine;

public class AdManager : MonoBehaviour
{
    public static AdManager instance;
    public static float interstitialCooldown;
    public static float defaultAdInterval = 30;
    public static bool rewardedOpened;
    public static bool rewardedCompleted;

    private void Awake()
    {
        instance = this;
    }

    public void showInterstitial(int placement)
    {
        Debug.Log("ad: interstitial " + placement);
    }

    public void showRewarded(int placement)
    {
        Debug.Log("ad: rewarded " + placement);
    }

    public void showRewardedForColor()
    {
        Debug.Log("ad: rewarded for continue, watched");
        rewardedOpened = rewardedCompleted = true;
        GameManager.instance.uiManager.closeContinuePanel(true);
        rewardedOpened = rewardedCompleted = false;
    }
}
