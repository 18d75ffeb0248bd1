/*
 * Shows the start scene for 3.5 seconds and then loads Game. At start it also resets a rate status
 * of 1 to 0. It holds a hidden admin toggle: four or more presses of one button, followed by a
 * press of another, flip the admin flag and show the indicator.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class SceneTransmission : MonoBehaviour
{
    private int _pressCount = 0;

    public GameObject adminIndicator;

    void Start()
    {
        
        if (SaveLoadManager.getRateStatus() == 1)
            SaveLoadManager.setRateStatus(0);
        StartCoroutine(LoadScene());   
    }

    IEnumerator LoadScene()
    {
        yield return new WaitForSeconds(3.5f);
        SceneManager.LoadScene("Game");
    }


    public void OnThreeTapButton()
    {
        _pressCount += 1;
    }

    public void OnOneTapButton()
    {
        if(_pressCount < 4)
        {
            _pressCount = 0;
            return;
        }
        else
        {
            // The value flips between 12 and 55. The count is not cleared here, so later single
            // presses keep flipping it.
            SaveLoadManager.setAdminRights(SaveLoadManager.isAdmin() ? 12 : 55);
            adminIndicator.SetActive(true);
            // White shows admin was just granted, red that it was removed.
            adminIndicator.GetComponent<SpriteRenderer>().color = SaveLoadManager.isAdmin() ? Color.white : Color.red;
        }
    }
}
