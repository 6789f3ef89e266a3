/*
 * Runs a 2D player character with four movement modes. Update reads input, runs the jump grace
 * timer and the animator, changes the mode, probes for ground, swaps the friction material and
 * picks a drag pair. FixedUpdate applies that drag and then the mode's movement. The two passes
 * share state, grounded, move and rigidX, and GameManager.instance.magnitude carries the rolling
 * speed from FixedUpdate to the jump strength chosen in the next Update.
 */
using UnityEngine;

/// <summary>
/// While the mode is Shooting, FixedUpdate skips Movement and freezes rigidX.
/// </summary>
public enum States{
	Walking,
	Curled,
	Shooting,
	Climb
}
public class SoloArmadillo : MonoBehaviour {
	public States state;
	private Collider2D playerCollider;
	public Collider2D currCheckpoint;
	private Animator animator;
	private Rigidbody2D rigi;
	/// <summary>
	/// Per-axis velocity multipliers that FixedUpdate applies on every physics step; Update picks
	/// them by mode.
	/// </summary>
	private Vector2 drag;
	private Transform groundCheck;
	public LayerMask whatIsGround;
	public LayerMask whatIsSlippery;
	public float move = 0f;
	private float movementSpeed;
	private float moveThreshold = 0.1f;
	/// <summary>
	/// Walking ramp from -1 to 1. Full input adds 1/15 per physics step, so it takes 15 steps to
	/// reach 1, or 10 units/s.
	/// </summary>
	private float buildingMovement = 0f;
	/// <summary>
	/// Horizontal velocity recorded after Movement. It limits uncurling, steers facing while curled
	/// and drives the animator's velocity.
	/// </summary>
	public float rigidX;
	private float animatorSpeed;
	private bool facingRight;
	public bool grounded;
	public bool scared;
	public bool slippery;
	public DeathScriptSolo death;
	private float verticalMove;
	//LADDER DEK ONDER
	
	public float jumpTreshold;
	public bool climbable;
	public float airControlForce = 8f;

	/// <summary>
	/// ClimbScript host. EnterClimbing and Climbing read its points[0] (start) and points[1] (end),
	/// so it must be set while climbable is true.
	/// </summary>
	public GameObject vine;

	public float jumpForce = 15f;
	private float climbSpeed = 10f;
	
	public PhysicsMaterial2D maxFrictionMaterial;
	public PhysicsMaterial2D zeroFrictionMaterial;
	private AudioSource aS;
	[SerializeField] private AudioClip jump;

	#region SUPER NICE UNITY FUNCTIONS AAAAAAAAAAAAAAAAA
	private void Awake() {
		aS = GetComponent<AudioSource>();
		death = GetComponent<DeathScriptSolo>();
		playerCollider = GetComponent<Collider2D>();
		rigi = GetComponent<Rigidbody2D>();
	}
	void Start () {
		movementSpeed = 10;
		facingRight = true;
		// The first child must carry a Collider2D, because its bounds form the ground probe.
		groundCheck = transform.GetChild(0);
		animator = GetComponent<Animator>();
		animator.SetBool("scared", scared);
		drag = new Vector2(.9f, .995f);
	}

	// Update is called once per frame
	void Update () {
		// Published before the pause check, so GameManager sees grounded even while paused.
		GameManager.instance.grounded = grounded;
		if (!GameManager.instance.paused) {
			//Check jump-treshold
			if (!grounded && !slippery) {
				jumpTreshold -= Time.deltaTime;
				transform.eulerAngles = new Vector3 (0, 0, 0);
			} else if (grounded) {
				jumpTreshold = 0.075f;
			} else if (slippery) {
				jumpTreshold = 0;
			}

			//Updates animator variables
			UpdateAnimator();

			if (!death.dying) {
				//Move.
				move = Input.GetAxisRaw("Horizontal");
				if (climbable) {
					verticalMove = Input.GetAxis("Vertical");
				}
				
				OrientCharacter();

				ChangeState();
			} else {
				move = 0;
			}

			SetGroundedState();
			SetFriction();

			// Zero hp drops out of a climb and makes the body dynamic again before the drag is
			// picked below.
			if (death.hp <= 0) {
				ExitClimbing();
				state = States.Walking;
			}

			// Walking and climbing damp horizontal speed by 0.88 per step, so 10 becomes 8.8.
			// Curled and shooting keep 1, so rolling is not slowed horizontally.
			if (state == States.Climb || state == States.Walking) {
				drag = new Vector2(.88f, .992f);
			} else {
				drag = new Vector2(1, .999f);
			}
		}
	}

