/*
 * Forwards sound calls to the WalkSoundScript on a child. WalkSound picks a footstep clip or a
 * slippery clip, and RollSound plays the rolling loop while grounded. The solo flag makes
 * SoloArmadillo, instead of PlayerC, the source of grounded and slippery.
 */
using UnityEngine;

public class WalkingSound : MonoBehaviour {

	WalkSoundScript walkSound;
	PlayerC player;
	SoloArmadillo sPlayer;
	private float threshold, timer;
	[SerializeField] private bool solo;
	
	void Start () {
		walkSound = GetComponentInChildren<WalkSoundScript> ();
		if (!solo) {
			player = GetComponent<PlayerC> ();
		} else {
			sPlayer = GetComponent<SoloArmadillo> ();
		}
		timer = 0.25f;
		threshold = timer;
	}

	void Update () {
		if ((solo && !GetComponent<SoloArmadillo> ().grounded) || ((!solo && !player.grounded))){
			// Airborne time builds up across frames and is only reset when the stop fires or
			// RollSound runs, so the stop can come sooner than 0.25 seconds after takeoff.
			threshold -= Time.deltaTime;
			if (threshold < 0) {
				walkSound.StopClip ();
				threshold = timer;
			}
		}
	}

	public void WalkSound () {
		if (solo) {
			if (!GetComponent<SoloArmadillo> ().slippery) {
				walkSound.PlayClip ();
			} else {
				walkSound.PlaySlipperyClip ();
			}
		} else if (!player.slippery) {
			walkSound.PlayClip ();
		} else {
			walkSound.PlaySlipperyClip ();
		}
	}

	public void RollSound () {
		if ((solo && GetComponent<SoloArmadillo> ().grounded) || ((!solo && player.grounded))) {
			walkSound.PlayRollClip ();
			threshold = timer;
		}
	}

	public void StopSound () {
		walkSound.StopClip ();
	}
}
