/*
 * Turns mouse or touch drags into velocity changes on a rigidbody inside FixedUpdate, adding part
 * of the camera rigidbody's velocity so the body follows the camera. While the player drags during
 * a run, the drag steers the body. With no press, it is pulled toward the camera's velocity.
 * inHole suspends all of this until SetActive(true) resets it.
 */
using UnityEngine;

public class TouchController : MonoBehaviour
{
    public float sensitivity = 0.12f;
    public float clampDelta = 42;
    public bool inHole;

    public Rigidbody rb;

    private Vector3 lastMousePos;

    void Update()
    {
        // The press is caught on its own frame, which may run no physics step and so no FixedUpdate.
        if (Input.GetMouseButtonDown(0))
            lastMousePos = Input.mousePosition;
    }

    void FixedUpdate()
    {
        if (inHole)
            return;

        if (Input.GetMouseButtonDown(0))
        {
            lastMousePos = Input.mousePosition;                        
        }
        else if (Input.GetMouseButton(0))
        {
            
            // Screen x and y serve directly as world axes. Negating this below makes the push
            // follow the finger: a 10-pixel rightward drag adds 1.2 to x velocity at 0.12
            // sensitivity.
            Vector3 deltaDistance = lastMousePos - Input.mousePosition;
            lastMousePos = Input.mousePosition;


            if (GameManager.isRunning)
            {
                deltaDistance = Vector3.ClampMagnitude(deltaDistance, clampDelta);
                Vector3 companionVelocity = GameManager.instance.cameraController.rigid.velocity / 4.2f;
                // Subtracting a fifth of the current velocity damps the body so it does not keep
                // accelerating.
                Vector3 controlForce = -deltaDistance * sensitivity - rb.velocity / 5f;
                rb.AddForce(companionVelocity + controlForce, ForceMode.VelocityChange);
            }
        }
        else
        {
            // Applied only while the body is not rising faster than the camera.
            if (rb.velocity.y <= GameManager.instance.cameraController.rigid.velocity.y)
            {
                Vector3 hitFloor =
                     (
                         Vector3.Lerp(rb.velocity,
                                         GameManager.instance.cameraController.rigid.velocity,
                                         0.2f)
                                         / 4.2f)
                                         - rb.velocity / 5f;

                rb.AddForce(hitFloor, ForceMode.VelocityChange);

            }


        }


    }

    public void SetActive(bool isActive)
    {

        if(isActive)
        {
            inHole = false;
            rb.transform.localPosition = Vector3.zero;
            rb.velocity = Vector2.zero;
        }
        
    }
}
