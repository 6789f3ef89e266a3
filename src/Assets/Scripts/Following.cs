/*
 * Drives the trailing companion's animator from the player it follows. Awake finds the object
 * tagged "Armadillo" and its PlayerC, and each frame Update measures the distance to it and passes
 * that, plus a launcher flag taken from the player's current state, to the animator. When canDie
 * is set, touching an "Enemy" trigger raises the "snake_death" event.
 */
using UnityEngine;

public class Following : MonoBehaviour {

	[HideInInspector] public Animator animator;

	public bool facingRight;
	public float distance;
	public GameObject followTarget;
	public PlayerC player;
	[SerializeField] private bool canDie;
	private float minDistance;


	void Awake () {
		minDistance = 1f;
		followTarget = GameObject.FindGameObjectWithTag ("Armadillo");
		player = followTarget.GetComponent<PlayerC> ();
		animator = GetComponent<Animator> ();
		// This switches off collisions between layers 11 and 15 for the whole physics world, not
		// only for this object.
		if (!canDie) {
			Physics2D.IgnoreLayerCollision (11, 15);
		}
	}

	void Update () {
		distance = Vector3.Distance (followTarget.transform.position, transform.position);
		UpdateAnimator();
	}

	void UpdateAnimator (){

		// Distances within minDistance (1 unit) are sent as zero, so 0.8 reads as standing still.
		// The distance is also zero while the player is in ArmadilloLauncher.
		if (distance > minDistance && !(player.currentState is ArmadilloLauncher)) {
			animator.SetFloat ("distance", distance);
		} else {
			animator.SetFloat ("distance", 0f);
		}
		if (player.currentState is ArmadilloLauncher || player.currentState is Armadillo || player.currentState is ArmadilloBall || player.currentState is ArmadilloSoloClimb) {
			animator.SetBool ("launcher", true);
		}else  {
			animator.SetBool ("launcher", false);
		}
	}

	void OnTriggerEnter2D (Collider2D col) {

		if ((col.gameObject.tag == "Enemy" && canDie)) {
			print ("oioioii");
			EventManager.TriggerEvent ("snake_death");

		}
	}

	public void SetSnakeInactive () {
		gameObject.SetActive (false);
	}
}
