using UnityEngine;

public class MoleRock : MonoBehaviour {

	[SerializeField] float dropSpeed;

	// Update is called once per frame
	void Update () {
		// Translate moves in local space, so a rotated rock falls along its own down axis at
		// dropSpeed units per second.
		transform.Translate(Vector3.down * dropSpeed * Time.deltaTime);
	}

	public void DropSpeed(float speed){
		dropSpeed = speed;
	}
}
