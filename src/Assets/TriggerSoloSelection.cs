/*
 * Starts the parent SelectSoloLevel's Fade coroutine when an Armadillo-tagged collider enters.
 */
using UnityEngine;

public class TriggerSoloSelection : MonoBehaviour {


	private void OnTriggerEnter2D (Collider2D col) {

		if (col.gameObject.tag == "Armadillo") {
			GetComponentInParent<SelectSoloLevel> ().StartCoroutine ("Fade");
		}
	}
}
