/*
 * Particle hits on a "SoloSnake" object call its DeathScriptSolo.Death(1).
 */
using UnityEngine;

public class ParticleCollision : MonoBehaviour {


	void OnParticleCollision (GameObject col) {
		if (col.tag == "SoloSnake") {
			col.GetComponent<DeathScriptSolo> ().Death (1);
		}
	}
}
