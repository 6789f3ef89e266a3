/*
 * Activates the scene's SirBubblesSnakeSolo1 with a fresh trail when the SoloSnake-tagged object
 * enters this trigger.
 */
using UnityEngine;

public class TriggerBubbles : MonoBehaviour {

	private SirBubblesSnakeSolo1 bubbles;
	// Use this for initialization
	void Start () {
		bubbles = FindObjectOfType<SirBubblesSnakeSolo1> ();
	}

	void OnTriggerEnter2D(Collider2D col){
		if (col.gameObject.tag == "SoloSnake") {
			bubbles.ResetQueue ();
			bubbles.active = true;
		}
	}
}
