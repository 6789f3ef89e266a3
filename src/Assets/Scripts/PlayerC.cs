/*
 * Runs the player through a swappable PlayerFormState. Awake caches components and finds the
 * objects tagged "Snake" and "SnakeRope", and Start sets the initial values with ArmaAndSnake as
 * the state. Each frame, unless paused or dying, Update reads input and calls the state's Jump,
 * Action, Move and Update in that order. It then refreshes friction, the ground flags and the
 * animator. FixedUpdate applies drag before the state's physics step, and collisions and triggers
 * are forwarded to the state. States read and write these public fields directly and switch
 * through ChangeState.
 */
using UnityEngine;
using System.Collections;

public class PlayerC : MonoBehaviour
{
    [HideInInspector]
    public GameObject snakeRope, snake, carriedObject, actionObject, climbObject;
    public PhysicsMaterial2D maxFrictionMaterial, zeroFrictionMaterial;
    [HideInInspector]
    public HingeJoint2D snakeJoint, armaJoint;
    [HideInInspector]
    public DistanceJoint2D distJoint;
    [HideInInspector]
    public Rigidbody2D rigi;
    [HideInInspector]
    public CircleCollider2D armaCollider;
    [HideInInspector]
    public Animator animator;
    [HideInInspector]
    private Transform groundCheck;
    [HideInInspector]
    public HitScript hS;
    [HideInInspector]
    public DeathScript dS;
    public Vector2 drag = new Vector2(0.95f, 0.95f);
    [HideInInspector]
    public Vector2 mousePos, forceDir;
    [HideInInspector]
    public float facing, rayLenght, movementSpeed, move, verticalMove;
    public float throwMagnitude = 25f, airControlForce = 10f;
    public bool grounded;
    [HideInInspector]
    public bool facingRight, canShoot, snakeShot;
    public LayerMask swingMask, enemyMask, objectMask, whatIsGround, whatIsSlippery, actionMask, collectibleMask;
    [HideInInspector]
    private float moveThreshold = 0.3f;
    [HideInInspector]
    public Following follow;
	
	public bool slippery;
    [HideInInspector]
    public bool climbable;
    [HideInInspector]
    public bool hanging;
	[HideInInspector]
	public SnakePartArray climbArray;
    [HideInInspector]
    public PlayerFormState currentState;
    public AudioSource audio;
    public AudioClip treeHit;
    public AudioClip snakeAttack;
    public AudioClip snakeSpring;
    public AudioClip snakeThrow;
    public AudioClip jump;
    [HideInInspector]
    public float snakeArmaDist;
    public bool bounced;

    [SerializeField]
    private bool scared;

    [HideInInspector]
    public bool snakeRopeSet;
    [HideInInspector]
    public Collider2D coll, groundCheckColl;
	
	/// <summary>
	/// Exit always runs on the old state before Enter on the new one. An Enter may itself call
	/// ChangeState, as ArmadilloSoloClimb does, which nests a second Exit/Enter pair. currentState
	/// must already be set before any call.
	/// </summary>
	public void ChangeState (PlayerFormState next) 
	{
        currentState.Exit();
        currentState = next;
        currentState.Enter();
    }

    private void Awake () 
	{
        rigi = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        armaJoint = GetComponent<HingeJoint2D>();
        dS = GetComponent<DeathScript>();
        audio = GetComponent<AudioSource>();
        distJoint = GetComponent<DistanceJoint2D>();
        armaCollider = GetComponent<CircleCollider2D>();
        coll = GetComponent<Collider2D>();

        //snake
        snake = GameObject.FindGameObjectWithTag("Snake");
        follow = snake.GetComponent<Following>();

        snakeRope = GameObject.FindGameObjectWithTag("SnakeRope");
        hS = snakeRope.GetComponent<HitScript>();
        snakeJoint = snakeRope.GetComponent<HingeJoint2D>();
        climbArray = snakeRope.GetComponent<SnakePartArray>();
    }
    

