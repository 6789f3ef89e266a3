/*
 * Moves a rigidbody inside a box of ±distance around its starting position. Each axis has a fixed
 * speed that flips sign at a bound, and the x scale is mirrored to face the direction of travel.
 */
using UnityEngine;

public class PatrolScript : MonoBehaviour {

	[SerializeField] private float distance;
	[SerializeField] private float moveX, moveY;
	float maxDistanceX;
	float minDistanceX;
	float maxDistanceY;
	float minDistanceY;
	private bool facingRight = true;
	private Rigidbody2D rigidb;

	void Start () {
		rigidb = GetComponent<Rigidbody2D> ();

		minDistanceX = transform.position.x - distance;
		maxDistanceX = transform.position.x + distance;

		minDistanceY = transform.position.y - distance;
		maxDistanceY = transform.position.y + distance;
	}

	void Update () {
		this.OrientCharacter ();
		// Velocity is set before the bounds are checked, so a flip only takes effect the next
		// frame. With moveY at 0, the patrol is horizontal only.
		rigidb.velocity = new Vector2 (moveX, moveY);

		if (transform.position.x >= maxDistanceX) {
			moveX = -Mathf.Abs (moveX);

		}
		if (transform.position.x <= minDistanceX) {

			moveX = Mathf.Abs (moveX);
		}
		if (transform.position.y >= maxDistanceY) {
			moveY = -Mathf.Abs (moveY);

		}
		if (transform.position.y <= minDistanceY) {

			moveY = Mathf.Abs (moveY);
		}
	}

	private void OrientCharacter () {
		// With moveX at zero, neither condition holds and the scale stays as it is.
		if ( ((moveX) > 0 && facingRight) ||  ((moveX) < 0 && !facingRight)) {
			facingRight = !facingRight;

			//Variación en la escala del objeto, que al estar mirando en una dirección
			// cambia a la otra
			transform.localScale = new Vector3 (-transform.localScale.x, transform.localScale.y,
				transform.localScale.z);
		}
	}
}
