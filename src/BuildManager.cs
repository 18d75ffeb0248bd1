using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Admin build mode: plays a level pasted as text instead of one from the level files.
/// </summary>
public class BuildManager : MonoBehaviour
{
    public static bool isBuildModeActive;
    public static string csvText;

    public InputField inp_csv;

    public void OnBuildButtonClick()
    {
        csvText = inp_csv.text;
        // An empty field leaves build mode off.
        isBuildModeActive = csvText.Trim().Length > 0;
        GameManager.instance.resetGame();
    }
}
