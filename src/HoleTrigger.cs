/*
 * Lets bodies drop through nearby hole colliders and decides what happens to the player when it
 * leaves the trigger. Colliders tagged Hole that enter are remembered. Entities tagged Friend,
 * Enemy or Neutral, and the player, get a new layer on entry and stop colliding with the
 * remembered holes; both are undone on exit. A player that leaves beyond local z 0.8 ends the
 * game, and the height it reached is recorded in the shared LevelGenerator state.
 */
using System.Collections.Generic;
using UnityEngine;

public class HoleTrigger : MonoBehaviour
{
    /// <summary>
    /// Filled only by colliders tagged Hole on entry and never emptied. A body that entered before
    /// a hole registered keeps colliding with that hole.
    /// </summary>
    private List<Collider> holesNearby = new List<Collider>();


    private void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject == null) return;
        if (collision.gameObject.CompareTag("Friend") || collision.gameObject.CompareTag("Enemy") || collision.gameObject.CompareTag("Neutral"))
        {
            // move enemy to the safe layer (or bottom)
            collision.gameObject.SetLayer("HoleObstacles");

            // ignore collision
            foreach (var hole in holesNearby)
            {
                Physics.IgnoreCollision(collision.gameObject.GetComponent<Collider>(), hole);
            }
        }
        else if (collision.gameObject.CompareTag("Player"))
        {
            // Assumes a TouchController on the player or an ancestor, and an attached Rigidbody.
            // Mass drops from the 1000 restored on exit so the player sinks easily.
            collision.gameObject.GetComponentInParent<TouchController>().inHole = true;

            // make player light and move to the hole layer
            collision.attachedRigidbody.mass = 1;
            collision.gameObject.SetLayer("HolePlayer");

            // ignore collision
            foreach (var hole in holesNearby)
            {
                Physics.IgnoreCollision(collision, hole);
            }
        }
        else if (collision.gameObject.CompareTag("Hole"))
        {
            holesNearby.Add(collision);
        }
    }


    private void OnTriggerExit(Collider collision)
    {
        if (collision.gameObject == null) return;
        if (collision.gameObject.CompareTag("Friend") || collision.gameObject.CompareTag("Enemy") || collision.gameObject.CompareTag("Neutral"))
        {
            // bring entity back to obstacle layer
            collision.gameObject.SetLayer("Obstacle");

            // unignore collision
            foreach (var hole in holesNearby)
            {
                Physics.IgnoreCollision(collision, hole, false);
            }
        }
        else if (collision.gameObject.CompareTag("Player"))
        {
            if (collision.transform.localPosition.z > 0.8f)
            {
                // player has gone to the back of the mesh, he is going to be destroyed.
                LevelGenerator.gameOverLine = transform.parent.name.ToInt("Collided enemy name: " + transform.parent.name) + 1;
                if (GameManager.instance.levelGenerator.bestHeight < GameManager.instance.levelGenerator.data_column_length - LevelGenerator.gameOverLine)
                {
                    GameManager.instance.levelGenerator.bestHeight = GameManager.instance.levelGenerator.data_column_length - LevelGenerator.gameOverLine;
                }
                // gameOverLine stays set, so a continue can rebuild the level from this row.
                GameManager.instance.gameOver(false);
            }
            else
            {
                // player is not destroyed, set back everything.
                collision.attachedRigidbody.mass = 1000;
                collision.gameObject.SetLayer("Player");

                collision.gameObject.GetComponentInParent<TouchController>().inHole = false;

                // unignore collision
                foreach (var hole in holesNearby)
                {
                    Physics.IgnoreCollision(collision, hole, false);
                }
            }
        }
    }
}
