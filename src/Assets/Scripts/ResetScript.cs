/*
 * Spawns a new ocelot at the BossSpot object's position when the Armadillo enters this trigger and
 * no spawned ocelot still exists, since destroyed objects compare equal to null.
 */
using UnityEngine;

public class ResetScript : MonoBehaviour
{

    private GameObject ocelot;
    public GameObject ocelotInstantiate;

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag == "Armadillo" && ocelot == null)
        {
            ocelot = Instantiate(ocelotInstantiate, GameObject.Find("BossSpot").transform.position, Quaternion.identity) as GameObject;
        }
    }
}
