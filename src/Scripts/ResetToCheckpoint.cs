/*
 * Sends the player back to the current checkpoint from the pause menu. Update enables the button
 * only while the player is grounded and not dying. Reset resumes the game and fades out. It then
 * moves the player, snake and rope to DeathScript's checkpoint, puts respawnable objects back,
 * fades in and shows the HUD. Unlike DeathScript's respawn, it takes no life.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResetToCheckpoint : MonoBehaviour {
	
	Camera cam;
	PlayerC player;
	RespawnHandler rH;
	HudManager hM;
	DeathScript dS;
	PauseScript pause;

	public GameObject button;

	void Awake () {
		pause = GetComponent<PauseScript> ();
		cam = Camera.main;
		player = FindObjectOfType<PlayerC> ();
		rH = FindObjectOfType<RespawnHandler> ();
		hM = FindObjectOfType<HudManager> ();
		dS = FindObjectOfType<DeathScript> ();
	}

	void Update () {
		if (!player.grounded || dS.dying){
			button.GetComponent<Button> ().interactable = false;
		} else {
			button.GetComponent<Button> ().interactable = true;
		}
	}

	public void Reset () {
		pause.Resume ();
		StartCoroutine (DyingFade ());
	}


	IEnumerator DyingFade (){
		cam.GetComponent<ScrollingCamera2D> ().enabled = false;
		float fadeTime = FindObjectOfType<Fading> ().BeginFade (0.75f);
		yield return new WaitForSeconds (1.5f);
		player.rigi.isKinematic = true;
		ResetPlayer ();
		// The time scale is set to zero and restored within the same frame around the camera
		// recentring, so nothing stays paused across frames.
		Time.timeScale = 0;
		print ("Faded in " + fadeTime);
		cam.transform.position = new Vector3 (cam.transform.position.x, cam.transform.position.y, cam.transform.position.z);
		cam.GetComponent<ScrollingCamera2D> ().enabled = true;
		cam.GetComponent<ScrollingCamera2D> ().CenterOnTarget ();
		Time.timeScale = 1;
		FindObjectOfType<Fading> ().BeginFade (-1f);
		player.rigi.isKinematic = false;
		// fadeTime is the value BeginFade(0.75f) returned. It is reused here to wait out the
		// fade-in before the HUD fades.
		yield return new WaitForSeconds (fadeTime);
		hM.HUDFade ();
	}

	void ResetPlayer (){
		player.transform.position = dS.currCheckpoint.transform.position;											//Posiciona al jugador y a la caja con snake en el checkpoint current
		player.snake.transform.position = dS.currCheckpoint.transform.position;
		player.snakeRope.transform.position = dS.currCheckpoint.transform.position;
		player.ChangeState (new ArmaAndSnake (player));		
		 if (FindObjectOfType<Parallaxing> () != null) {
			FindObjectOfType<Parallaxing> ().previousCamPos = cam.transform.position;
		}
		rH.RespawnObjects ();													//Los objetos respawneables vuelven a su posición original
	}

}
