/*
 * On the "cutscene" event this component starts a screen fade, waits 1.5 seconds, and then opens
 * the comic view. That view is the CutsceneHandler with its animator swapped to this component's
 * override controller and page count. Game time is frozen and the game is marked paused, and the
 * gallery unlock count is raised to this cutscene's number.
 */
using UnityEngine;
using System.Collections;

public class ChangeCutscene : MonoBehaviour {

	[SerializeField]
	private AnimatorOverrideController controller;
	[SerializeField]
	private int pageNumbers;
	[SerializeField]
	private int galleryUnlockNumber;
	[SerializeField]
	private CutsceneHandler cH;

	private void OnEnable() {
		EventManager.StartListening ("cutscene", Change);
	}

	private void OnDisable() {
		EventManager.StopListening ("cutscene", Change);
	}

	private void Change() {
		StartCoroutine (Fade ());

	}

	private IEnumerator Fade() {
		FindObjectOfType<Fading> ().BeginFade (0.75f);
		// WaitForSeconds runs on scaled time, so the wait has to finish before ViewComic sets
		// timeScale to 0.
		yield return new WaitForSeconds (1.5f);
		ViewComic ();
	}

	private void ViewComic() {
		// The count only ever rises: with 3 unlocks and galleryUnlockNumber 2 it stays 3.
		if (GameManager.instance.galleryUnlocks < galleryUnlockNumber) {
			GameManager.instance.galleryUnlocks = galleryUnlockNumber;
		}
		cH.gameObject.SetActive(true);
		FindObjectOfType<Fading> ().enabled = false;
		Time.timeScale = 0f;
		GameManager.instance.paused = true;
		cH.SetCutsceneMusic ();
		cH.gameObject.SetActive(true);
		cH.GetComponent<Animator> ().runtimeAnimatorController = controller;
		cH.GetComponent<Animator> ().SetInteger ("pageAmount", pageNumbers);
		cH.GetComponent<Animator> ().SetTrigger ("reset");
	}
}
