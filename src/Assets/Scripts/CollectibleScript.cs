using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI; 


/// <summary>
/// Collectible picked up by a player character. Its value is added to GameManager, and the object
/// hides, plays its sound and then deactivates itself.
/// </summary>
public class CollectibleScript : MonoBehaviour {

	AudioSource aS;
	HudManager hM;
	TimerScore tS;
	ParticleSystem p;
	public int value;
	

	void Start () {
		aS = GetComponent<AudioSource>();
		hM = FindObjectOfType<HudManager> ();
		tS = FindObjectOfType<TimerScore> ();
		p = GetComponentInChildren<ParticleSystem> ();
	}
	
	void OnTriggerEnter2D (Collider2D col) {

		if (col.gameObject.tag == "Armadillo" || col.gameObject.tag == "SnakeRope" || col.gameObject.tag == "SoloSnake" || col.gameObject.tag == "SoloArmadillo") {
			GetCollected ();
		}
	}

	//Recolección de los objetos
	//Se suma el valor que da al objeto a la cantidad de collectibles de GameManager
	//Se activa Hud y playSound
	public void GetCollected (){
		
		// Collider and sprite are hidden instead of deactivating the object, so the PlaySound
		// coroutine can still run on this component.
		GetComponent<Collider2D> ().enabled = false;
		GetComponent<SpriteRenderer> ().enabled = false;
			
		GameManager.instance.collectibles += value;
		StartCoroutine (PlaySound ());
		hM.HUDFade ();
		tS.amount++;
	}

	//El objeto no se desactiva, desaparece en la escena
	//Detiene las particulas
	//Reproduce sonido
	//Espera
	//El objeto vuelve a activarse y se desactiva.
	IEnumerator PlaySound (){
		p.Stop ();
		aS.Play();
		// Waits one particle lifetime so particles already emitted can finish before the object is
		// restored.
		yield return new WaitForSeconds(p.startLifetime);
		// Collider, sprite and particles are switched back on before deactivating, so a later
		// SetActive(true) shows a complete collectible.
		GetComponent<Collider2D> ().enabled = true;
		GetComponent<SpriteRenderer> ().enabled = true;
		p.Play ();
		gameObject.SetActive (false);
		yield return null;
	}

}
