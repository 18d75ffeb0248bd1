using System.Collections;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public TouchController touchController;
    public SoundManager soundManager;
    public GameObject shell;

    private MeshRenderer meshRenderer;

    void Awake()
    {
        meshRenderer = GetComponent<MeshRenderer>();
    }

    /// <summary>
    /// True puts the ball back at its start, shown and held still until startGame clears the
    /// constraints; false stops and holds it where it is.
    /// </summary>
    public void setActive(bool isActive)
    {
        touchController.SetActive(isActive);
        touchController.rb.velocity = Vector3.zero;
        touchController.rb.constraints = RigidbodyConstraints.FreezeAll;
        if (isActive)
        {
            meshRenderer.enabled = true;
        }
    }

    public void setColorAndShape(Color color, int colorIndex)
    {
        meshRenderer.material.color = color;
    }

    /// <summary>
    /// Hides the ball and leaves a shell in its place, which fades out in the ball's colour while
    /// its parts fly apart.
    /// </summary>
    public void fractureAnimation()
    {
        meshRenderer.enabled = false;
        ShellFadeOut shellFadeOut = Instantiate(shell, transform.position, Quaternion.identity).GetComponent<ShellFadeOut>();
        shellFadeOut.color = meshRenderer.material.color;
        foreach (GameObject part in shellFadeOut.shellParts)
        {
            part.GetComponent<Rigidbody>().velocity = part.transform.localPosition.normalized * 3f;
        }
    }

    IEnumerator dropAnimation()
    {
        // Sinks the ball into the hole.
        while (transform.localPosition.z < 2f)
        {
            transform.localPosition += new Vector3(0, 0, 2f * Time.deltaTime);
            yield return null;
        }
    }

    void OnCollisionEnter(Collision other)
    {
        if (!GameManager.isRunning)
            return;
        if (other.gameObject.CompareTag("Enemy"))
        {
            // The row that was reached, for a Continue and for the best line.
            LevelGenerator.gameOverLine = other.gameObject.name.ToInt("Collided enemy name: " + other.gameObject.name) + 1;
            if (GameManager.instance.levelGenerator.bestHeight < GameManager.instance.levelGenerator.data_column_length - LevelGenerator.gameOverLine)
            {
                GameManager.instance.levelGenerator.bestHeight = GameManager.instance.levelGenerator.data_column_length - LevelGenerator.gameOverLine;
            }
            GameManager.instance.gameOver();
        }
        else if (other.gameObject.CompareTag("Friend") || other.gameObject.CompareTag("Neutral"))
        {
            soundManager.PlayCollisionSound();
        }
    }
}
