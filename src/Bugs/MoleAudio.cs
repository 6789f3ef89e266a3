/*
 * Plays one of the first three clips at random through the attached AudioSource.
 */
using UnityEngine;

public class MoleAudio : MonoBehaviour {

    [SerializeField] AudioClip[] clips;
	
    void PlayAppear()
    {
        GetComponent<AudioSource>().PlayOneShot(clips[Random.Range(0, 3)]);
    }

}
