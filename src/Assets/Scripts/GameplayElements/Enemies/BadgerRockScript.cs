/*
 * Falling rock: hitting a Platform triggers its parent Animator's launch and removes the rock,
 * while hitting the Armadillo calls Death(1) and removes the rock one second later.
 */
using UnityEngine;

public class BadgerRockScript : MonoBehaviour {
	void OnCollisionEnter2D(Collision2D col)
	{
		if (col.gameObject.tag == "Platform")
		{
			col.gameObject.GetComponentInParent<Animator>().SetTrigger("launch");
			Destroy(gameObject);
		}
		if (col.gameObject.tag == "Armadillo")
		{
			col.gameObject.GetComponent<DeathScript>().Death(1);
			Destroy(gameObject, 1f);
			// Turning kinematic stops physics from moving the rock during that one-second delay.
			GetComponent<Rigidbody2D>().isKinematic = true;
		}
	}
}
