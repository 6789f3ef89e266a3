using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// Handles player death and respawn at the current checkpoint. Deaths arrive either by calling
/// Death directly or through EventManager events.
/// </summary>
public class DeathScript : MonoBehaviour {
	public Collider2D currCheckpoint;
	public GameObject checkpointInstantiate;
	public PlayerC player;
	public Camera cam;
	public Vector3 pos;
	public int hp;
	RespawnHandler rH;
	HudManager hM;
	public AudioClip death;
	public AudioClip fall;
	public AudioClip fireDeath;
	public AudioClip snakeDeath;


	[SerializeField]
	private AudioMixer mixer;

	public bool dying;
	private float t;  										//Variable de interpolación de volumen
	private float volume;  									//Variable de, lo mismo
	private float origVolume;

	void Awake () {

		cam = Camera.main;
		player = GetComponent<PlayerC> ();
		rH = FindObjectOfType<RespawnHandler> ();
		hM = FindObjectOfType<HudManager> ();
	}


	/// <summary>
	/// Each listener is paired with a StopListening in OnDisable, so a disabled player receives no
	/// death events.
	/// </summary>
	void OnEnable (){

		EventManager.StartListening ("stop_death", StopDeath);
		EventManager.StartListening ("normal_death", NormalDeath);
		EventManager.StartListening ("burn_death", BurnDeath);
		EventManager.StartListening ("snake_death", SnakeDeath);

	}

	void OnDisable (){

		EventManager.StopListening ("stop_death", StopDeath);
		EventManager.StopListening ("normal_death", NormalDeath);
		EventManager.StopListening ("burn_death", BurnDeath);
		EventManager.StopListening ("snake_death", SnakeDeath);
	}


	void Start () {

		dying = false;
		hp = 1;
		// When a checkpoint is already assigned, Start returns here and the animator hp values are
		// not set.
		if (currCheckpoint != null) {
			return;
		}
		SpawnCheckpoint ();
		player.animator.SetInteger ("hp", 1);
		player.follow.animator.SetInteger ("hp",hp);
	}

	/// <summary>
	/// Runs fade-out, respawn and fade-in once. The loop ends because dying is set to false inside
	/// it.
	/// </summary>
	IEnumerator DyingFade (){
		while (dying) {
			Fading fade = FindObjectOfType<Fading> ();
			cam.GetComponent<ScrollingCamera2D> ().enabled = false;
			fade.BeginFade (0.75f);
			yield return new WaitForSeconds (1.5f);
			// Started by name so it can be stopped by name below. -80 is the target value for the
			// mixer "fade" parameter.
			StartCoroutine ("FadeSound", -80f);
			yield return new WaitForSeconds (2f);
			player.animator.SetBool ("dying", false);
			fade.BeginFade (-1f);
			// The fade-out is stopped before the fade-back starts, so two FadeSound coroutines
			// never write the parameter at once.
			StopCoroutine ("FadeSound");
			StartCoroutine ("FadeSound", 0f);
			player.snake.GetComponent<Rigidbody2D> ().isKinematic = false;
			cam.GetComponent<ScrollingCamera2D> ().enabled = true;
			Respawn ();
			yield return new WaitForSeconds (0.75f);
			dying = false;
			hM.HUDFade ();
			// Forces the mixer parameter to 0 whatever point the interpolation reached.
			mixer.SetFloat ("fade", 0f);

			yield return null;
		}
	}