    private void Start () 
	{
        GameManager.instance.magnitude = 0;
	    movementSpeed = 10f;
        animator.SetBool("scared", scared);
        canShoot = true;
        facingRight = true;
        facing = 1f;
        // Assigned directly, so Enter is not run for this first state.
        currentState = new ArmaAndSnake(this);
        // The first child is taken as the ground-check object whose collider bounds
        // SetGroundedState tests.
        groundCheck = transform.GetChild(0);
        groundCheckColl = groundCheck.GetComponent<Collider2D>();
        rayLenght = 8;
        armaJoint.enabled = false;
        distJoint.enabled = false;
        snakeJoint.enabled = false;
        snakeRope.SetActive(false);
        snake.SetActive(false);
        distJoint.connectedBody = snakeRope.GetComponent<Rigidbody2D>();
        hanging = false;
        slippery = false;
        bounced = false;
    }

    private void FixedUpdate () 
	{
        // Drag scales velocity on every physics step. With the default (0.95, 0.95), an x velocity
        // of 10 becomes 9.5, then 9.025. It is skipped while bounced is set, which TimedBounce
        // does for one second.
        if (bounced == false)
        {
            rigi.velocity = new Vector2(rigi.velocity.x * drag.x, rigi.velocity.y * drag.y);
        }

        if (!GameManager.instance.paused && !dS.dying)
        {
            currentState.FixedUpdate();
        }
    }

    private void Update () 
	{
        GameManager.instance.grounded = grounded;
        if (!GameManager.instance.paused && !dS.dying)
        {
            // In ArmadilloLauncher horizontal input is ignored and move stays 0.
            if (!dS.dying && !(currentState is ArmadilloLauncher))
            {
                move = Input.GetAxis("Horizontal");
            }
            else
            {
                move = 0;
            }

            // GetAxisRaw gives vertical input without smoothing, in the range −1 to 1.
            verticalMove = Input.GetAxisRaw("Vertical");
            if (Input.GetButtonDown("Jump"))
            {
                currentState.Jump();
            }

            // Orientation and the state calls run in this fixed order, and each call re-reads
            // currentState. If Jump changes the state, the new state then receives Action, Move
            // and Update in the same frame.
            OrientCharacter();
            currentState.Action();
            currentState.Move();
            currentState.Update();
        }
        else
        {
            move = 0;
        }
        
        // These run even while paused or dying. SetFriction therefore uses the grounded value from
        // the previous frame, because SetGroundedState comes after it.
        snakeArmaDist = Vector3.Distance(transform.position, snake.transform.position);
        SetFriction();
        SetGroundedState();
        UpdateAnimator();
    }

    private void OnCollisionEnter2D (Collision2D col) 
	{
        currentState.CollisionEnter(col);
    }
    private void OnTriggerEnter2D (Collider2D col) 
	{
        currentState.TriggerEnter(col);
    }
    private void OnDrawGizmos () 
	{
    }
    private void UpdateAnimator () 
	{
        // Uses the raw horizontal axis to decide, but feeds the animator the stored move. Hanging
        // and climbing states always report Speed 0 unless standing on slippery ground.
        if (Input.GetAxis("Horizontal") != 0 && !(currentState is SnakeSwinging) && !(currentState is SnakeHold) && !(currentState is ArmadilloSoloClimb))
        {
            animator.SetFloat("Speed", Mathf.Abs(move));
        }
        else if (slippery)
        {
            animator.SetFloat("Speed", 1);
        }
        else
        {
            animator.SetFloat("Speed", 0);
        }

        if (currentState is ArmadilloLauncher || currentState is ArmadilloBall)
        {
            animator.SetBool("curled", true);
            animator.SetFloat("velocity", Mathf.Abs(rigi.velocity.x) / 13);
        }
        else
        {
            animator.SetBool("curled", false);
        }

        if (currentState is SnakeSwinging || currentState is ArmadilloSoloClimb)
        {
            animator.SetBool("Hanging", true);
        }
        else
        {
            animator.SetBool("Hanging", false);
        }

        // Airborne ArmaAndSnake or SnakeHold also hides the snake object, not just the grounded
        // animation.
        if ((currentState is ArmaAndSnake && !grounded && !slippery) || (currentState is SnakeHold && !grounded && !slippery))
        {
            animator.SetBool("grounded", false);
            snake.SetActive(false);
        }

        else if (currentState is Armadillo && !grounded  && !slippery)
        {
            animator.SetBool("grounded", false);
        }

        else
        {
            animator.SetBool("grounded", true);
        }
    }
    private void SetGroundedState () 
	{
        Vector2 groundMin = groundCheckColl.bounds.min;
        Vector2 groundMax = groundCheckColl.bounds.max;
        // These are two opposite corners of the ground-check bounds, which is all OverlapArea
        // needs.
        Vector2 groundBR = new Vector2(groundMin.x, groundMax.y);
        Vector2 groundUL = new Vector2(groundMax.x, groundMin.y);

        Collider2D ground = Physics2D.OverlapArea(groundBR, groundUL, whatIsGround);
        Collider2D iceGround = Physics2D.OverlapArea(groundBR, groundUL, whatIsSlippery);

        // Both flags are rewritten every frame from separate layer masks, so a surface can set
        // either one, both or neither.
        grounded = (ground != null) ? true : false;
        slippery = (iceGround != null) ? true : false;
    }
    
