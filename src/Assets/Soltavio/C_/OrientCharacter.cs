/*
 * Flips this object horizontally to face a point that other code sets through FacingTarget,
 * checking each frame and toggling facing, facingRight and the sign of localScale.x together.
 */
using UnityEngine;

public class OrientCharacter : MonoBehaviour {

    Vector3 facingTarget;
    bool facingRight = false;
    int facing = 1;


    // Update is called once per frame
    void Update () {
        // && binds before ||, so this flips when the target lies behind. For example, at x=3 with
        // the target at x=5 and facingRight false, it flips.
        if (transform.position.x > facingTarget.x && facingRight || transform.position.x < facingTarget.x && !facingRight)
        {
            facing *= -1;
            facingRight = !facingRight;
            transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
        }

    }


    public Vector3 FacingTarget
    {
        get { return facingTarget; }
        set { facingTarget = value; }
    }

    public bool FacingRight
    {
        get { return facingRight; }
        set { facingRight = value;    }
    }

    public int Facing
    {
        get { return facing; }
        set { facing = value; }
    }
}
