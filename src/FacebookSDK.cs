/*
 * Keeps one instance alive across scene loads and destroys any later duplicate. It sets timeScale
 * to 0 while the game is hidden and to 1 when it is shown.
 */
using UnityEngine;

public class FacebookSDK : MonoBehaviour
{
    private static FacebookSDK instance = null;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void InitCallback()
    {
    }

    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
            Time.timeScale = 0;
        else
            Time.timeScale = 1;
    }
}
