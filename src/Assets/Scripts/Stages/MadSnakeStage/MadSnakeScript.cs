/*
 * Controls a snake that hunts the armadillo through a sequence of stage sections. Stage events set
 * progression and teleport the snake to that section's position, while hiding, danger and safe
 * events change what it can see and whether it is chasing. Each frame, Update measures the
 * horizontal gap to the armadillo and runs the section's behaviour. Most sections use a
 * speed-scaled horizontal chase; the two tunnel sections run along a line toward an underground
 * point. On playerRespawn, ResetSnake restores the chase or tunnel state that fits the current
 * section.
 */
using UnityEngine;

public class MadSnakeScript : MonoBehaviour {
	[SerializeField]
	private StageState progression;
	[SerializeField]
	private SnakeStates state;
	[SerializeField]
	private GameObject armadillo;
	private Vector3 armaPos;
	private Vector3 target;
	[SerializeField]
	private Transform[] undergroundPoints;
	[SerializeField]
	private Transform skullsSpawn;
	[SerializeField]
	private Transform spiderwebSpawn;
	[SerializeField]
	private Transform endingSpawn;
	private float maxPatrol;
	private float minPatrol;
	private bool rightPatrol;
	private Animator animator;
	private AudioSource aS;
	[SerializeField]
	private AudioClip soundAttack;
	[SerializeField]
	private AudioClip soundSeen;
	[SerializeField]
	private AudioClip soundLost;
	[SerializeField]
	private float speed;
	[SerializeField]
	private float patrolSpeed;
	[SerializeField]
	private float chaseSpeed;
	/// <summary>
	/// Respawn positions indexed in StageState order. Entries 0 to 2 are overwritten by repeated
	/// section events, 3 to 5 stay at their spawn points, and entry 0 holds no recorded spot until
	/// a start event stores one.
	/// </summary>
	Vector3[] positions = new Vector3[6];
	public float distance;
	[SerializeField]
	private bool canSee;
	private OrientCharacter flip;
	// Use this for initialization
	void Start () {
		progression = StageState.Start;
		flip = GetComponent<OrientCharacter>();
		flip.Facing = -1;
		animator = GetComponent<Animator> ();
		aS = GetComponent<AudioSource> ();
		ResetSnake ();
		// Both tunnel sections begin at the first underground point until their own events record
		// a position.
		positions [1] = positions [2] = undergroundPoints [0].position;
		positions [3] = skullsSpawn.position;
		positions [4] = spiderwebSpawn.position;
		positions [5] = endingSpawn.position;
	}

	void OnEnable(){
		EventManager.StartListening ("enterHide",EnterHiding);
		EventManager.StartListening ("leaveHide",LeaveHiding);
		EventManager.StartListening ("safe", StopChasing);
		EventManager.StartListening ("danger", Danger);
		EventManager.StartListening ("playerRespawn", ResetSnake);
		EventManager.StartListening ("start", StartState);
		EventManager.StartListening ("underground", UndergroundState);
		EventManager.StartListening ("backToSurface", BackToSurfaceState);
		EventManager.StartListening ("skulls", SkullsState);
		EventManager.StartListening ("spiderWeb", SpiderWebState);
		EventManager.StartListening ("end", EndState);
	}

	void OnDisable(){
		EventManager.StopListening ("enterHide",EnterHiding);
		EventManager.StopListening ("leaveHide",LeaveHiding);
		EventManager.StopListening ("safe", StopChasing);
		EventManager.StopListening ("danger", Danger);
		EventManager.StopListening ("playerRespawn", ResetSnake);
		EventManager.StopListening ("start", StartState);
		EventManager.StopListening ("underground", UndergroundState);
		EventManager.StopListening ("backToSurface", BackToSurfaceState);
		EventManager.StopListening ("skulls", SkullsState);
		EventManager.StopListening ("spiderWeb", SpiderWebState);
		EventManager.StopListening ("end", EndState);
	}

	void EnterHiding(){
		canSee = false;
		armaPos = armadillo.transform.position;
		// Example: an armadillo hiding at x 100 makes the snake patrol between x 70 and 130.
		maxPatrol = armaPos.x + 30;
		minPatrol = armaPos.x - 30;
	}

	void LeaveHiding(){
		canSee = true;
		if(state != SnakeStates.Chasing){
			PlaySound (soundSeen, .8f);
		}
	}

	void StopChasing(){
		if(state == SnakeStates.Chasing){
			PlaySound (soundLost, .8f);
		}
		state = SnakeStates.Idle;
	}

