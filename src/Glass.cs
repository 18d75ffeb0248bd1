/*
 * A hard enough hit, or any contact with a Player-tagged object, swaps this obstacle for a
 * fractured prefab picked by glassType.
 */
using DG.Tweening;
using UnityEngine;

public class Glass : MonoBehaviour
{
    public int glassType = -1;

    private void OnCollisionEnter(Collision other)
    {
        // -1 means not breakable; BreakOnCollision sets it, so later collision callbacks before
        // Destroy takes effect do nothing.
        if(glassType == -1) return;
        // Compares squared speed against 20 squared, avoiding a square root.
        if(other.relativeVelocity.sqrMagnitude > 20f * 20f || other.gameObject.CompareTag("Player"))
        {
            BreakOnCollision(other.relativeVelocity / 4f);
        }
    }

    private void BreakOnCollision(Vector3 velocity)
    {
        gameObject.SetActive(false);
        
        VibrationManager.Vibrate(HapticTypes.LightImpact);

        // A random quarter turn about Z varies how the pieces look.
        Transform t = Instantiate(GameManager.instance.levelGenerator.fracturedObstacles[glassType], transform.position, transform.rotation * Quaternion.Euler(0, 0, Random.Range(0, 4) * 90f), transform.parent).transform;
        glassType = -1;
        GameManager.instance.levelGenerator.allObstacles.Add(t.gameObject);
        t.SetSiblingIndex(transform.GetSiblingIndex());
        t.gameObject.name = gameObject.name;
        t.localScale = transform.localScale;

        foreach (Transform child in t)
        {
            // Pieces inherit a quarter of the impact velocity.
            child.GetComponent<Rigidbody>().velocity = velocity;
        }
        
        Destroy(gameObject);
    }
}