	/// <summary>
	/// deathIndex values: 0 only sets the fall clip, 1 is a hit, 2 is fire with a kinematic body, 3
	/// snaps the camera to the follower, and 4 plays the hit animation with a kinematic body. Any
	/// other value sets no clip but still plays audio and starts the fade.
	/// </summary>
	public void Death (int deathIndex) {
		// Ignores further hits during one death sequence, so the !dying check below always passes.
		if (dying) {
			return;
		}
		// volume is the starting point for FadeSound's interpolation.
		origVolume = volume = GameManager.instance.sfx;			//Recoge el valor del volumen de los EFECTOS de GameManager y se lo da a la variable

		player.animator.SetBool ("attack",false);
		player.animator.SetBool ("attackBack",true);
		player.snakeRope.SetActive (false);

		if (player.currentState is SnakeSwinging) {
			player.Detach ();
		}
			
		// hp starts at 1, so one call brings it to 0, which Respawn requires.
		hp--;

		EventManager.TriggerEvent ("playerDeath");

		if (!dying) {
			dying = true;
			player.audio.Stop ();

			switch (deathIndex) {
			
				case 0:
					player.audio.clip = fall;
					break;

				case 1:
					player.audio.clip = death;
					player.animator.SetInteger ("deathIndex", deathIndex);	 
					player.animator.SetInteger ("hp",hp);
					player.follow.animator.SetInteger ("hp", hp);
					player.animator.SetBool ("dying", true); 			
					player.animator.SetTrigger("deathHit");				//Lanza el trigger del tipo de golpe que ha hecho
					break;

				case 2:
					player.rigi.isKinematic = true;
					player.audio.clip = fireDeath;
					player.animator.SetInteger ("deathIndex", deathIndex);
					player.animator.SetTrigger("deathHit");
					player.animator.SetInteger ("hp",hp);
					break;


				case 3:
					cam.GetComponent<ScrollingCamera2D> ().enabled = false;
					cam.transform.position = new Vector3 (player.follow.transform.position.x, player.follow.transform.position.y, cam.transform.position.z);
					player.audio.clip = snakeDeath;
					player.animator.SetInteger ("deathIndex", deathIndex);
					player.animator.SetInteger ("hp",hp);
					player.animator.SetTrigger("deathHit");
					player.follow.animator.SetInteger ("hp", hp);
					player.animator.SetBool ("dying", true); 
					break;


				case 4:	// stoprun && push
					player.rigi.isKinematic = true;
					player.audio.clip = death;
					// Reuses the animator's deathIndex 1 animation.
					player.animator.SetInteger ("deathIndex", 1);	 
					player.animator.SetInteger ("hp",hp);
					player.follow.animator.SetInteger ("hp", hp);
					player.animator.SetBool ("dying", true); 			
					player.animator.SetTrigger("deathHit");				//Lanza el trigger del tipo de golpe que ha hecho
					break;
			}
		} 

		if (!player.audio.isPlaying) {
			player.audio.Play ();
		}
			
		StartCoroutine (DyingFade ());
	}

	//Respawn del jugador
	void Respawn (){
		// Respawns only while dying and with hp exhausted. Otherwise the player is left where it
		// is.
		if (dying && hp <= 0) {										//Si estaba en el proceso de muerte y ya se ha muerto
			player.animator.SetInteger ("hp", 1);					//HP en managers da valor 1
			player.follow.animator.SetInteger ("hp", 1);

			if (hp <= 0) {												//Por si acaso, si el HP del jugador estaba a 0
				GameManager.instance.lives--;							//Quita una vida al jugador en GameManager
				hp = 1;													//Vuelve las vidas a 1
			}
				
			transform.position = currCheckpoint.transform.position;											//Posiciona al jugador y a la caja con snake en el checkpoint current
			player.snake.transform.position = currCheckpoint.transform.position;
			player.snakeRope.transform.position = currCheckpoint.transform.position;
			player.ChangeState (new ArmaAndSnake (player));											//Estado de correr
			cam.GetComponent<ScrollingCamera2D>().CenterOnTarget();					//La cámara se Estabiliza y va en persecución del jugador
			rH.RespawnObjects ();													//Los objetos respawneables vuelven a su posición original
			EventManager.TriggerEvent ("playerRespawn");
			// Undoes the kinematic body set by death cases 2 and 4.
			player.rigi.isKinematic = false;

		}
	}


	// Method for das and calling it from other script:
	void NormalDeath (){
		Death (1);
	}

	void BurnDeath (){
		Death (2);
	}

	void SnakeDeath () {
		Death (3);
	}

	void StopDeath (){
		Death (4);
	}

	/// <summary>
	/// Creates a checkpoint at the player's current position and makes it current.
	/// </summary>
	public void SpawnCheckpoint (){

		GameObject g = Instantiate (checkpointInstantiate, transform.position, Quaternion.identity) as GameObject;	 //Instancia el GameObject con su posición y rotación
		currCheckpoint = g.GetComponent<Collider2D> ();																 //Nuevo checkpoint
	}

	/// <summary>
	/// t grows by 0.3 * deltaTime per frame and Mathf.Lerp clamps t, so once about 3.3 s have
	/// accumulated t reaches 1, volume equals the target exactly and the loop ends.
	/// </summary>
	IEnumerator FadeSound (float targetVolume) {
		t = 0;
		while (volume != targetVolume) {
			t += 0.3f * Time.deltaTime;											//t va subiendo en función del tiempo
			volume = Mathf.Lerp (volume, targetVolume, t);
			mixer.SetFloat ("fade", volume);


			yield return null;
		}
	}

}
