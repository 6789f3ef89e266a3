/*
 * Turns contact with tagged hazards into a player death through the attached DeathScript. Solid
 * collisions and triggers both check for "Enemy" (ignored in ballForm), "Boss" or "Fireball", then
 * call Death(1) and make the snake's rigidbody kinematic.
 */
using UnityEngine;

[RequireComponent (typeof (DeathScript))]
public class PlayerGetHit : MonoBehaviour {

	public bool ballForm;
	DeathScript ds;
	PlayerC player;
	GameObject enemy;


	void Start () {
		player = GetComponent<PlayerC> ();
		ds = gameObject.GetComponent<DeathScript> ();

	}


	void OnCollisionEnter2D (Collision2D col) {
		// Only the collision path checks dying. Death returns early while dying, but the trigger
		// path still sets the snake kinematic again.
		if (!ds.dying) {
			if ((col.gameObject.tag == "Enemy" && !ballForm) || col.gameObject.tag == "Boss" || col.gameObject.tag == "Fireball") {

				enemy = col.gameObject;
				if (enemy.tag == "Boss") {
					ds.Death (1);
					player.snake.GetComponent<Rigidbody2D> ().isKinematic = true;
				} else {
					ds.Death (1);
					player.snake.GetComponent<Rigidbody2D> ().isKinematic = true;

				}
				enemy = null;
			}
		}
	}

	void OnTriggerEnter2D (Collider2D col) {
		if ((col.gameObject.tag == "Enemy" && !ballForm) || col.gameObject.tag == "Boss" || col.gameObject.tag == "Fireball") {

			enemy = col.gameObject;
			if (enemy.tag == "Boss") {
				ds.Death (1);
				player.snake.GetComponent<Rigidbody2D> ().isKinematic = true;
			} else {
				ds.Death (1);
				player.snake.GetComponent<Rigidbody2D> ().isKinematic = true;

			}
			enemy = null;
		}
	}

}