	void FixedUpdate () {
		// Drag comes first. Grounded walking with input then overwrites x directly, so the drag
		// mainly shapes idle, airborne and rolling motion.
		rigi.velocity = new Vector2 (rigi.velocity.x * drag.x, rigi.velocity.y * drag.y);
		if (state != States.Shooting && !death.dying) {
			Movement();
			
			rigidX = rigi.velocity.x;
		}
	}
	#endregion

	#region PLAYER FUNCTIONS
	//Handles movement of player
	void Movement () {
		if (!death.dying) {
			//Ongeboldde beweging
			if (state == States.Walking && grounded) {
				if (move != 0) {
					// Reversing direction restarts the ramp from zero instead of winding back
					// through it.
					if (move < 0 && buildingMovement > 0
						|| move > 0 && buildingMovement < 0) {
						buildingMovement = 0;
					}	

					buildingMovement += (move / 15);
					buildingMovement = Mathf.Clamp (buildingMovement, -1, 1);
					rigi.velocity = new Vector2(buildingMovement * movementSpeed, rigi.velocity.y);
				} else {
					buildingMovement = 0;
				}
				GameManager.instance.magnitude = 0;
			}
			//Geboldde beweging
			else if (state == States.Curled) {
				// Rolling pushes with 20 × move per step and publishes speed for ChangeState's
				// jump choice.
				rigi.AddForce(Vector2.right * movementSpeed * 2 * move);
				GameManager.instance.magnitude = rigi.velocity.magnitude;
				}
			//Luchtbeweging

			else if (state == States.Walking && !grounded) {
				// Air steering pushes with 80 × move per step by default.
				rigi.AddForce(Vector2.right * movementSpeed * move * airControlForce);
				GameManager.instance.magnitude = 0;
			}
		} else {
			GameManager.instance.magnitude = 0;
			state = States.Walking;
		}
	}

	void ChangeState () {
		//Detect buttonPress for changing state
		if (state == States.Walking && Input.GetButtonDown("Fire1")) {
			state = States.Curled;
		}
		else if (Mathf.Abs(rigidX) < 15 && Input.GetButtonDown("Fire1") && state == States.Curled) {
			state = States.Walking;
		}

		//Jump (When curled and grounded);
		if (state == States.Curled && Input.GetButtonDown("Jump") && jumpTreshold > 0 && !slippery) {
			// Uses the speed from the last FixedUpdate: below 15 the impulse is 7 with a quieter
			// sound, otherwise 15. Zeroing jumpTreshold stops a second jump within the same
			// window.
			if (GameManager.instance.magnitude < 15) {
				jumpForce = 7;
				aS.PlayOneShot(jump, 0.3f);
			} else {
				jumpForce = 15;
				aS.PlayOneShot(jump, 0.5f);
			}
			rigi.AddForce(Vector2.up * jumpForce, ForceMode2D.Impulse);
			jumpTreshold = 0;
		}

		//Enter climb
		if (state == States.Walking && verticalMove > 0 && climbable) {
			EnterClimbing();
		}

		//Climb
		if (state == States.Climb && !death.dying) {
			Climbing();
		}
	}
	//Handles player animation
	void UpdateAnimator () {
		animator.SetInteger("hp", death.hp);

		if (state != States.Climb) {
			//Set speed float according to horizontal input
			if (Input.GetAxis("Horizontal") != 0 && !death.dying) {
				animator.SetFloat("Speed", Mathf.Abs(move));
			} else if (slippery){
				animator.SetFloat("Speed", 1);
			} else {
				animator.SetFloat("Speed", 0);
			}

			//Set animations depending on state, velocity and grounded state
			if ((state == States.Curled && !death.dying)
			||  (state == States.Shooting && !death.dying)) {
				animator.SetBool("curled", true);
				// Speed scales the roll animation: a rigidX of 10 gives 0.5.
				animator.SetFloat("velocity", (Mathf.Abs(rigidX)/20));
			} else if (state == States.Walking
							||(state == States.Curled && death.dying)) {
				animator.SetBool("curled", false);
				if (grounded || slippery) {
					animator.SetBool("grounded", true);
				} else {
					animator.SetBool("grounded", false);
				}
			}
		}
	}

	void OrientCharacter () {
		//Mirror character depending on direction it's facing.
		if (state != States.Curled) {
			if (move < 0 && facingRight || move > 0 && !facingRight) {
				facingRight = !facingRight;
				transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
			}
		} else if (state == States.Curled) {
			// While curled, facing follows the roll direction rather than the input.
			if (facingRight && rigidX < 0 || !facingRight && rigidX > 0) {
				facingRight = !facingRight;
				transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
			}
		}
	}

