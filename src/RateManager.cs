/*
 * Drives the rating popup. isCooledDown decides whether to offer it, and Rate records the level
 * and opens a five-star panel. The chosen star count then sends the player either to the app's
 * store page (four or five stars) or to a review form whose text goes out by mail. The rate status
 * and the last rated level are kept through SaveLoadManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateManager : MonoBehaviour
{
    public Sprite filledStar;
    public Sprite emptyStar;
    public Transform starHolder;

    private string review;
    private int totalSelectedStars = 0;

    public static bool isCooledDown()
    {
        // The popup is offered only at levels 3, 10 and 20.
        if (SaveLoadManager.getLevel() != 3 && SaveLoadManager.getLevel() != 10 && SaveLoadManager.getLevel() != 20)
            return false;

        int lastRateLevel = SaveLoadManager.getLastRate();
        // 0 is the default when no rating was ever recorded. With status 1 or 2 the popup returns
        // only at a level other than the one last rated, and any other status gives false.
        if(lastRateLevel == 0)
            return true;
        else if(SaveLoadManager.getRateStatus() == 2)
            return lastRateLevel != SaveLoadManager.getLevel();
        else if(SaveLoadManager.getRateStatus() == 1)
            return lastRateLevel != SaveLoadManager.getLevel();
        return false;
    }

    public void Rate()
    {
        SaveLoadManager.setLastRate(SaveLoadManager.getLevel());
        SaveLoadManager.setRateStatus(1);
        // Assumes starHolder has at least five children, the stars in order.
        for(int i = 0; i < 5; i++)
            starHolder.GetChild(i).GetComponent<Image>().sprite = emptyStar;

        GameManager.instance.uiManager.openRatePanel();
    }

    public void CloseAndroidPopup()
    {
        SaveLoadManager.setRateStatus(1);
        GameManager.instance.uiManager.SwapRatePopupObjects(false);
        GameManager.instance.uiManager.closeRatePanel();
    }

    public void OnClickRateButton()
    {
        if(totalSelectedStars > 3)
        {
            SaveLoadManager.setRateStatus(1);
            GameManager.instance.uiManager.closeRatePanel();
            Application.OpenURL("market://details?id=" + Application.identifier);
        }
        else
        {
            SaveLoadManager.setRateStatus(0);
            GameManager.instance.uiManager.SwapRatePopupObjects(true);
        }
    }
    

    public void OnClickSubmitButton()
    {
        SendMail();
        GameManager.instance.uiManager.SwapRatePopupObjects(false);
        GameManager.instance.uiManager.closeRatePanel();
    }

    public void OnInputChangeReview(InputField input)
    {
        GameManager.instance.uiManager.btns.btn_submit.interactable = input.text.Length > 0;
    }

    public void OnInputEndReview(InputField input)
    {
        review = input.text;
    }

    public void OnClickStarButton(Button button)
    {
        // The ninth character of the button name is read as a zero-based star index, so a 2 there
        // selects three stars. Siblings up to that index get the filled sprite and the rest get
        // the empty one.
        totalSelectedStars = int.Parse(button.name.Substring(8,1)) + 1;
        for(int i = 0; i < totalSelectedStars; i++)
        {
            button.transform.parent.GetChild(i).GetComponent<Image>().sprite = filledStar;
        }
        for (int j = totalSelectedStars; j < 5; j++)
        {
            button.transform.parent.GetChild(j).GetComponent<Image>().sprite = emptyStar;
        }

        GameManager.instance.uiManager.btns.btn_rate.interactable = true;

    }

    public void SendMail()
    {
        string recipient = "contact@studio.example";
        string subject = MyEscapeURL("Color Bump 3D Support Mail");
        string body = MyEscapeURL(review + "\n\n\n" +
            SystemInfo.deviceModel + "\n" +
            SystemInfo.operatingSystem + "\n" +
            Application.systemLanguage + "\n" +
            "v" + Application.version + "\n");

        Application.OpenURL("mailto:" + recipient + "?subject=" + subject + "&body=" + body);
    }

    private static string MyEscapeURL(string url)
    {
        // EscapeURL writes spaces as '+', which mail clients can show literally, so they are
        // turned into %20 and 'a b' ends as 'a%20b'.
        return WWW.EscapeURL(url).Replace("+", "%20");
    }
}