    private void SetFriction () 
	{
        //Change friction whether or not moving

        if (currentState is ArmadilloBall && Mathf.Abs(rigi.velocity.x) > 0.05f)
        {
            coll.sharedMaterial = zeroFrictionMaterial;
        }
        

        else if (grounded && coll.sharedMaterial != zeroFrictionMaterial && Mathf.Abs(move) > moveThreshold || !grounded && coll.sharedMaterial != zeroFrictionMaterial)
        {
            coll.sharedMaterial = zeroFrictionMaterial;
            coll.enabled = false;
            coll.enabled = true;
        }

        else if (grounded && coll.sharedMaterial != maxFrictionMaterial && Mathf.Abs(move) < moveThreshold)
        {
            coll.sharedMaterial = maxFrictionMaterial;
            coll.enabled = false;
            coll.enabled = true;
        }
    }
    
    private void OrientCharacter () 
	{
        //Orient character whether moving towards right or left
        if (!(currentState is SnakeHold) && !(currentState is SnakeSwinging) && !(currentState is ArmadilloBall))
        {
            // With the 0.3 threshold, move −0.5 while facing right flips the player, while −0.2
            // does not.
            if ((move < -moveThreshold && facingRight) || (move > moveThreshold && !facingRight))
            {
                facingRight = !facingRight;
                // Negating the x scale mirrors the sprite and all its children. facing tracks the
                // same sign as ±1.
                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
                facing *= -1f;
            }
        }
    }
    /// <summary>
    /// Restores each snake part's stored local position and rotation from its PositionScript and
    /// freezes it kinematic. SnakeSwinging calls this on Exit, and KinematicOff on Enter to undo
    /// the freeze.
    /// </summary>
    public void ResetSnake()
    {
        //resets snake when grabbed
        for (int i = 0; i < climbArray.snakeParts.Length; i++)
        {
            climbArray.snakeParts[i].transform.localPosition = climbArray.snakeParts[i].GetComponent<PositionScript>().pos;
            climbArray.snakeParts[i].transform.localEulerAngles = climbArray.snakeParts[i].GetComponent<PositionScript>().rotation;
            climbArray.snakeParts[i].GetComponent<Rigidbody2D>().isKinematic = true;
        }
    }
    public void KinematicOff()
    {
        for (int i = 0; i < climbArray.snakeParts.Length; i++)
        {
            climbArray.snakeParts[i].GetComponent<Rigidbody2D>().isKinematic = false;
        }
    }
    /// <summary>
    /// The animator flags are set after ChangeState, so these values are the ones left once the new
    /// state's Enter has run.
    /// </summary>
    public void Detach()
    {
        ChangeState(new ArmaAndSnake(this));
        hanging = false;
        animator.SetBool("grounded", false);
        animator.SetBool("attackBack", true);
        animator.SetBool("attack", false);

    }
    /// <summary>
    /// Lifts the player 0.1 units while kinematic, then applies forceDir as an impulse. forceDir
    /// must already hold the launch vector.
    /// </summary>
    public void AddForce()
    {
        rigi.isKinematic = true;
        transform.position = new Vector3(transform.position.x, transform.position.y + 0.1f);
        rigi.isKinematic = false;
        animator.SetBool("grounded", false);
        rigi.AddForce(forceDir, ForceMode2D.Impulse);
        snakeRope.SetActive(false);
    }
    public void SetSnakeRope()
    {
        snakeRopeSet = true;
    }
    /// <summary>
    /// Must be started as a coroutine. For one second, drag is skipped and SnakeSwinging leaves for
    /// ArmaAndSnake.
    /// </summary>
    public IEnumerator TimedBounce()
    {
        bounced = true;
        yield return new WaitForSeconds(1);
        bounced = false;
    }
}
