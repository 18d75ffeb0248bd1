/*
 * Holds a physics obstacle until its y falls below the camera's y plus mostTop, waits a delay,
 * then releases it. It is released either with a constant velocity or, when the boomerang rate is
 * nonzero, onto a periodic path that Update replays with MovePosition. The setters turn raw
 * integer level data into these fields; setBoomerangOrFriction reads spdVec, so setSpeedVector
 * must run first.
 */
using UnityEngine;
using System.Collections;

public class CustomMotion : MonoBehaviour {

    public  float delay;
    /// <summary>
    /// Angular rate in radians per second of the periodic path; a value of zero selects
    /// constant-velocity motion instead.
    /// </summary>
    public  float bmrg;
    
    public  float startingTime;
    /// <summary>
    /// cntrVec is spdVec turned a quarter turn in the XY plane, and it serves as the second axis of
    /// patterns 1 and 2.
    /// </summary>
    public  Vector3 spdVec, cntrVec, startPos, rot;
    public  int pattern;
    public  Rigidbody rigid;

    void Awake () {
        rigid = GetComponent<Rigidbody>();
        // Kept off until ApplyMotion releases the body, so Update never moves it from an unset
        // startPos.
        enabled = false;
        StartCoroutine("ApplyMotion");
    }
    
    void Update () {

        switch (pattern) {

        case 1:
            // Subtracting cntrVec times cos and then adding cntrVec back makes the offset zero at
            // release, so the loop starts at startPos instead of jumping.
            rigid.MovePosition(startPos + spdVec * Mathf.Sin((Time.time - startingTime) * bmrg) - cntrVec * Mathf.Cos((Time.time - startingTime) * bmrg) + cntrVec);
            break;
        case 2:
            rigid.MovePosition(startPos + spdVec * Mathf.Sin((Time.time - startingTime) * bmrg) + cntrVec * bmrg * 0.4f * Mathf.Sin((Time.time - startingTime) * bmrg * 2));
            break;
        default:
            rigid.MovePosition(startPos + spdVec * Mathf.Sin((Time.time - startingTime) * bmrg));
            break;
        }
    }

    IEnumerator ApplyMotion () {
        yield return new WaitUntil(() => transform.position.y < GameManager.instance.cameraController.transform.position.y + GameManager.instance.cameraController.mostTop);
        yield return new WaitForSeconds(delay);

        rigid.isKinematic = false;
        startPos = rigid.position;
        gameObject.SetLayer("Obstacle");
        rigid.angularVelocity = rot;

        if (!Mathf.Approximately(bmrg, 0))
        {
            startingTime = Time.time;
            enabled = true;
        }
        else
        {
            rigid.velocity = spdVec;
        }
    }

    protected void OnCollisionEnter (Collision other) {
        if (!other.gameObject.CompareTag("Floor") && other.gameObject != null)
        {
            if (!rigid.isKinematic)
            {
                StopCoroutine("ApplyMotion");
                GetComponent<Collider>().material = GameManager.instance.levelGenerator.physMats[1];
                rigid.drag = 0.8f;
                rigid.angularDrag = 0.8f;
                // Removing the component stops Update, so after the first hit only drag and the
                // new material shape the motion.
                Destroy(this);
            }
        }
    }

    public void setSpeedVector (int speed, int directionXY, int directionZ) {
        // For example, speed 12 with both angles at 0 gives (0.996, 0, 0), and directionZ tilts
        // the vector toward Vector3.back.
        spdVec = speed * Mathf.Cos (directionXY * Mathf.Deg2Rad) * Vector3.right * 0.083f * Mathf.Cos (directionZ * Mathf.Deg2Rad) + speed * Mathf.Sin (directionXY * Mathf.Deg2Rad) * Vector3.up * 0.083f * Mathf.Cos (directionZ * Mathf.Deg2Rad) + speed * Mathf.Sin (directionZ * Mathf.Deg2Rad) * Vector3.back * 0.083f;
    }

    public void setBoomerangOrFriction (int boomerang, int frictionOrPattern) {
        if (boomerang == 0) {
            rigid.angularDrag = frictionOrPattern / 10f;
            rigid.drag = frictionOrPattern / 10f;
            if (frictionOrPattern == 0) {
                GetComponent<Collider>().material = GameManager.instance.levelGenerator.physMats[0];
            }
        } else {
            pattern = frictionOrPattern;
            cntrVec = new Vector3 (spdVec.y, -spdVec.x, 0);
            rigid.angularDrag = 0f;
            rigid.drag = 0f;
            GetComponent<Collider> ().material = GameManager.instance.levelGenerator.physMats[0];
        }
        bmrg = boomerang / 20f;
    }

    public void setAngularVelocity (Vector3 angularVelocity) {
        rot = angularVelocity / 6;
    }

    public void setDelay (float entryTime) {
        delay = entryTime / 10f;
    }
}
