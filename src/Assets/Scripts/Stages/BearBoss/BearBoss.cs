/*
 * Runs a boss as a per-frame state machine: Update picks the behaviour for the current state, then
 * moves toward target at speed and ticks the stun timer. The boss walks after the player and
 * swings when close. Touching a SpeedChanger trigger stuns it and then sends it charging at the
 * wall or the bush, depending on which side the player is on. Only a wall hit costs health, and
 * Difficulty retunes stun length and rock waves from the remaining hp, raising the cutscene event
 * at zero. Player death and respawn events reset the fight and return the boss to its start.
 */
using UnityEngine;
using System.Collections;

public class BearBoss : MonoBehaviour {

	[SerializeField]
	private States states;
	private	States nextState;
	[SerializeField]
	private GameObject player;
	[SerializeField]
	private GameObject wall;
	[SerializeField]
	private GameObject bush;
	[SerializeField]
	private AudioClip charge;
	[SerializeField]
	private AudioClip damage;
	[SerializeField]
	private AudioClip attack;
	private AudioSource aS;
	private OrientCharacter flip;
	private Animator animator;
	private long speed;
	private float timer;
	/// <summary>
	/// Seconds stunned after hitting the wall, before returning to MoveToAttack.
	/// </summary>
	private float hitStun = 1;
	/// <summary>
	/// Stun length after touching a SpeedChanger; Difficulty sets it from hp.
	/// </summary>
	private float chargeStun;
	private bool timeIsUp;
	private bool chargeToWall;
	private bool attacked;
	[SerializeField]
	private float distance;
	[SerializeField]
	private float distanceY;
	[SerializeField]
	private Vector3 target;
	private int hp;
	/// <summary>
	/// Number of DropRocks events, one second apart, started when the boss leaves a wall stun.
	/// </summary>
	private int rockWaves;
	private ScrollingCamera2D cam;
	private Vector3 origPos;
	// Use this for initialization
	void Start () {
		aS = GetComponent<AudioSource> ();
		origPos = transform.position;
		cam = Camera.main.GetComponent<ScrollingCamera2D>();
		chargeToWall = false;
		animator = GetComponent<Animator> ();
		flip = GetComponent<OrientCharacter> ();
		states = States.MoveToAttack;
		hp = 4;
		Difficulty ();
		attacked = false;
	}

	void OnEnable(){
		EventManager.StartListening ("playerDeath", Reset);
		EventManager.StartListening ("playerRespawn", StartMove);
	}

	void OnDisable(){
		EventManager.StopListening ("playerDeath", Reset);
		EventManager.StopListening ("playerRespawn", StartMove);
	}

	// Update is called once per frame
	private void Update () {
		distance = Vector3.Distance (transform.position, target);
		// Vertical gap to the player only; Move uses it to stop walking when the player is more
		// than 6 units above or below.
		distanceY = Vector3.Distance (transform.position, new Vector3 (transform.position.x, player.transform.position.y, transform.position.z));
		animator.SetFloat ("speed", speed);
		flip.FacingTarget = target;
		switch (states){
		case States.Idle:
			Wait ();
			break;
		case States.Charge:
			Charge ();
			break;
		case States.Stunned:
			Stunned ();
			break;
		case States.MoveToAttack:
			Move ();
			break;
		case States.Attacking:
			Attack ();
			break;
		}
		// Movement is applied once here, after the state method has set target and speed, so each
		// state only chooses where to go and how fast.
		transform.position = Vector3.MoveTowards (transform.position, target, speed*Time.deltaTime);
		// Ticks after movement; StartStun restarts the countdown and Stunned reads timeIsUp on
		// later frames.
		Timer ();
	}

	void Wait(){
		speed = 0;
		attacked = false;
		chargeToWall = false;
	}

	/// <summary>
	/// Handler for playerDeath: cancels rock waves and any pending attack, restores full health and
	/// tuning, and parks the boss in Idle until playerRespawn calls StartMove.
	/// </summary>
	void Reset(){
		StopAllCoroutines ();
		speed = 0;
		chargeToWall = false;
		hp = 4;
		Difficulty ();
		attacked = false;
		animator.SetBool ("stunned", false);
		states = States.Idle;
	}

	void StartMove(){
		transform.position = origPos;
		states = States.MoveToAttack;
	}

