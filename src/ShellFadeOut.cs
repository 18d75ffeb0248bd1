/*
 * Fades the fracture material's colour and destroys the object once alpha falls below 0.05.
 */
using UnityEngine;

public class ShellFadeOut : MonoBehaviour
{
    public GameObject[] shellParts;
    public Material fractureMat;

    private float alpha = 1;

    public Color color;

    private void Update()
    {
        // Alpha drops by 1/1.5 per second, so it reaches 0.05 after about 1.43 seconds.
        alpha -= Time.deltaTime/1.5f;

        if (alpha < 0.05f)
            Destroy(gameObject);
        else
        {
            fractureMat.SetColor("_Color", color.WithAlpha(alpha));
        }
    }
}
