/*
 * Sizes and places a hole made of a bridge, two half-circle ends, optional side walls and a
 * layer-changer piece within a horizontal span of 3.849 units either side of zero.
 */
using UnityEngine;

public class Hole : MonoBehaviour
{
    public Transform leftWall, rightWall, leftHalfCircle, rightHalfCircle, bridge, layerChanger;

    public void SetAppearance(Vector3 scale, Vector3 position, int rotation)
    {
        // Input is divided by ten and x loses 1, so scale (30, 5) gives width 2 and thickness 0.5.
        scale.x = scale.x / 10f - 1f;
        scale.y = scale.y / 10f;
        // xOffset is how far the centre may move before an end reaches the span edge, allowing for
        // end radius and rotated half-width; width 2, thickness 0.5, rotation 0 gives 2.449 and
        // ePointXPos 2.849.
        float xOffset = 3.849f - scale.y * 0.8f - scale.x / 2 * Mathf.Cos(rotation * Mathf.Deg2Rad);
        float ePointXPos = xOffset + 0.4f;
        float holeXPosition;

        // Inside the band the centre is clamped; beyond it the hole snaps to that edge, a wall
        // replacing the half-circle there.
        if(position.x.IsBetween(-ePointXPos, ePointXPos))
        {
            holeXPosition = Mathf.Clamp(position.x, -xOffset, xOffset);
        }
        else if(position.x < 0)
        {
            leftHalfCircle.gameObject.SetActive(false);
            leftWall.gameObject.SetActive(true);
            leftWall.SetLocalScaleY(scale.y);
            leftWall.SetLocalPositionX(-scale.x / 2);
            holeXPosition = -3.849f + scale.x / 2;
        }
        else
        {
            rightHalfCircle.gameObject.SetActive(false);
            rightWall.gameObject.SetActive(true);
            rightWall.SetLocalScaleY(scale.y);
            rightWall.SetLocalPositionX(scale.x / 2);
            holeXPosition = 3.849f - scale.x / 2;
        }
        
        transform.SetPositionX(holeXPosition);
        transform.rotation = Quaternion.Euler(0, 0, rotation);
        
        rightHalfCircle.SetLocalPositionX(scale.x / 2);
        rightHalfCircle.SetLocalScaleX(scale.y);
        rightHalfCircle.SetLocalScaleY(scale.y);
        leftHalfCircle.SetLocalPositionX(-scale.x / 2);
        leftHalfCircle.SetLocalScaleX(scale.y);
        leftHalfCircle.SetLocalScaleY(scale.y);

        bridge.SetLocalScaleX(scale.x);
        bridge.SetLocalScaleY(scale.y);
        
        layerChanger.localScale = new Vector3(scale.x + 1.12f, scale.y - 0.2f, scale.y - 0.2f);
        
        // Removes only this component, so the layout runs once while the child objects stay.
        Destroy(this);
    }
}