	void Move(){
		target = new Vector3 (player.transform.position.x, transform.position.y);
		distance = Vector3.Distance (transform.position, target);
		// Example: a player 7 units above freezes the boss; a player 3 units away and 2 above
		// starts an attack; otherwise the boss walks at 3.
		if (distanceY > 6) {
			speed = 0;
		} else if (distance < 4 && distanceY < 3) {
			states = States.Attacking;
			speed = 0;
		} else {
			speed = 3;
		}
	}

	void Stunned(){
		speed = 0;
		if (timeIsUp) {
			print (nextState);
			// After a SpeedChanger stun the boss charges toward the wall when the player's x is
			// larger than its own, and toward the bush otherwise; only the wall counts as a hit.
			if(nextState == States.Charge){
				states = nextState;
				aS.PlayOneShot (charge, .5f);
				animator.SetBool ("stunned", false);
				if (player.transform.position.x > transform.position.x) {
					target = new Vector3 (wall.transform.position.x , transform.position.y);
					chargeToWall = true;
				} else {
					target = new Vector3 (bush.transform.position.x , transform.position.y);
					chargeToWall = false;
				}
			} else if(nextState == States.MoveToAttack){
				// After a wall stun the rocks fall while the boss resumes walking; Difficulty has
				// already set rockWaves from the hp just lost.
				StartCoroutine (DropRocks (1));
				states = nextState;
			}
		}
	}

	void StartStun(float time, States state){
		timer = time;
		nextState = state;
		timeIsUp = false;
		states = States.Stunned;
	}

	void Charge(){
		// Runs on every charging frame, so any rock waves still dropping or any attack waiting out
		// its delay are cut off.
		StopAllCoroutines ();
		speed = 10;
		// distance was measured at the start of this frame toward the charge target set in
		// Stunned.
		if (distance < 1) {
			if(chargeToWall){
				aS.PlayOneShot (damage, .5f);
				animator.SetTrigger ("hitWall");
				cam.StartShake (.4f, .1f);
				hp--;
				print (hp);
				// StartStun must come before Difficulty: at hp 0, Difficulty then overrides the
				// Stunned state with Idle and raises the cutscene event.
				StartStun (hitStun, States.MoveToAttack);
				Difficulty ();
			}else{
				states = States.MoveToAttack;
			}
		}
	}

	void Attack(){
		// The coroutine sets attacked before its first yield, so only one swing starts per attack.
		if (!attacked) {
			StartCoroutine (Attack (1));
		}
	}

	IEnumerator DropRocks (float wait){
		for (int i = 0; i < rockWaves; i++) {
			EventManager.TriggerEvent ("DropRocks");
			yield return new WaitForSeconds (wait);
		}
	}

	IEnumerator Attack(float wait){
		attacked = true;
		animator.SetTrigger ("attack");
		speed = 0;
		// The boss holds still for wait seconds while the attack animation plays, then resumes
		// walking.
		yield return new WaitForSeconds (wait);
		attacked = false;
		states = States.MoveToAttack;
	}

	void OnTriggerEnter2D(Collider2D col){
		if (col.gameObject.tag == "SpeedChanger") {
			aS.PlayOneShot (damage, .5f);
			// When this stun ends, Stunned launches the charge.
			StartStun (chargeStun, States.Charge);
			animator.SetBool ("stunned", true);
		}
	}
	void Timer(){
		if (!timeIsUp) {
			// Example: a 1 second stun at 60 frames per second expires after roughly 61 ticks,
			// once timer drops below zero.
			timer -= Time.deltaTime;
			if (timer < 0) {
				timeIsUp = true;
			}
		}
	}

	/// <summary>
	/// Example: after the first wall hit hp is 3, so the next stun lasts a random 4 to 5 seconds
	/// and two rock waves fall; lower hp gives shorter stuns and more waves.
	/// </summary>
	void Difficulty(){
		switch (hp) {
		case 4:
			chargeStun = 5;
			rockWaves = 1;
			break;
		case 3:
			chargeStun = Random.Range (4f, 5f);
			rockWaves = 2;
			break;
		case 2:
			chargeStun = Random.Range (3f, 4f);
			rockWaves = 3;
			break;
		case 1:
			chargeStun = Random.Range (2f, 3f);
			rockWaves = 4;
			break;
		case 0:
			states = States.Idle;
			speed = 0;
			EventManager.TriggerEvent ("cutscene");
			animator.SetBool ("stunned", true);
			break;
		}
	}

	void AttackSound(){
		aS.PlayOneShot (attack);
	}

	private enum States
	{
		Idle,
		Charge,
		Stunned,
		MoveToAttack,
		Attacking
	}

}
