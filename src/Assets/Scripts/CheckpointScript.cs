/*
 * Marks a checkpoint as passed the first time an object tagged "Armadillo", "SoloArmadillo" or
 * "SoloSnake" enters it. It plays the "passed" animation when a controller is assigned, along with
 * its sound and any particles, stores its collider as currCheckpoint on the player's death script
 * and has RespawnHandler rebuild its respawn points.
 */
using UnityEngine;

public class CheckpointScript : MonoBehaviour {

	public bool passed;
	GameObject player;
	DeathScript ds;
	DeathScriptSolo dSS;

	Collider2D cPCollider;
	RespawnHandler rH;
	Animator animator;
	public AudioSource aS;

	[SerializeField]
		ParticleSystem particle;



	void Awake () {
		rH = FindObjectOfType<RespawnHandler>();
		cPCollider=GetComponent<Collider2D>();
		animator = GetComponent<Animator>();
		aS = GetComponent<AudioSource>();
		
	}
	
	void Start () {
		passed = false;
	}

	void Activate(){
		if(animator.runtimeAnimatorController){
			animator.SetTrigger("passed");
		}
		passed = true;
			aS.Play();
		if(particle != null){
			particle.Play();
		}
	}
	
	void OnTriggerEnter2D(Collider2D col){
		// Once passed is set, every later entry is ignored, so each checkpoint activates once per
		// scene load.
		if(!passed){
		if(col.gameObject.tag == "Armadillo"){
			Activate();
			player = GameObject.FindGameObjectWithTag("Armadillo");
			ds = player.GetComponent<DeathScript>();
			ds.currCheckpoint = cPCollider;
			rH.ResetRespawnArray();
			rH.GetRespawnPoints();
			
		}
		if(col.gameObject.tag == "SoloArmadillo"){
			Activate();
			player = GameObject.FindGameObjectWithTag("SoloArmadillo");
			dSS = player.GetComponent<DeathScriptSolo>();
			dSS.currCheckpoint = cPCollider;
			rH.ResetRespawnArray();
			rH.GetRespawnPoints();
			
		}
		if(col.gameObject.tag == "SoloSnake"){
			Activate();
			player = GameObject.FindGameObjectWithTag("SoloSnake");
			dSS = player.GetComponent<DeathScriptSolo>();
			dSS.currCheckpoint = cPCollider;
			rH.ResetRespawnArray();
			rH.GetRespawnPoints();
			
		}
		}
	}//Trigger Enter

	
}
