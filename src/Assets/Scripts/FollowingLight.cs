/*
 * Keeps a light on the player's x and y. After ResetLight sets intensity to 2.5 and starts the
 * countdown, it dims the light and tints the listed sprites from white toward gray.
 */
using UnityEngine;

public class FollowingLight : MonoBehaviour {

	Transform player;
	Light followLight;
	[SerializeField] private float intensivity, timer, timerAmount;
	[SerializeField] private SpriteRenderer[] sRList;
	float t;

	void Start () {
		player = GameObject.FindGameObjectWithTag("Armadillo").transform;
		followLight = GetComponent<Light> ();
		t = 0f;

	}
		
	void Update () {
		transform.position = new Vector3 (player.position.x, player.position.y, transform.position.z);
		foreach (SpriteRenderer sR in sRList){
			sR.color = Color.Lerp (Color.gray, Color.white, t);
		}
		if (timer > 0f) {
			timer -= Time.deltaTime/4;
			// Intensity only follows the timer once the timer falls below it, so a timerAmount
			// above 2.5 keeps full brightness for a while.
			if (timer < followLight.intensity) {
				followLight.intensity = timer;
				t = timer;
			}
		}

	}

	public void ResetLight () {
		followLight.intensity = 2.5f;
		timer = timerAmount;
		t = 1f;
	}
}
