/*
 * Runs a mole enemy as a three-state machine driven from Update. It alternates between Hiding and
 * Appear every setTimer seconds and fires the "Fade" trigger at each switch. It moves to Attack
 * when the "Armadillo"-tagged object stays inside its trigger while it is visible. In Attack it
 * sets the "Slap" trigger every frame until the public Attack method runs, which launches the
 * player away from the mole if still in range, plays a hit or miss clip and returns to Hiding.
 */
using UnityEngine;

public class AppearingMoleScript : MonoBehaviour {

	float tmp;
	enum States {Hiding, Appear, Attack}
	States state;
	float timer;
	[SerializeField]
		float setTimer = 4f;
	Animator animator;
	 bool facingRight;
	[SerializeField]
		 float force = 20;
	[SerializeField]
	Vector2 forceVector = new Vector2(1f, 1f);
	bool onArea;
	GameObject player;
	AudioSource aS;
	[SerializeField]
		AudioClip hit;
		[SerializeField]
	AudioClip miss;

	// Use this for initialization
	void Start () {
		aS = GetComponent<AudioSource>();
		onArea = false;
		animator = GetComponent<Animator>();
		state = States.Hiding;
		player = GameObject.FindGameObjectWithTag("Armadillo");
	}
	
	// Update is called once per frame
	void Update () {
		OrientCharacter();
		switch (state){
			case States.Hiding:
				Hiding();
				break;
			case States.Appear:
				Appear();
				break;
			case States.Attack:
				Slap();
				break;
		} 
	}

	void Hiding(){
		timer += Time.deltaTime;
		if(timer > setTimer){
			animator.SetTrigger("Fade");
			state = States.Appear;
			timer = 0;
		}
	}

	void Appear(){
		timer += Time.deltaTime;

		if(timer > setTimer){
			animator.SetTrigger("Fade");
			state = States.Hiding;
			timer = 0;
		}

	}

	void Slap(){
		animator.SetTrigger("Slap");

	}
	public void Attack(){
		// Only the sign of forceVector.x is chosen here, pointing away from the mole: with
		// forceVector (1, 1) and the player to the left it becomes (-1, 1), and force 20 gives an
		// impulse of (-20, 20).
		tmp =Mathf.Abs(forceVector.x);
		if(player.transform.position.x > transform.position.x){
		    forceVector = new Vector2(tmp, forceVector.y);
	
		} else {
			forceVector = new Vector2(-tmp, forceVector.y);
		}
		if(onArea){
			aS.PlayOneShot(hit);
			player.transform.position = new Vector3(player.transform.position.x, player.transform.position.y + 0.5f, player.transform.position.z);
			player.GetComponent<PlayerC>().grounded = false;
			player.GetComponent<Rigidbody2D>().isKinematic = true;
			player.GetComponent<Rigidbody2D>().isKinematic = false;
			player.GetComponent<PlayerC>().bounced = true;
			player.GetComponent<Rigidbody2D>().AddForce(forceVector*force, ForceMode2D.Impulse);
			
		} else {
			aS.PlayOneShot(miss);
		}
		timer = 0;
		state = States.Hiding;
	}
	void OnTriggerStay2D(Collider2D col){
		if(col.gameObject.tag == "Armadillo" && state == States.Appear){
			onArea = true;
			player = col.gameObject;
			state =States.Attack;
		}
	}
	/// <summary>
	/// Clearing onArea makes a later Attack call play the miss clip instead of launching the
	/// player.
	/// </summary>
	void OnTriggerExit2D(Collider2D col){
		if(col.gameObject.tag == "Armadillo"){

			onArea = false;

		}
	}

	 void OrientCharacter() {
         if((transform.position.x > player.transform.position.x && facingRight) || transform.position.x < player.transform.position.x && !facingRight) {
            facingRight = !facingRight;
            transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
        }
    }
}
