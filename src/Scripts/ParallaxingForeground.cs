/*
 * Uses the same depth scale from negated z as Parallaxing, but subtracts the offset, so layers
 * move with the camera rather than against it. Only layers whose SpriteRenderer is visible to some
 * camera are moved.
 */
using UnityEngine;

public class ParallaxingForeground : MonoBehaviour {

	public Transform[] backgrounds;
	private float[] parallaxScales;
	public float smoothing = 1.0f;
	private Camera cam;
	public Vector3 previousCamPos;
	private float parallax, parallaxY;
	public float yMultiplier = 1.25f;
	private float backgroundTargetPosX;
	private float backgroundTargetPosY;
	private Vector3 backgroundTargetPos;

	void Awake () {
		cam = Camera.main;
	}

	void Start () {

		previousCamPos = cam.transform.position;
		parallaxScales = new float[backgrounds.Length];

		for (int i = 0; i < backgrounds.Length; i++) {

			parallaxScales [i] = backgrounds [i].position.z * -1;
		}

	}



	void Update () {
		for (int i = 0; i < backgrounds.Length; i++) {

			// Each listed transform needs a SpriteRenderer, which is looked up every frame. Layers
			// that are off-screen skip this step while previousCamPos still advances, so the
			// camera motion they missed is never made up.
			if (backgrounds [i].GetComponent<SpriteRenderer> ().isVisible) {

				parallax = (previousCamPos.x - cam.transform.position.x) * parallaxScales [i];
				parallaxY = (previousCamPos.y - cam.transform.position.y) * parallaxScales [i] * yMultiplier;

				backgroundTargetPosX = backgrounds [i].position.x - parallax;
				backgroundTargetPosY = backgrounds [i].position.y - parallaxY;

				backgroundTargetPos = new Vector3 (backgroundTargetPosX, backgroundTargetPosY, backgrounds [i].position.z);

				backgrounds [i].position = Vector3.Lerp (backgrounds [i].position, backgroundTargetPos, smoothing * Time.deltaTime);
			}
		}

		previousCamPos = cam.transform.position;
	}
}