	void SetFriction () {
		//Curled on-the-spot or In the air: no friction! Uphill or downhill.
		if(state == States.Curled && Mathf.Abs(move) < moveThreshold) {
				if (Mathf.Abs(rigi.velocity.x) > 0.05f) {
					playerCollider.sharedMaterial = zeroFrictionMaterial;
					return;
				}
		}
		//Moving and giving input, or moving and not giving input
		if((grounded
		&& playerCollider.sharedMaterial != zeroFrictionMaterial 
		&& Mathf.Abs(move) > moveThreshold)
		|| (!grounded && playerCollider.sharedMaterial != zeroFrictionMaterial)) {
			playerCollider.sharedMaterial = zeroFrictionMaterial;
			//Force player collider to refresh to enforce new friction-material value
			playerCollider.enabled = false;
			playerCollider.enabled = true;
		}
		//If on ground and player not moving –> set friction material back to normal
		else if(grounded
		&& playerCollider.sharedMaterial != maxFrictionMaterial 
		&& Mathf.Abs(move) < moveThreshold) {
			playerCollider.sharedMaterial = maxFrictionMaterial;
			playerCollider.enabled = false;
			playerCollider.enabled = true;
		}
	}

	void SetGroundedState () {
		// Both checks use the same box but separate masks, so grounded and slippery are
		// independent and can both be true.
		Vector2 boxMin = groundCheck.GetComponent<Collider2D>().bounds.min;
		Vector2 boxMax = groundCheck.GetComponent<Collider2D>().bounds.max;
		Vector2 leftTop = new Vector2(boxMin.x, boxMax.y);
		Vector2 rightBottom = new Vector2(boxMax.x, boxMin.y);
		Collider2D grounding = Physics2D.OverlapArea(leftTop, rightBottom, whatIsGround);
		Collider2D slipping = Physics2D.OverlapArea(leftTop, rightBottom, whatIsSlippery);
		if (slipping != null) {
			slippery = true;
		} else {
			slippery = false;
		}

		if(grounding != null){
			grounded = true;
		} else{
			grounded = false;
		}
	}

	#region LADDER SHIT
		// Handles Climbing
	private void EnterClimbing () {
		//Disallow wrapping to other end of leaf by only allowing player to access it from start-point.
		ClimbScript vineScript = vine.GetComponent<ClimbScript>();
		// Climbing only starts from the end nearer points[0]. Snapping there and going kinematic
		// stops gravity from pulling the character off.
		if (Vector3.Distance(this.transform.position, vineScript.points[0].transform.position) > Vector3.Distance(this.transform.position, vineScript.points[1].transform.position)) {
			return;
		}

		state = States.Climb;
		transform.position = vine.GetComponent<ClimbScript>().points[0].transform.position;
		move = 0;
		rigi.isKinematic = true;
		animator.SetBool("climbing", true);
		animator.SetBool("Hanging", true);
	}

	private void ExitClimbing () {
		// Only a climbing, kinematic body is made dynamic again. The mode, animator flags, vine
		// and climbable are reset in every case.
		if (state == States.Climb && rigi.isKinematic) {
			rigi.isKinematic = false;
		}
		state = States.Walking;
		animator.SetBool("Hanging", false);
		animator.SetBool("climbing", false);
		vine = null;
		climbable = false;
	}

	private void Climbing () {
		animator.SetFloat("climbingF", Mathf.Abs(verticalMove * 2));

		if (verticalMove > 0) {
			// MoveTowards stops exactly on the target point, which lets the equality checks below
			// detect the ends of the vine.
			transform.position = Vector2.MoveTowards(transform.position, vine.GetComponent<ClimbScript>().points[1].transform.position, climbSpeed * Time.deltaTime);
		}
		if (verticalMove < 0) {
			transform.position = Vector2.MoveTowards(transform.position, vine.GetComponent<ClimbScript>().points[0].transform.position, climbSpeed * Time.deltaTime);
		}
		//Exit Climb (at end of leaf or when horizontal input)
		if (transform.position == vine.GetComponent<ClimbScript>().points[1].transform.position) {
			ExitClimbing();
		} else if (transform.position == vine.GetComponent<ClimbScript>().points[0].transform.position && move != 0) {
			ExitClimbing();
		}
	}
	#endregion
	#endregion
}
