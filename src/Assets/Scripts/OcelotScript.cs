/*
 * Runs an ocelot boss as a state machine that advances only after the "active" event has fired,
 * and removes the boss two seconds after "playerDeath". It starts in LeaveTree, walks to
 * points[0], then hops between three points, choosing after each landing whether to punch a nearby
 * player, jump again, or rush left and back right into the tree spot. In the tree it is briefly
 * vulnerable; a strike on OcelotSpotHit knocks it down, collisions between layers 10 and 15 are
 * ignored while it is fainted, and a hit on the fainted boss drops collectibles. The coroutines
 * Punch and VulnerableFor, the shared index i, the timer and the jumps counter link the states.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using System.Collections.Generic;

[RequireComponent(typeof(SetGrounded))]
public class OcelotScript : MonoBehaviour
{
    [SerializeField]
    private States state;
    /// <summary>
    /// MakingChoice is the hub: after each landing or punch the boss returns here to pick its next
    /// action.
    /// </summary>
    private enum States { MakingChoice, Punching, Rushing, PrepareRushing, Tree, Fainted, Jumping, LeaveTree};
    [SerializeField]
    private GameObject collectibles;
    [SerializeField]
    private LayerMask arma, ocelot;
    public bool hit;
    private bool facingRight;
    [HideInInspector]
    public bool invincible;
    [SerializeField]
    private bool goingToJump;
    private Vector3 facingTarget;
    [SerializeField]
    private int i;
    [SerializeField]
    private int jumps;
    private float random, timer;
    [SerializeField]
    private float distanceToPoint, distanceToPlayer;
    /// <summary>
    /// speed is in units per second; direction signs the jump's horizontal impulse, with 1 sending
    /// it toward -x.
    /// </summary>
    private float speed = 8, direction = 1;
    private float distanceToLeft, distanceToRight;
    [SerializeField]
    private float timerAmount = 4;
    /// <summary>
    /// jumped stops jumpT from firing more than once per jump; punched is cleared by a punch and
    /// set again only once the player is more than 6.2 units away.
    /// </summary>
    public bool jumped, punched;
    [SerializeField]
    private OcelotSpotHit bossSpot;
    [SerializeField]
    private GameObject armadillo;
    [SerializeField]
    private Transform[] points;
    private Rigidbody2D rigidb;
    private Animator animator;
    private SetGrounded ground;
    [SerializeField]
    private AudioClip[] aClips;
    private AudioSource aS;
    /// <summary>
    /// False until the "active" event, so Update refreshes the animator and distance but runs no
    /// state.
    /// </summary>
    private bool active;

    void OnEnable()
    {
        // Each subscription is paired with a removal in OnDisable, so a disabled or destroyed boss
        // stops receiving these events.
        EventManager.StartListening("active", Active);
        EventManager.StartListening("playerDeath", Despawn);
    }

    void OnDisable()
    {
        EventManager.StopListening("active", Active);
        EventManager.StopListening("playerDeath", Despawn);

        // Restores collisions between layers 10 and 15 in case the boss is disabled while fainted,
        // when Tree had turned them off.
        Physics2D.IgnoreLayerCollision(10, 15, false);
    }

    void Active()
    {
        active = true;
    }

    void Despawn()
    {
        Destroy(this.gameObject, 2);
    }
    // Use this for initialization
    void Start()
    {
        // bossSpot and armadillo are looked up at runtime, replacing any inspector values.
        bossSpot = FindObjectOfType<OcelotSpotHit>();
        animator = GetComponent<Animator>();
        rigidb = GetComponent<Rigidbody2D>();
        armadillo = GameObject.FindGameObjectWithTag("Armadillo");
        ground = GetComponent<SetGrounded>();

        aS = GetComponent<AudioSource>();

        invincible = true;
        timer = timerAmount;
        i = 0;
        jumps = 0;
        // The fight opens in LeaveTree with the timer at timerAmount, so with the default of 4 the
        // boss waits 4 seconds before walking to points[0].
        state = States.LeaveTree;
        goingToJump = false;
        jumped = false;
        // Starts true so the first punch needs no prior retreat by the player.
        punched = true;
    }

    // Update is called once per frame
    void Update()
    {
        animator.SetBool("grounded", ground.Grounded);

        // Measured before the state runs, so LeaveTree sees this frame's distance to points[i].
        distanceToPoint = Vector3.Distance(transform.position, points[i].transform.position);

        if (active)
        {
            switch (state)
            {
                case States.MakingChoice:
                    MakeChoice();
                    break;
                case States.Punching:
                    Punching();
                    break;
                case States.Rushing:
                    Rushing();
                    break;
                case States.PrepareRushing:
                    GoRush();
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
                case States.LeaveTree:
                    LeaveTree();
                    break;
                default:
                    break;
            }
        }

        // Facing is updated even while inactive, using the last facingTarget.
        this.OrientCharacter();
    }

    void OrientCharacter()
    {
        // Example: at x 3, facing left, with the target at x 8, facingRight becomes true and scale
        // x changes sign.
        if (transform.position.x > facingTarget.x && facingRight || transform.position.x < facingTarget.x && !facingRight)
        {
            facingRight = !facingRight;
            transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
        }
    }

    void LeaveTree()
    {
        facingTarget = armadillo.transform.position;
        timer -= Time.deltaTime;

        // Walking starts once the timer runs out, keeping the boss's own y; arrival within 1 unit
        // hands over to Jumping with goingToJump set.
        if (timer < 0)
        {
            animator.SetFloat("walk", 1);
            transform.position =
                Vector3.MoveTowards(transform.position, new Vector3(points[0].transform.position.x, transform.transform.position.y), speed * Time.deltaTime);

            if (distanceToPoint < 1)
            {
                animator.SetFloat("walk", 0);
                state = States.Jumping;
                goingToJump = true;
            }
        }
    }

    void MakeChoice()
    {
        // Clears any strike recorded on the spot outside the tree, so Tree does not act on it
        // later.
        bossSpot.hit = false;

        // Returns the pitch to 1 once the raised-pitch clip played by Fainted has finished.
        if (!aS.isPlaying && aS.pitch != 1)
        {
            aS.pitch = 1;
        }

        // Decisions wait until the boss is grounded, so the timer does not run in mid-air.
        if (ground.Grounded)
        {
            timer -= Time.deltaTime;
            distanceToPlayer = Vector3.Distance(transform.position, armadillo.transform.position);

            if (timer < 0)
            {
                // At an outer point the choice depends on jumps: after 1 jump a roll of 51–99 (49
                // of the 99 values Random.Range(1, 100) returns) means a rush, after 2 jumps 26–99
                // (74 of 99), and 0 or 3+ jumps always rush. From the middle point it always
                // jumps.
                if (i == 0 || i == 2)
                {
                    switch (jumps)
                    {
                        case 1:
                            random = Random.Range(1, 100);

                            if (random > 50)
                            {
                                state = States.PrepareRushing;
                                // Setting i to 2 sends the rush to the left point first.
                                i = 2;
                            }

                            else
                            {
                                state = States.Jumping;
                                goingToJump = true;
                                facingTarget = armadillo.transform.position;
                            }
                            break;
                        case 2:
                            random = Random.Range(1, 100);

                            if (random > 25)
                            {
                                state = States.PrepareRushing;
                                i = 2;
                            }

                            else
                            {
                                state = States.Jumping;
                                goingToJump = true;
                                facingTarget = armadillo.transform.position;
                            }
                            break;
                        default:

                            state = States.PrepareRushing;
                            i = 2;
                            break;
                    }
                }

                else
                {
                    state = States.Jumping;
                    goingToJump = true;
                    facingTarget = armadillo.transform.position;
                }
            }

            else if (distanceToPlayer < 6.2f && !goingToJump && armadillo.GetComponent<PlayerC>().grounded && state == States.MakingChoice && punched)
            {
                // Punches happen only between timed moves, when the player is grounded within 6.2
                // units, no jump is pending and punched is set.
                state = States.Punching;
            }

            // Moving out of range sets punched again, allowing the next punch.
            if (distanceToPlayer > 6.2f)
            {
                punched = true;
            }
        }       
    }

    void Jumping()
    {
        // Landing after take-off (goingToJump already cleared) returns to MakingChoice and allows
        // the next jump.
        if (!goingToJump && ground.Grounded)
        {
            jumped = false;
            state = States.MakingChoice;
        }

        // goingToJump drops as soon as the body is airborne, so the point selection below stops
        // during the flight.
        if (!ground.Grounded)
        {
            goingToJump = false;
        }
        //points[0] - right points[2] - left
        if (goingToJump)
        {
            // The nearest point within 100 units becomes the take-off point; a point farther than
            // that is never chosen.
            float distanceTemp = 100;

            //CHOOSING JUMPING POINT
            for (int j = 0; j < points.Length; j++)
            {
                float dist = Vector3.Distance(transform.position, points[j].transform.position);

                if (dist < distanceTemp)
                {
                    distanceTemp = dist;
                    i = j;
                }
            }

            // The take-off point sets direction and landing point: from 0 (right) jump left to 1,
            // from 2 (left) jump right to 1, and from 1 toward the player, to 0 if the player is
            // to the right and to 2 otherwise.
            switch (i)
            {
                case 0:
                    direction = 1;
                    i = 1;
                    break;
                case 1:
                    if (transform.position.x < armadillo.transform.position.x)
                    {
                        direction = -1;
                        i = 0;
                    }

                    else
                    {
                        direction = 1;
                        i = 2;
                    }
                    break;
                case 2:
                    direction = -1;
                    i = 1;
                    break;
            }

            // The timer is reset on every frame before take-off, so MakeChoice waits a full
            // timerAmount after landing.
            timer = timerAmount;

            // jumpT is triggered once per jump; the impulse itself is applied in Jump.
            if (ground.Grounded && state == States.Jumping && !jumped)
            {
                animator.SetTrigger("jumpT");
                jumped = true;
            }
        }
    }

    void Jump() //Jump, animation event
    {
        // In Tree the leap always goes toward +x: (1.25, 3.25)·9 = (11.25, 29.25).
        if (state == States.Tree)
        {
            rigidb.AddForce(new Vector2(1.25f, 3.25f) * 9, ForceMode2D.Impulse);
        }

        else
        {
            // Lifts the body 0.1 units before the hop; the impulse is (-1.25·direction, 1.5)·10,
            // so direction -1 gives (12.5, 15), and each hop adds to jumps.
            transform.position = new Vector3(transform.position.x, transform.position.y + 0.1f);
            rigidb.isKinematic = true;
            rigidb.isKinematic = false;
            rigidb.AddForce(new Vector2(-1.25f * direction, 1.5f) * 10, ForceMode2D.Impulse);
            jumps++;
        }
    }

    void Punching()
    {
        // Punch sets the state back to MakingChoice before its first yield, so this state lasts
        // one frame and starts one coroutine; resetting the timer makes the next timed move wait a
        // full period.
        StartCoroutine("Punch", 1);
        timer = timerAmount;
    }

    IEnumerator Punch(float seconds)
    {
        punched = false;
        facingTarget = armadillo.transform.position;     
        // The body stays kinematic for the given seconds so forces do not move it during the
        // attack.
        rigidb.isKinematic = true;
        animator.SetTrigger("attack");
        state = States.MakingChoice;
        yield return new WaitForSeconds(seconds);
        rigidb.isKinematic = false;
    }

    //Rushing
    void GoRush()
    {
        // Holds the boss in PrepareRushing facing the left point; the rush begins only when
        // Rushing is invoked, since Rushing sets the state itself.
        animator.SetBool("goRush", true);
        facingTarget = points[2].transform.position;
    }

    void Rushing()
    {
        state = States.Rushing;
        animator.SetBool("goRush", false);
        animator.SetFloat("charge", 1);
        distanceToRight = Vector3.Distance(transform.position, points[0].transform.position);
        distanceToLeft = Vector3.Distance(transform.position, points[2].transform.position);

        // Moves at twice speed, 16 units per second with the default; i is 2 on the outward leg
        // and 0 on the return.
        transform.position =
                Vector3.MoveTowards(transform.position,
                new Vector3(points[i].transform.position.x, transform.position.y), speed * 2 * Time.deltaTime);

        // Reaching the left point turns the rush back toward points[0].
        if (distanceToLeft < 1)
        {
            facingTarget = points[0].transform.position;
            i = 0;
        }

        // Arriving at the right point on the return leg starts the tree jump; Tree then waits for
        // a strike.
        if (distanceToRight < 1 && i == 0)
        {
            facingTarget = bossSpot.transform.position;
            state = States.Tree;
            animator.SetTrigger("jumpT");
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // Reaching the branch spot while in Tree parks the boss there; the spot's hit flag is
        // cleared so only a later strike counts.
        if (col.gameObject == bossSpot.gameObject && state == States.Tree)
        {
            bossSpot.hit = false;
            JumpToBranch();
        }
    }

    void JumpToBranch()
    {      
        transform.position = bossSpot.transform.position;       
        animator.SetFloat("charge", 0);
        // Opens a 5-second window in which a strike on the spot knocks the boss down.
        invincible = false;
        StartCoroutine("VulnerableFor", 5f);
        facingTarget = armadillo.transform.position;
    }


    IEnumerator VulnerableFor(float seconds)
    {
        yield return new WaitForSeconds(seconds);

        // If the window ends while the boss is still in the tree or fainted, it returns to
        // LeaveTree with a 1-second delay and its jump count reset; invincibility and layer
        // collisions are restored whenever the coroutine completes.
        if (state == States.Tree || state == States.Fainted)
        {
            state = States.LeaveTree;
            animator.SetBool("fainted", false);
            timer = 1;
            jumps = 0;
        }

        invincible = true;
        Physics2D.IgnoreLayerCollision(10, 15, false);
    }

    void Tree()
    {
        if (bossSpot.hit == true)
        {
            // Collisions between layers 10 and 15 stay off until the faint ends through
            // VulnerableFor or a hit.
            Physics2D.IgnoreLayerCollision(10, 15, true);
            animator.SetBool("fainted", true);
            jumps = 0;          
            StopCoroutine("VulnerableFor");
            state = States.Fainted;
            // Placed below the spot's centre by half the height of the spot's collider.
            transform.position = new Vector3(bossSpot.transform.position.x, bossSpot.transform.position.y - bossSpot.GetComponent<Collider2D>().bounds.extents.y);
            // The 5-second window is replaced by an 8-second faint.
            StartCoroutine("VulnerableFor", 8f);
            bossSpot.hit = false;
        }
    }

    void Fainted()
    {
        // hit is never set to true in this class; a hit while fainted ends the faint early, spawns
        // collectibles at the fixed world position (124, -35) and plays clip 0 at pitch 1.2.
        if (hit == true)
        {
            Instantiate(collectibles, new Vector3(124, -35, 0), Quaternion.identity);
            StopCoroutine("VulnerableFor");
            aS.pitch = 1.2f;
            PlaySound(0);
            state = States.LeaveTree;
            invincible = true;
            hit = false;
            animator.SetBool("fainted", false);
            timer = 1;
            Physics2D.IgnoreLayerCollision(10, 15, false);
        }
    }

    void PlaySound(int i)
    {
        // i must be a valid index into aClips.
        aS.PlayOneShot(aClips[i]);
    }
}
