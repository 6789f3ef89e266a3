using UnityEngine;

public class RotateToGround : MonoBehaviour { 

	public LayerMask whatIsGround;

	RaycastHit2D hit;


	/// <summary>
	/// Raycasts in FixedUpdate, and Update applies the rotation from the latest stored hit.
	/// </summary>
	void FixedUpdate () {
		RotateCharacter ();
	}

	void Update () {
		if (hit) {   //Devuleve si ha tocado o no el collider => si ha tocado tiene un valor

			//Le haces pasar el valor angular de la normal del Raycast => lo pasas a grados y concatena
			float  angle = Mathf.Atan2 (hit.normal.y, hit.normal.x) * Mathf.Rad2Deg - 90;
			// A normal pointing straight up gives an angle of 90 degrees, so subtracting 90 leaves
			// 0 rotation on flat ground.
			transform.rotation = Quaternion.Euler (0f, 0f, angle);
		}
	}

	void RotateCharacter () {
		// A 2-unit ray straight down that tests only whatIsGround layers.
		hit = Physics2D.Raycast (transform.position, -Vector2.up, 2, whatIsGround);	//Lanza un Raycast hacia el suelo

	}
}
