/*
 * Destroys its own GameObject as soon as no camera renders it.
 */
using UnityEngine;

public class VisibilityTracker : MonoBehaviour {
    
    void OnBecameInvisible() {
        Destroy(gameObject);
    }

}
