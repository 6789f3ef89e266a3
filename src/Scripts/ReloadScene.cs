using UnityEngine;

public class ReloadScene : MonoBehaviour {

	DeathScript ds;
	DeathScriptSolo dSS;
	[SerializeField] private int deathIndex;			//Variable para el tipo de Hit


	/// <summary>
	/// deathIndex from the inspector is passed unchanged to Death. See DeathScript.Death for its
	/// values.
	/// </summary>
	void OnTriggerEnter2D(Collider2D collider){
		if (collider.tag == "Armadillo") {				//Si es el Armadillo
			ds = collider.GetComponent<DeathScript> ();
			ds.Death (deathIndex);
			

		} else if (collider.tag == "Rock") {			//Si es una roca
			// Rocks are destroyed, while enemies and neutral objects are only deactivated so they
			// can be reactivated later.
			Destroy (collider.gameObject);
		} else if (collider.tag == "Enemy" || collider.tag == "Neutral") { //Destory en otra cosa
			collider.gameObject.SetActive (false);
		} 

		// This is a separate if, so it runs regardless of the branch taken above.
		if (collider.tag == "SoloArmadillo" || collider.tag == "SoloSnake") {				//Si es el Armadillo
			dSS = collider.GetComponent<DeathScriptSolo> ();
			dSS.Death (deathIndex);

		} 
			
	}
}
