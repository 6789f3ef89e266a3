/*
 * Shifts each background layer against the camera's movement since the previous frame, scaled by
 * that layer's depth. Start takes each scale from the layer's negated z. Update eases every layer
 * toward its target and then stores the camera position. ResetToCheckpoint also writes
 * previousCamPos.
 */
using UnityEngine;

public class Parallaxing : MonoBehaviour {

	public Transform[] backgrounds;
	private float[] parallaxScales;
	public float smoothing = 1.0f;
	private Transform cam;
	public Vector3 previousCamPos;
	private float parallax, parallaxY;
	public float yMultiplier = 1.25f;
	private float backgroundTargetPosX;
	private float backgroundTargetPosY;
	private Vector3 backgroundTargetPos;

	void Awake () {
		cam = Camera.main.transform;
	}

	void Start () {
		
		previousCamPos = cam.position;
		parallaxScales = new float[backgrounds.Length];

		for (int i = 0; i < backgrounds.Length; i++) {

			// A layer at z = -0.5 gets scale 0.5. If the camera moves +2 in x, its target moves -1
			// in x. Y movement is also multiplied by yMultiplier, 1.25 by default.
			parallaxScales [i] = backgrounds [i].position.z * -1;
		}

	}



	void Update () {
		for (int i = 0; i < backgrounds.Length; i++) {

			parallax = (previousCamPos.x - cam.position.x) * parallaxScales[i];
			parallaxY = (previousCamPos.y - cam.position.y) * parallaxScales[i] * yMultiplier;

			backgroundTargetPosX = backgrounds [i].position.x + parallax;
			backgroundTargetPosY = backgrounds [i].position.y + parallaxY;

			backgroundTargetPos = new Vector3 (backgroundTargetPosX, backgroundTargetPosY, backgrounds[i].position.z);

			backgrounds [i].position = Vector3.Lerp (backgrounds[i].position, backgroundTargetPos, smoothing * Time.deltaTime);
		}

		previousCamPos = cam.position;
	}
}
