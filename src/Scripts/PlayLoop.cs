/*
 * Starts this object's AudioSource once, at Start.
 */
using UnityEngine;

public class PlayLoop : MonoBehaviour {

	void Start () {
		GetComponent<AudioSource> ().Play ();
	}
}
