/*
 * Raises hit when an object tagged Armadillo enters this trigger; the ocelot scripts read and
 * clear it.
 */
using UnityEngine;

public class OcelotSpotHit : MonoBehaviour {

    public bool hit;

	// Use this for initialization
	void Start () {
        hit = false;
	}

    void OnTriggerEnter2D(Collider2D col)
    {
        if(col.gameObject.tag == "Armadillo")
        {
            hit = true;
        }
    }
}
