/*
 * Trails a target with Vector3.SmoothDamp, raised by yOffset and keeping the camera's own z; if no
 * target is assigned, Awake looks one up by tag.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public Transform target;
    public float damping;
    public float yOffset;

    private Vector3 currentVelocity;

    void Awake()
    {
        // Tag Armadillo is tried before SoloArmadillo; with neither, a message is printed and
        // LateUpdate returns early every frame.
        if (target == null)
        {
            if (GameObject.FindGameObjectWithTag("Armadillo"))
            {
                target = GameObject.FindGameObjectWithTag("Armadillo").transform;
            }
            else if (GameObject.FindGameObjectWithTag("SoloArmadillo"))
            {
                target = GameObject.FindGameObjectWithTag("SoloArmadillo").transform;
            }
            else
            {
                print("Add character with tag 'Armadillo' or 'SoloArmadillo'");
            }
        }
    }

    void LateUpdate()
    {
        if (!target)
        {
            return;
        }
        Vector3 newPosition = new Vector3(target.position.x, target.position.y + yOffset, transform.position.z);
        // damping is the rough time SmoothDamp takes to close the gap; currentVelocity carries
        // speed between frames.
        Vector3 currentPosition = Vector3.SmoothDamp(transform.position, newPosition, ref currentVelocity, damping);
        transform.position = currentPosition;
    }
}
