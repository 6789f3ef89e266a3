using UnityEngine;

public class RespawnHandler : MonoBehaviour { 

 	public RespawnScript[] respawnables;				//Array para todos los objetos a Respawnear

	void Start () { 
		// Gathered once at Start. FindObjectsOfType skips inactive objects, so those are left out
		// until ResetRespawnArray runs.
		respawnables = FindObjectsOfType(typeof(RespawnScript)) as RespawnScript[];  //Se le asignan los objetos de la escena que tienen RespawnScript

		GetRespawnPoints ();											//Recoge los objetos de la escena y guarda los valores iniciales de la escena en estos
	} 


	public void ResetRespawnArray (){
		// This only nulls the old array's entries before the new array replaces it.
		System.Array.Clear (respawnables, 0, respawnables.Length);
		respawnables = FindObjectsOfType(typeof(RespawnScript)) as RespawnScript[]; 
	}

	public void GetRespawnPoints () {						//"Actualiza" los valores de inicio cuando el jugador pasa por un checkpoint
		foreach (RespawnScript o in respawnables) {
			// Inactive objects keep their previous snapshot. One disabled since the last
			// checkpoint keeps active true and is turned back on at respawn.
			if (o.gameObject.activeInHierarchy) {
				o.CheckStatus ();
				o.pos = o.transform.position;
				if (o.gameObject.activeInHierarchy) {
					o.active = true;
				} else {
					o.active = false;
				}
			}
		}
	}

	public void RespawnObjects () {							//Cuando muere el jugador resetea la posición y la rotación			

		foreach (RespawnScript o in respawnables) {
			if (o.active) {									//Respawnea la posición y elimina los efectos físicos como la velocidad o en algún caso lo pone en Kinematic
				o.gameObject.SetActive (true);				//Reactiva los objetos que había desactivado el jugador
				o.transform.position = o.pos; 
				o.transform.localEulerAngles = o.rotation;
				// Only ever sets kinematic true, never back to false.
				if (o.kinematic) {
					o.GetComponent<Rigidbody2D> ().isKinematic = true;
				}
			}
		}
	} 
}
