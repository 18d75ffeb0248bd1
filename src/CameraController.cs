/*
 * Moves the camera upward through its rigidbody's velocity, returns it to the position it had on
 * Awake, and records the view's half-height as mostTop.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public Camera mainCam;
    public Rigidbody rigid;
    public float mostTop;

    private Vector3 startPosition;

    void Awake()
    {
        // Moving obstacles start at the top edge of the view.
        mostTop = mainCam.orthographicSize;
        startPosition = transform.position;
    }

    public void setSpeed(float speed)
    {
        rigid.velocity = Vector3.up * speed;
    }

    public void resetCamera()
    {
        rigid.velocity = Vector3.zero;
        transform.position = startPosition;
    }
}