	void ResetSnake(){
		print ("Reset");
		// In the chase sections the snake resumes chasing. Skulls then sends it back to the
		// BackToSurface section, and Spiderweb or End stop it at once, which plays the lost sound
		// because state was just set to Chasing.
		if (progression == StageState.Start || progression == StageState.Skulls || progression == StageState.Spiderweb || progression == StageState.End) {
			animator.SetBool ("Idle", false);
			canSee = true;
			state = SnakeStates.Chasing;
			distance = 10;
			if (progression == StageState.Skulls) {
				BackToSurfaceState ();
			} else if (progression == StageState.Spiderweb || progression == StageState.End) {
				StopChasing ();
			}
		} else if (progression == StageState.GoUnderground) {
			animator.SetBool ("Idle", false);
			state = SnakeStates.Looking;
		}
	}

	void Danger(){
		animator.SetBool ("Idle", false);
		if (state != SnakeStates.Chasing) {
			PlaySound (soundSeen, .8f);
		}
		canSee = true;
		state = SnakeStates.Chasing;
		distance = 10;
	}

	void StartState(){
		// A start event raised while already in Start records the current position; raised from
		// another section, it moves the snake back to the last recorded one.
		if (progression == StageState.Start) {
			positions [0] = transform.position;
		}
		progression = StageState.Start;
		transform.position = positions [0];
	}

	void UndergroundState(){
		// Same recording rule as StartState, for the first tunnel section; entering it always
		// starts in Looking.
		if (progression == StageState.GoUnderground) {
			positions [1] = transform.position;
		}
		progression = StageState.GoUnderground;
		state = SnakeStates.Looking;
		transform.position = positions [1];
	}

	void BackToSurfaceState(){
		if (progression == StageState.BackToSurface) {
			positions [2] = transform.position;
		}
		progression = StageState.BackToSurface;
		transform.position = positions [2];
	}

	void SkullsState(){
		state = SnakeStates.Idle;
		progression = StageState.Skulls;
		animator.SetBool ("Idle", false);
		transform.position = positions [3];
	}

	void SpiderWebState(){
		progression = StageState.Spiderweb;
		animator.SetBool ("Idle", false);
		transform.position = positions [4];
	}

	void EndState(){
		progression = StageState.End;
		animator.SetBool ("Idle", false);
		transform.position = positions [5];
	}

	// Update is called once per frame
	void Update () {
		// Horizontal gap only; Chase uses it for speed and for its losing and attack checks.
		distance = Mathf.Abs (transform.position.x - armadillo.transform.position.x);
		switch (progression) {
		case StageState.Start:
			Starting ();
			break;
		case StageState.GoUnderground:
			Underground ();
			break;
		case StageState.BackToSurface:
			BackToSurface ();
			break;
		case StageState.Skulls:
			Skulls ();
			break;
		case StageState.Spiderweb:
			SpiderWeb ();
			break;
		case StageState.End:
			Ending ();
			break;
		}

	}
	/// <summary>
	/// Called on each frame a tunnel behaviour is in Attack, and it ends that state in the same
	/// frame by setting Idle.
	/// </summary>
	public void AttackArmadillo(){
		armadillo.GetComponent<Rigidbody2D> ().isKinematic = true;
		armadillo.GetComponent<DeathScriptSolo> ().Death (1);
		state = SnakeStates.Idle;
	}

	void Starting(){
		Chase ();
	}

	void PatrolBushes(){
		// rightPatrol false means heading for maxPatrol; each end flips direction within 1 unit of
		// it, so the snake paces the 60-unit span while the armadillo hides.
		if (!rightPatrol) {
			target = new Vector3 (maxPatrol, transform.position.y, transform.position.z);
			flip.FacingTarget = target;
			transform.position = Vector3.MoveTowards (transform.position, target, patrolSpeed * Time.deltaTime);
			if (transform.position.x >= maxPatrol - 1) {
				rightPatrol = true;
			}
		} else if (rightPatrol) {
			target = new Vector3 (minPatrol, transform.position.y, transform.position.z);
			flip.FacingTarget = target;
			transform.position = Vector3.MoveTowards (transform.position, target, patrolSpeed * Time.deltaTime);
			if (transform.position.x <= minPatrol + 1) {
				rightPatrol = false;
			}
		}
	}

	void Underground(){
		float distToArma = Vector3.Distance (transform.position, armadillo.transform.position);
		// Target keeps the snake's own height and depth, so it only slides horizontally toward the
		// second underground point.
		target = new Vector3 (undergroundPoints[1].position.x, transform.position.y, transform.position.z);
		flip.FacingTarget = target;
		// Looking waits until the armadillo is within 30 units in full distance, not just
		// horizontally.
		if (distToArma < 30 && state == SnakeStates.Looking) {
			state = SnakeStates.Chasing;
		}
		if (state == SnakeStates.Chasing) {
			animator.SetBool ("Idle", false);
			transform.position = Vector3.MoveTowards (transform.position, target, patrolSpeed * Time.deltaTime);
			if (distToArma < 6) {
				animator.SetTrigger ("Attack");
				state = SnakeStates.Attack;
			}
			// MoveTowards lands exactly on the target, so the exact comparison ends the run at the
			// point.
			if (transform.position.x == target.x) {
				state = SnakeStates.Idle;
			}
		}
		// Example: an armadillo 5 units away while chasing sets Attack; this call kills it and
		// sets Idle, and the Idle animation starts in the same frame.
		if (state == SnakeStates.Attack) {
			AttackArmadillo ();
		}
		if (state == SnakeStates.Idle) {
			animator.SetBool ("Idle", true);
		}
	}

