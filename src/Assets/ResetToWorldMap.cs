/*
 * On any key press this restores time and the pause flag, resets stats and disables itself so it
 * runs once. It then fades the screen and the audio before loading worldMap.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class ResetToWorldMap : MonoBehaviour {

	[SerializeField]
	private AudioSource aS;

	void Update() {

		if (Input.anyKeyDown) {
			Time.timeScale = 1f;
			GameManager.instance.paused = false;

			GameManager.instance.ResetStats ();

			StartCoroutine (FadeSound (0f));
			enabled = false;
		}


	}

	private IEnumerator FadeSound(float targetVolume) {
		FindObjectOfType<Fading> ().BeginFade (0.5f);
		float t = 0.0f;
		while (aS.volume != targetVolume) {
			t += 0.5f * Time.deltaTime;
			// t grows by 0.5 per second and Lerp clamps it, so the volume reaches exactly 0 within
			// about two seconds.
			aS.volume = Mathf.Lerp (aS.volume, targetVolume, t);
			yield return null;
		}
		SceneManager.LoadScene ("worldMap");
		yield return 0;
	}

}
