/*
 * Drives a melee boss through a state machine polled each frame: it walks toward the Armadillo
 * player, punches when close, and after three punches rushes to the left waypoint, back to the
 * right one, then jumps to a tree spot where it can be struck. Update dispatches on state, then
 * checks the player's DeathScript hp, handles a pending hit, and refreshes grounded state,
 * animator and facing. The coroutines Punch and VulnerableFor move the machine between states
 * after delays, and VulnerableFor is started and stopped by name so it can be cancelled. The
 * shared field i picks the rush waypoint, and facingTarget, set by most states, drives
 * OrientCharacter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

public class OcelotBossScript : MonoBehaviour {

	//0 is right point, 1 is left point
	public GameObject[] waypoints;
	public bool hit;
	public bool hitTreeSpot;
    public float moveSpeed;
    [SerializeField]
    private int punchCounter;
    [SerializeField]
    private States state;
    public Animator animator;
    public float waypointDist;
    /// <summary>
    /// temp and distance are scratch values for ChooseWaypoint; direction is 1 when the player is
    /// left of the boss and -1 otherwise, and signs the PunchMove jump impulse.
    /// </summary>
    public float distance, temp, direction;
    public GameObject arma, movingPoint;
    public OcelotSpotHit bossSpot;
    /// <summary>
    /// False only during the vulnerability window opened by JumpToBranch; VulnerableFor and a hit
    /// set it back to true.
    /// </summary>
    public bool invincible = true, setJump;
    public int counterStop = 3;
    private DeathScript dS;
    [SerializeField]
    private float speed, walkSpeed = 8, rushSpeed = 15;
    /// <summary>
    /// Units per second used by MoveToPlayer and the animator: walkSpeed after a hit or a
    /// vulnerability window, rushSpeed during a rush.
    /// </summary>
    private float move = 8;
    private bool facingRight;
    /// <summary>
    /// Read but never assigned in this class; together they select which movement branch
    /// MoveToPlayer takes.
    /// </summary>
    public bool armaUpperLevel, ocelotUpperLevel;
    private Vector3 target, facingTarget;
    private Rigidbody2D rigib;
    private float distRight, distLeft;
    public float armaDistance;
    private string animationName;
    private Transform groundCheck;
    public LayerMask whatIsGround;
    public bool grounded;
    /// <summary>
    /// Index of the waypoint the rush heads for: Punch sets it to 1 (left) and Rushing sets it to 0
    /// (right) on reaching the left point.
    /// </summary>
    private int i;
    private enum States { PunchMove, Punching, Rushing, Tree, Fainted, Jumping, Waiting};

	// Use this for initialization
	void Awake () {
		bossSpot = FindObjectOfType<OcelotSpotHit> ();
        animator = GetComponent<Animator>();
        waypoints = new GameObject[2];
        waypoints[0] = GameObject.Find("RightPoint");
        waypoints[1] = GameObject.Find("LeftPoint");
        // The ground check must be the second child and carry a Collider2D, since SetGroundedState
        // reads its bounds every frame.
        groundCheck = transform.GetChild(1);
        arma = GameObject.FindGameObjectWithTag("Armadillo");
        // dS belongs to the player object, so the hp test in Update follows the Armadillo's
        // health.
        dS = arma.GetComponent<DeathScript>();
        animator = this.GetComponent<Animator>();
        rigib = this.GetComponent<Rigidbody2D>();
    }

    void Start()
    {
        // Large start value so the first ChooseWaypoint call accepts either waypoint;
        // ChooseWaypoint then sets it to 1000.
        distance = 10000;
        invincible = true;
        punchCounter = 0;
        state = States.PunchMove;
    }

    void FixedUpdate()
    {
        
    }

    // Update is called once per frame
    void Update () {

        #region SWITCH

        // Punching has no case, so while the Punch coroutine runs Update only does the shared work
        // below until the coroutine changes state.
        switch (state)
        {
            case States.PunchMove:
                PunchMove();
                break;
            case States.Rushing:
                Rushing();
                break;
            case States.Tree:
                Tree();
                break;
            case States.Fainted:
                Fainted();
                break;
            case States.Jumping:
                Jumping();
                break;
            case States.Waiting:
                Waiting();
                break;
            default:
                break;
        }
        #endregion

        #region DEATH

        // Once the player's hp drops below 1, the boss is scheduled for removal 2 seconds later
        // and is put in Waiting.
        if(dS.hp < 1)
        {
            Destroy(this.gameObject, 2);
            state = States.Waiting;
        }

        #endregion

        SetGroundedState();

		// A hit cancels any pending vulnerability timer and sends the boss back to walking at
		// walkSpeed, invincible again; clearing hit makes this run once per hit.
		if (hit == true) {
            this.StopCoroutine("VulnerableFor");
            move = walkSpeed;
            state = States.PunchMove;
			invincible = true;
            hit = false;
		}

        Animations();

        waypointDist = Vector3.Distance(transform.position, waypoints[1].transform.position);
        // Orientation runs last so it uses the facingTarget set by this frame's state logic.
        this.OrientCharacter();
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        // Only reaching the branch spot while in Tree counts; the spot's hit flag is cleared so
        // Tree does not act on a strike recorded before the boss arrived.
        if (col.gameObject == bossSpot.gameObject && state == States.Tree)
        {
            bossSpot.hit = false;
            rigib.velocity = new Vector3(0, 0, 0);
            JumpToBranch();
        }
    }

    private void PunchMove()
    {
        MoveToPlayer();
    }

    /// <summary>
    /// Trace: after the third punch i is 1, so the boss charges to LeftPoint; within 1 unit of it i
    /// becomes 0 and it charges back to RightPoint, where the state becomes Tree.
    /// </summary>
    private void Rushing()
    {
        // 1st waypoint = right
        // 2nd waypoit = left
        distRight = Vector3.Distance(transform.position, waypoints[0].transform.position);
        distLeft = Vector3.Distance(transform.position, waypoints[1].transform.position);

        // Arrival at the right point ends the rush only on the return leg (i == 0); the boss then
        // faces the branch spot and triggers its jump animation.
        if (distRight < 1 && i == 0)
        {
            move = 0;
            state = States.Tree;
            facingTarget = bossSpot.transform.position;
            animator.SetTrigger("jumpT");
        }

        // Reaching the left point turns the rush around toward the right waypoint.
        if (distLeft < 1)
        {
            i = 0;
            move = rushSpeed;
            animationName = "charge";
        }

        move = rushSpeed;
        moveSpeed = move;
        MoveToWaypoint(i, moveSpeed, animationName);
    }

    private void Tree()
    {
        // A strike on the branch spot while in the tree knocks the boss down: the 5-second window
        // is replaced by an 8-second one and the boss is moved to the right waypoint.
        if(bossSpot.hit == true)
        {
            StopCoroutine("VulnerableFor");
            Debug.Log("Hit boss");
            state = States.Fainted;
            transform.position = waypoints[0].transform.position;
            StartCoroutine("VulnerableFor", 8f);
            bossSpot.hit = false;
        }
    }

    private void Fainted()
    {
        moveSpeed = 0;
        animator.SetFloat("charge", 0);
        // Only horizontal velocity is zeroed; the vertical component is kept, so gravity still
        // acts.
        rigib.velocity = new Vector2(moveSpeed, rigib.velocity.y);
    }

    private void Jumping()
    {
        // Landing alone is not enough; ocelotUpperLevel must also be true before walking resumes.
        if (grounded && ocelotUpperLevel)
        {
            state = States.PunchMove;
        }
    }

    private void Waiting()
    {
        // Replays Idle at normalized time 1 each frame, holding its end pose while waiting.
        animator.Play("Idle", 0, 1);
        // Leaves Waiting when the player is on the upper level, or when both are below it and the
        // player is no higher than the boss.
        if (armaUpperLevel || (!armaUpperLevel && !ocelotUpperLevel && arma.transform.position.y <= transform.position.y))
        {
            state = States.PunchMove;
        }
    }

    private void JumpToBranch()
    {
        Debug.Log("In Tree");
        // Snapping to the spot and zeroing x velocity parks the boss on the branch, and a 5-second
        // window opens in which it is not invincible.
        transform.position = bossSpot.transform.position;
        moveSpeed = 0;
        animator.SetFloat("charge", 0);
        rigib.velocity = new Vector2(moveSpeed, rigib.velocity.y);
        invincible = false;
        punchCounter = 0;
        this.StartCoroutine("VulnerableFor", 5f);
        facingTarget = target;
    }

    IEnumerator Punch(float seconds)
    {
        // The guard allows at most three punches per cycle; each punch keeps the body kinematic
        // for the given seconds so forces do not move it during the attack.
        if (punchCounter < 3)
        {
            rigib.isKinematic = true;
            animator.SetTrigger("attack");
            Debug.Log("PUNCHING PAWWWW");
            punchCounter++;
            yield return new WaitForSeconds(seconds);
            rigib.isKinematic = false;
        }

        state = States.PunchMove;

        // Example: with punchCounter at 2, this call raises it to 3, and after the wait the state
        // becomes Rushing toward waypoint 1.
        if (punchCounter == 3)
        {
            i = 1;
            animationName = "charge";
            state = States.Rushing;
        }

        Debug.Log(punchCounter);
    }

    IEnumerator VulnerableFor(float seconds)
    {
        Debug.Log(seconds);
        yield return new WaitForSeconds(seconds);
        // Still being in Tree when the window ends means the branch spot was never struck, so the
        // boss returns to the right waypoint before walking again.
        if (state == States.Tree)
        {
            transform.position = waypoints[0].transform.position;
        }
        move = walkSpeed;
        state = States.PunchMove;
        invincible = true;
    }

    void MoveToWaypoint(int i, float speed, string animationName)
    {
        animator.SetFloat(animationName, move);
        // Only x is targeted, so the boss keeps its own height; speed is per second here and is
        // scaled by deltaTime.
        transform.position = Vector3.MoveTowards(transform.position, new Vector3(waypoints[i].transform.position.x, transform.position.y), speed * Time.deltaTime);

        facingTarget = waypoints[i].transform.position;
    }

    void MoveToPlayer()
    {
        animator.SetBool("jump", false);
        print(speed);
        animator.SetFloat("walk", 1);
        armaDistance = Vector3.Distance(arma.transform.position, transform.position);
        // speed is per frame here, unlike in MoveToWaypoint, and this overwrites the serialized
        // speed field.
        speed = move * Time.deltaTime;

        // direction 1 means the player is to the left; Jump uses it to send the PunchMove leap
        // toward the player.
        if (arma.transform.position.x < transform.position.x)
        {
            direction = 1;
        }
        else
        {
            direction = -1;
        }

        // Player above, boss below: walk to the nearer waypoint and set the jump animator flag
        // once within 1 unit of it.
        if (armaUpperLevel && !ocelotUpperLevel)
        {
            ChooseWaypoint();

            if (Vector3.Distance(transform.position, movingPoint.transform.position) > 1 )
            {
                transform.position = Vector3.MoveTowards(transform.position, new Vector3(movingPoint.transform.position.x, transform.position.y), speed);
                facingTarget = movingPoint.transform.position;
            }

            if (Vector3.Distance(transform.position, movingPoint.transform.position) < 1)
            {
                animator.SetBool("jump", true);
            }
        }

        else if(!armaUpperLevel && ocelotUpperLevel)
        {
            // Boss above, player below: walk toward the nearer waypoint's x without setting the
            // jump flag.
            ChooseWaypoint();
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(movingPoint.transform.position.x, transform.position.y), speed);
            facingTarget = movingPoint.transform.position;
        }

        else if (armaUpperLevel && ocelotUpperLevel || (!armaUpperLevel && !ocelotUpperLevel && grounded))
        {
            // Same level (both up, or both down and grounded): chase the player's x at the boss's
            // own height.
            target = new Vector3(arma.transform.position.x, transform.position.y);
            transform.position = Vector3.MoveTowards(transform.position, target, speed);
            facingTarget = target;
        }

        // Punches start only within 2.5 units, when grounded and the player is not above; Punch is
        // given 1 second.
        if (armaDistance < 2.5)
        {
            if (arma.transform.position.y <= transform.position.y && grounded)
            {
                state = States.Punching;
                animator.SetFloat("walk", 0);
                StartCoroutine("Punch", 1);
            }
        }

        // With both on the lower level and the player above, the boss stops and waits instead of
        // chasing.
        if (arma.transform.position.y > transform.position.y && !armaUpperLevel && !ocelotUpperLevel)
        {
            facingTarget = arma.transform.position;
            animator.SetFloat("walk", 0);
            state = States.Waiting;
        }
    }

    void ChooseWaypoint()
    {
        // Nearest-of-two search: distances of 3 to RightPoint and 7 to LeftPoint pick RightPoint.
        // A waypoint is accepted only if closer than distance, which starts at 10000 and is reset
        // to 1000 after each call.
        for (int i = 0; i < 2; i++)
        {
            temp = Vector3.Distance(transform.position, waypoints[i].transform.position);

            if (temp < distance)
            {
                distance = temp;
                movingPoint = waypoints[i];
            }
        }

        distance = 1000;
    }

    void OrientCharacter()
    {
        // Flips when the target lies on the side the boss is not facing: at x 5, facing right,
        // with the target at x 2, facingRight becomes false and scale x changes sign.
        if (transform.position.x > facingTarget.x && facingRight || transform.position.x < facingTarget.x && !facingRight)
        {
            facingRight = !facingRight;
            transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
        }
    }

    void SetGroundedState()
    {
        // The two points are opposite corners of the ground check's bounds; grounded is true when
        // any collider on whatIsGround overlaps that box.
        Vector2 leftTopPoint = groundCheck.GetComponent<Collider2D>().bounds.min;
        Vector2 rightBottomPoint = groundCheck.GetComponent<Collider2D>().bounds.max;
        Vector2 leftBottomPoint = new Vector2(leftTopPoint.x, rightBottomPoint.y);
        Vector2 rightTopPoint = new Vector2(rightBottomPoint.x, leftTopPoint.y);

        Collider2D g = Physics2D.OverlapArea(leftBottomPoint, rightTopPoint, whatIsGround);
        grounded = g != null ? true : false;
    }

    void Animations()
    {
        if (grounded == false)
        {
            animator.SetBool("grounded", false);
        }
        else
        {
            animator.SetBool("grounded", true);
        }
    }

    void Jump()
    {
        if (state == States.PunchMove)
        {
            facingTarget = arma.transform.position;
            // The impulse is (-1.25·direction, 3.25)·7, so with direction 1 (player to the left)
            // it is (-8.75, 22.75).
            rigib.AddForce(new Vector2(-1.25f * direction, 3.25f) * 7, ForceMode2D.Impulse);
            state = States.Jumping;
        }
        else if (state == States.Tree)
        {
            facingTarget = bossSpot.transform.position;
            // The branch jump always goes toward +x: (1.25, 3.25)·9 = (11.25, 29.25).
            rigib.AddForce(new Vector2(1.25f, 3.25f) * 9, ForceMode2D.Impulse);
        }
    }
}