	void BackToSurface(){
		float distToArma = Vector3.Distance (transform.position, armadillo.transform.position);
		// Same flow as Underground, aimed at the third underground point.
		target = new Vector3 (undergroundPoints[2].position.x, transform.position.y, transform.position.z);
		flip.FacingTarget = target;
		if (distToArma < 30 && state == SnakeStates.Looking) {
			state = SnakeStates.Chasing;
		}
		if (state == SnakeStates.Chasing) {
			animator.SetBool ("Idle", false);
			transform.position = Vector3.MoveTowards (transform.position, target, patrolSpeed * Time.deltaTime);
			if (distToArma < 6) {
				animator.SetTrigger ("Attack");
				state = SnakeStates.Attack;
			}
			if (transform.position.x == target.x) {
				state = SnakeStates.Idle;
			}
		}
		if (state == SnakeStates.Attack) {
			AttackArmadillo ();
		}
		if (state == SnakeStates.Idle) {
			animator.SetBool ("Idle", true);
		}
	}

	void Skulls(){
		Chase ();
	}

	void SpiderWeb(){
		Chase ();

	}

	void Ending(){
		Chase ();
	}
	void Chase(){
		// With the armadillo hidden, this turns the chase into a bush patrol. While it is visible,
		// the branch below restores Chasing in the same frame and attacks when the gap is under 5.
		if (state == SnakeStates.Chasing && distance < 2) {
			state = SnakeStates.Looking;
			PlaySound (soundLost, .8f);
		}
		if (!canSee && state == SnakeStates.Looking) {
			PatrolBushes ();
		} else if (state != SnakeStates.Attack && state != SnakeStates.Idle) {
			// Example with speed 10: a gap of 10 gives 10 × (1 + 10/35) ≈ 12.9. A gap of 30 gives
			// 22, but never less than the previous chaseSpeed, so beyond 15 units the snake does
			// not slow down as it closes in.
			if (distance < 15) {
				chaseSpeed = speed * (1 + distance / 35);
			} else {
				float previousSpeed;
				previousSpeed = chaseSpeed;
				chaseSpeed = speed * (1 + distance / 25);
				chaseSpeed = System.Math.Max (chaseSpeed, previousSpeed);
			}
			state = SnakeStates.Chasing;
			target = new Vector3 (armadillo.transform.position.x, transform.position.y, transform.position.z);

			flip.FacingTarget = target;
			transform.position = Vector3.MoveTowards (transform.position, target, chaseSpeed * Time.deltaTime);
			// The armadillo is pinned 5 units ahead in the facing direction and 3.25 below the
			// snake, with physics off. Chase does not kill it itself, and Attack keeps later Chase
			// calls out of this branch.
			if (state == SnakeStates.Chasing && distance < 5 && canSee) {
				state = SnakeStates.Attack;
				animator.SetTrigger ("Attack");
				armadillo.GetComponent<Rigidbody2D> ().isKinematic = true;
				armadillo.transform.position = new Vector3 (transform.position.x+5*flip.Facing, transform.position.y -3.25f, transform.position.z);
				PlaySound (soundAttack, Random.Range (.7f, .9f));
			}
		}
		// Idle also clears canSee; Danger or ResetSnake restore both before the chase resumes.
		if (state == SnakeStates.Idle) {
			animator.SetBool ("Idle", true);
			canSee = false;
		}
	}

	void PlaySound(AudioClip clip, float pitch){
		// The pitch is set on the shared source, so it also applies to later one-shots until it is
		// changed.
		aS.pitch = pitch;
		aS.PlayOneShot (clip);
	}
	void RandomSounds(){
		// The integer overload returns 1 to 9, so random < 3 gives a 2 in 9 chance, and only when
		// nothing is playing.
		float random = Random.Range (1, 10);
		if (random < 3 && !aS.isPlaying) {
			aS.pitch = Random.Range (.7f, 1f);
			aS.PlayOneShot (soundLost, .1f);
		}
	}
	public enum SnakeStates{
		Chasing,
		Looking,
		Idle,
		Attack
	}
	enum StageState{
		Start,
		GoUnderground,
		BackToSurface,
		Skulls,
		Spiderweb,
		End
	}
}
