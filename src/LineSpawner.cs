/*
 * Removes the Collider2D component of objects tagged Creator entering its trigger.
 */
using UnityEngine;

public class LineSpawner : MonoBehaviour
{

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject == null) return;
        if (other.gameObject.CompareTag("Creator"))
        {
            Destroy(other);
        }
    }
}
