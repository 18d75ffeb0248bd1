/*
 * Samples frame rate over the first rounds of play and raises the quality level on devices that
 * stay fast. Awake keeps one persistent instance, caps the frame rate at 60 and runs the check,
 * which stores highEnd 0, sets quality level 2 and starts FpsControl. The coroutine sets
 * isCalculating while GameManager.isRunning is true, and Update adds each frame's FPS during that
 * time.
 */
using System.Collections;
using UnityEngine;

public class QualityController : MonoBehaviour
{
    private static QualityController instance;

    private bool isCalculating;
    private float fpsTotal;
    private float minFps;
    private int totalUpdate;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            Application.targetFrameRate = 60;
            HighEndDeviceCheck();
            // Disabling the component stops Update but not its coroutines, so FpsControl keeps
            // running while the first round goes unsampled.
            enabled = false;
        }
        else Destroy(gameObject);
    }

    private void Update()
    {
        if(isCalculating)
        {
            totalUpdate++;
            // A 0.02 s frame adds 50.
            fpsTotal += 1 / Time.deltaTime;
            if (1 / Time.deltaTime < minFps)
                minFps = 1 / Time.deltaTime;
        }
    }

    public void HighEndDeviceCheck()
    {
        // The check runs only while levelCycle still holds its default of -1.
        if (SaveLoadManager.getLevelCycle() > -1)
        {
            Destroy(gameObject);
            return;
        }
        SaveLoadManager.setHighEndDevice(0);
        QualitySettings.SetQualityLevel(2);
        StartCoroutine("FpsControl");

    }

    private IEnumerator FpsControl()
    {
        for (int j = 0; j < 3; j++)
        {
            yield return new WaitUntil(() => GameManager.isRunning);
            isCalculating = true;
            Debug.Log("logging fps");

            yield return new WaitUntil(() => !GameManager.isRunning);
            isCalculating = false;
            Debug.Log(fpsTotal / totalUpdate);

            // After the first round, minFps is reset and Update is enabled, so sampling starts
            // from the second round.
            if(j == 0)
            {
                minFps = 999999f;
                enabled = true;
            }

            // A sampled round that drops below 45 FPS ends the check early.
            if (minFps < 45f)
            {
                break;
            }

        }

        Debug.Log("Minimum FPS: " + minFps + " | Average FPS: " + fpsTotal / totalUpdate + " | Upgrading quality: " + ((fpsTotal / totalUpdate > 55f && minFps > 45f).ToString()));

        if (fpsTotal / totalUpdate > 55f && minFps > 45f)
        {
            QualitySettings.SetQualityLevel(3);
            SaveLoadManager.setHighEndDevice(1);
        }
            

        enabled = false;
    }
}
