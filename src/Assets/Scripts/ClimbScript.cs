/*
 * Lets the player climb a vine while overlapping it. Start picks solo mode once, when a
 * "SoloArmadillo" object exists, and caches the matching player component. OnTriggerStay2D then
 * sets the climbable flag and points the player at this object, but only while the player is in
 * the Armadillo state, or Walking in solo mode. OnTriggerExit2D clears both under the same state
 * condition, so leaving in another state keeps them as they are.
 */
using UnityEngine;

public class ClimbScript : MonoBehaviour {

	public Transform[] points = new Transform[2];
	public GameObject collided;
	public float move;
	public bool climbing;
	public GameObject arma;
	public PlayerC player;
	[SerializeField]
		bool solo;
	SoloArmadillo soloArma;
	// Use this for initialization
	void Start () {
	solo = (GameObject.FindGameObjectWithTag("SoloArmadillo") != null) ? true : false;
	if(!solo){
		arma = GameObject.FindGameObjectWithTag("Armadillo");
		player = arma.GetComponent<PlayerC>();
	} 
	else{
		arma = GameObject.FindGameObjectWithTag("SoloArmadillo");
		soloArma = arma.GetComponent<SoloArmadillo>();
	}	
	}//start

	void OnTriggerStay2D(Collider2D col) {
		if(col.gameObject == arma){
			if(!solo){
			if(player.currentState is Armadillo){
			
				player.climbable = true;
				player.climbObject = this.gameObject;
				
			}
			} else {
				if(soloArma.state == States.Walking){
					soloArma.vine = this.gameObject;
					soloArma.climbable = true;
				}
				
			}
		}//if Col == arma
	}//OnTrigger



void OnTriggerExit2D (Collider2D col) {
		if(col.gameObject == arma){
			if(!solo){
					if(player.currentState is Armadillo){
						player.climbObject = null;
						player.climbable = false;
						
					}
			} else {
					if(soloArma.state == States.Walking){
						soloArma.vine = null;
						soloArma.climbable = false;
					}
				}
		}//if Col == arma
} //OnTriggerExit
}//Class Climb
