/*
 * Records the object's local Euler angles, scale and position into public fields during Awake,
 * before any Start runs.
 */
using UnityEngine;

public class PositionScript : MonoBehaviour {


	float x, y, z;
	public Vector3 scale;
	public Vector3 pos;
	public Vector3 rotation;
	
	void Awake () {

		x = transform.localEulerAngles.x;
		y = transform.localEulerAngles.y;
		z = transform.localEulerAngles.z;
		rotation.x = x;
		rotation.y = y;
		rotation.z = z;
			
		scale = transform.localScale;
		pos = transform.localPosition;

	}
	
}
