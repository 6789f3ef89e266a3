using UnityEngine;

public class WalkSoundScript : MonoBehaviour {

	private AudioSource aS;
	public AudioClip[] audioClips = new AudioClip[7];
	private Rigidbody2D rigidb;

	float speed;
	int i; 


	void Awake () {
		rigidb = GetComponentInParent<Rigidbody2D> ();
		aS = GetComponent<AudioSource> ();
	}

	//Seleccionar audioclip y reproducirlo
	public void PlayClip (){
		// The integer Random.Range excludes its upper bound, so this picks index 0 to 5.
		i = Random.Range (0, 6);
		aS.clip = audioClips [i];
		aS.pitch = Random.Range (0.95f, 1.05f);		//variar ligeramente la velocidad de sonido
		aS.PlayOneShot (audioClips[i], 0.5f);
	}

	//Chirrido al resbalar
	public void PlaySlipperyClip (){
		// Picks index 7, 8 or 9, so audioClips needs at least 10 entries when the clips are
		// assigned.
		i = Random.Range (7, 10);
		aS.clip = audioClips [i];
		if (!aS.isPlaying) {
			aS.pitch = Random.Range (0.95f, 1.05f);		//variar ligeramente la velocidad de sonido
			aS.PlayOneShot (audioClips [i], 0.7f);
		}
	}

	/// <summary>
	/// Uses indices 10 to 12, so audioClips needs at least 13 clips.
	/// </summary>
	public void PlayRollClip () {

		speed = rigidb.velocity.magnitude;
			
		//Comprueba la velocidad y comprueba si el audio esta en play o no
		if (!aS.isPlaying ) {

			aS.loop = true;

			//Cuando la velocidad está por debajo de 15, seleciona el clip de rodar lento
			if (speed < 15 && aS.clip != audioClips [10]){
				aS.clip = audioClips [10];

			//Cuando está entre 24 y 35 aprox, cambia al clip de rodar medio
			} else if (speed > 24 && speed < 35 && aS.clip != audioClips [11]) {
				aS.clip = audioClips [11];

			//Cuando supera los 35, cambia al clip de rodar rápido
			} else if (speed > 35 && aS.clip != audioClips [12]) {
				aS.clip = audioClips [12];
			}

			aS.Play ();
		}

		//Si la velocidad baja de 5, se para y stopclip.
		if (speed < 5 && !aS.isPlaying) {
			print ("STOP");
			StopClip ();
			aS.loop = false;
		}
	}

	//Stopear sonido
	public void StopClip () {
		aS.Stop ();
	}

	//Para objetos usados
	public void PlayWholeArray () {
		// The integer Random.Range covers every index, 0 to Length-1.
		i = Random.Range (0, audioClips.Length);

		aS.clip = audioClips [i];

		if (!aS.isPlaying) {
			aS.pitch = Random.Range (0.95f, 1.05f);		//variar ligeramente la velocidad de sonido
			aS.PlayOneShot (audioClips[i], 0.5f);
		}
	}
}
