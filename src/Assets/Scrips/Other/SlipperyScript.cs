/*
 * Marks the armadillo's PlayerC as slippery while it overlaps this trigger and clears the flag
 * when it leaves.
 */
using UnityEngine;

public class SlipperyScript : MonoBehaviour
{
    void Start(){}
    void Update(){}

    public void OnTriggerStay2D(Collider2D col)
    {
        if (col.gameObject.tag == "Armadillo")
        {
            // Stay fires every physics step during the overlap, so the flag is set again even if
            // other code clears it meanwhile.
            col.gameObject.GetComponent<PlayerC>().slippery = true;
        }
    }

    public void OnTriggerExit2D(Collider2D col)
    {
        if (col.gameObject.tag == "Armadillo")
        {
            col.gameObject.GetComponent<PlayerC>().slippery = false;
        }
    }
}
