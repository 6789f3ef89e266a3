/*
 * Plays character sounds through one AudioSource: WalkingClip plays a random walking clip at
 * quarter volume, while PlaySound sets a flag that blocks walking clips until WalkingClip finds
 * the source idle.
 */
using UnityEngine;

public class CharacterSoundScript : MonoBehaviour {

	public AudioSource aS;
	private bool nothingPlays;
	public AudioClip[] audioClips;
	public AudioClip[] walkingClips = new AudioClip[1];
	private int i;

	private void Awake() {
		nothingPlays = true;
		aS = GetComponent<AudioSource>();
	}

	public void WalkingClip() {
		if (nothingPlays == true) {
			i = Random.Range (0, walkingClips.Length);
			aS.clip = walkingClips [i];
			aS.PlayOneShot(walkingClips[i], 0.25f);
		}

		if (aS.isPlaying == false && nothingPlays == false) {
			nothingPlays = true;
		}
	}

	public void PlaySound(AudioClip audio) {
		if (nothingPlays == true) {
			aS.Stop ();
		}
		nothingPlays = false;
		if (aS.isPlaying == false) {
			aS.PlayOneShot(audio, 1f);
		}
	}
}
