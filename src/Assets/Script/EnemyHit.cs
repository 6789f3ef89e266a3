/*
 * Holds a single hit flag that other components set and clear.
 */
using UnityEngine;

public class EnemyHit : MonoBehaviour {

    bool hit;

    public bool Hit
    {
        get
        {
            return hit;
        }

        set
        {
            hit = value;
        }
    }
}
