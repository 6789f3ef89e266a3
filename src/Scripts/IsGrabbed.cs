/*
 * Stores a single grabbed flag and exposes it to other scripts through the Grabbed property.
 */
using UnityEngine;

public class IsGrabbed : MonoBehaviour
{  
    [SerializeField] private bool grabbed;

    public bool Grabbed
    {
        get { return grabbed; }
        set { grabbed = value; }
    }
}
