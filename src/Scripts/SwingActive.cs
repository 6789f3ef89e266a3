/*
 * Holds a public flag that Activate sets to the given value.
 */
using UnityEngine;

public class SwingActive : MonoBehaviour
{
    public bool active;

    public void Activate(bool value)
    {
        active = value;
    }
}
