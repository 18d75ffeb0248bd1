/*
 * Shows smoothed frame time and frame rate in the top-left corner through immediate-mode GUI, with
 * Update keeping the average that OnGUI reads.
 */
using UnityEngine;

public class FPSIndicator : MonoBehaviour
{
    private float deltaTime;

    void Update()
    {
        // Moves 10% toward each frame's unscaled duration, so timeScale changes don't affect it.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
    }
    
    void OnGUI()
    {
        int w = Screen.width, h = Screen.height;
        var style = new GUIStyle();
        var rect = new Rect(0, 0, w, h * 2 / 100);

        style.alignment = TextAnchor.UpperLeft;
        style.fontSize = h * 2 / 100;
        style.normal.textColor = Color.white;
        float ms = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;

        string text = string.Format("{0:0.0} ms ({1:0.} fps)", ms, fps);
        GUI.Label(rect, text, style);
    }
}
