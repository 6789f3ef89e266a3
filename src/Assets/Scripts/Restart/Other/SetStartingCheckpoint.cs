/*
 * Creates a starting checkpoint from sCP at this object's position unless a GameObject named
 * "StartingCheckpoint" already exists in the scene.
 */
using UnityEngine;

public class SetStartingCheckpoint : MonoBehaviour
{
    public GameObject sCP;

    void Start()
    {
        if (GameObject.Find("StartingCheckpoint"))
        {
            print("Start checkpoint exists!");
        }
        else
        {
            Instantiate(sCP, transform.position, Quaternion.identity);
            print("Starting checkpoint created!");
        }
    }
}
