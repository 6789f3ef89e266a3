/*
 * Only stores one public float, value, with no behaviour of its own.
 */
using UnityEngine;

public class ChangeChaseSpeed : MonoBehaviour {

    public float value;

}
