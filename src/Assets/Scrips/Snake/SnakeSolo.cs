/*
 * Controls a swimming snake. Update reads input, flips the sprite, feeds the animator and runs the
 * dash cooldown, while FixedUpdate pushes the body with a continuous force every physics step. A
 * Jump press with a direction starts the dash animation and sound, and Dash applies the impulse.
 */
using UnityEngine;

public class SnakeSolo : MonoBehaviour
{
    public DeathScriptSolo ds;

    private Rigidbody2D rigi;
    private Animator animator;
    private AudioSource aS;
    [SerializeField]
    private AudioClip dash;
    [SerializeField]
    private float cooldown = 3f;
    [SerializeField]
    private AudioClip[] swimClips;

    public Vector2 moveVector;
    public Vector2 velocityTreshold;
    private float movementSpeed;
    private float moveHori;
    private float moveVerti;
    public float xTreshold;
    public float yTreshold;
    public bool canDash = true;
    public float damp;
    [SerializeField]
    private float dashTimer;
    public int hp;
    private bool facingRight;

    void Start()
    {
        aS = GetComponent<AudioSource>();
        facingRight = true;
        animator = GetComponent<Animator>();
        ds = GetComponent<DeathScriptSolo>();
        rigi = GetComponent<Rigidbody2D>();
        velocityTreshold = new Vector2(25, 25);
    }

    public void Move()
    {
        // Full input on one axis gives a force of 1 * 7 * 2 = 14 every physics step.
        movementSpeed = 7;
        rigi.AddForce(new Vector2(moveHori, moveVerti) * movementSpeed * 2, ForceMode2D.Force);
    }

    public void Dash()
    {
        canDash = false;
        // Uses movementSpeed as last set by Move, giving 14 per unit of moveVector; it is 0 if
        // Move has not run yet.
        rigi.AddForce(moveVector * movementSpeed * 2, ForceMode2D.Impulse);
    }

    void FixedUpdate()
    {
        Move();
    }

    void Update()
    {
        // These animator values are set before the axes are read below, so they reflect the
        // previous frame's input.
        animator.SetInteger("hp", ds.hp);
        this.OrientCharacter();
        animator.SetFloat("Move", Mathf.Abs(moveHori));

        animator.SetFloat("MoveV", Mathf.Abs(moveVerti));
        animator.SetBool("Dashing", !canDash);
        // While canDash is false, dashTimer accumulates. Once it passes cooldown (3 s by default),
        // dashing is allowed again and the timer restarts.
        if (!canDash)
        {
            dashTimer += Time.deltaTime;
            if (dashTimer > cooldown)
            {
                canDash = true;
                dashTimer = 0f;
            }
        }
        moveHori = Input.GetAxis("Horizontal");
        moveVerti = Input.GetAxis("Vertical");

        if (Input.GetButtonDown("Jump"))
        {
            moveVector = new Vector2(moveHori, moveVerti);
            // A press with no direction starts no dash, and a press during cooldown still
            // overwrites moveVector.
            if (canDash && moveVector != Vector2.zero) 
            {
                canDash = false;
                animator.SetTrigger("Dash");
                aS.pitch = 1.0f;
                aS.PlayOneShot(dash);
            }
        }
    }

    private void OrientCharacter()
    {
        // Zero input keeps the current facing; negating the x scale mirrors the sprite and its
        // children.
        if (moveHori < 0 && facingRight || moveHori > 0 && !facingRight)
        {
            facingRight = !facingRight;
            transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
        }
    }

    void SwimmingClips()
    {
        if(!aS.isPlaying)
        {
            aS.pitch = Random.Range(0.9f, 1.1f);
            // The index runs 0 to 2, so swimClips needs at least three entries; a new clip starts
            // only when nothing is playing.
            aS.PlayOneShot(swimClips[Random.Range(0,3)], 0.4f);
        }
    }
}
