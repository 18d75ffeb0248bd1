using UnityEngine;

public class ColorSwap : MonoBehaviour
{
    // The colour offset of the rows beyond the gate.
    public int color;

    private bool passed;

    void OnTriggerEnter(Collider other)
    {
        if (passed || !other.gameObject.CompareTag("Player"))
            return;
        passed = true;
        LevelGenerator levelGenerator = GameManager.instance.levelGenerator;
        levelGenerator.playerColorIndex = color;
        // The friends beyond the gate have the material of colour index 0 plus the offset.
        levelGenerator.playerController.setColorAndShape(levelGenerator.materials[color].color, color);
        levelGenerator.StartCoroutine(levelGenerator.SwapFriendEnemy(name.ToInt("ColorSwap row: " + name)));
        levelGenerator.playerController.soundManager.PlayColorSwapSound();
    }
}
