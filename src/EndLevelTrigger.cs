/*
 * Calls GameManager.instance.nextLevel when a collider tagged Player enters this trigger.
 */
using UnityEngine;

public class EndLevelTrigger : MonoBehaviour
{
    void OnTriggerEnter (Collider other) {
        if (other.gameObject != null && other.gameObject.CompareTag("Player"))
        {
            GameManager.instance.nextLevel();
        }
    }
}
