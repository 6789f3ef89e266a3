/*
 * Snapshots an object's state for later restoring. Start notes whether a Rigidbody2D is present.
 * Each CheckStatus call records the active state, world position, Euler rotation and kinematic
 * flag into the public fields.
 */
using UnityEngine;

public class RespawnScript : MonoBehaviour
{
    public Vector3 pos;
    public Vector3 rotation;
    public bool active;
    public bool kinematic;

    private bool hasRigidbody;

    public void Start()
    {
        if (GetComponent<Rigidbody2D>())
        {
            hasRigidbody = true;
        }
    }

    public void CheckStatus()
    {
        if (gameObject.activeInHierarchy)
        {
            active = true;
        }
        else
        {
            active = false;
        }
        pos = transform.position;
        rotation = transform.eulerAngles;
        // Without a Rigidbody2D, kinematic is stored as false. hasRigidbody is set only in Start,
        // so a call before Start also stores false.
        if (hasRigidbody && GetComponent<Rigidbody2D>().isKinematic)
        {
            kinematic = true;
        }
        else
        {
            kinematic = false;
        }
    }
}
