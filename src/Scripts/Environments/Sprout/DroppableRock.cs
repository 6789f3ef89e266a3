/*
 * Hangs a rock on two child vines that "Armadillo" collisions remove one at a time. The first hit
 * deactivates child 0. A later hit deactivates child 1 and makes the Rigidbody2D dynamic so the
 * rock falls.
 */
using UnityEngine;

public class DroppableRock : MonoBehaviour
{
    public Transform vine1, vine2;

    Rigidbody2D rigidb;

    private void Awake()
    {
        vine1 = transform.GetChild(0);
        vine2 = transform.GetChild(1);
        rigidb = GetComponent<Rigidbody2D>();
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        if(col.gameObject.tag == "Armadillo")
        {
            if (vine1.gameObject.activeInHierarchy)
            {
                vine1.gameObject.SetActive(false);
            }
            else if (!vine1.gameObject.activeInHierarchy)
            {
                vine2.gameObject.SetActive(false);
                rigidb.isKinematic = false;
            }
        }
    }
}
