using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// controls the behaviour of the Opossum Enemy. Points refer to start, middleLeft, middleRight, endRight
/// </summary>
public class Opossum : MonoBehaviour
{
	/// <summary>
	/// Opossum states
	/// </summary>
    enum oState
    {
        Patrol,
        Turn,
        Chase,
        GiveUp,
        Return,
        Dead
    }

    /// <summary>
    /// current state
    /// </summary>
    [SerializeField]
    private oState state;
    /// <summary>
    /// distance from start to point 2 and 3
    /// </summary>
    [SerializeField]
    private float roamDistance = 5f;
    /// <summary>
    /// movement speed during the roam state
    /// </summary>
    [SerializeField]
    private float roamSpeed = 10f;
    /// <summary>
    /// attack instead of roam when the player is at a distance under or equal to chaseDistance
    /// </summary>
    [SerializeField]
    private float chaseDistance = 5f;
    /// <summary>
    /// speed of movement during the chase state
    /// </summary>
    [SerializeField]
    private float chaseSpeed = 10f;
    /// <summary>
    /// animator
    /// </summary>
    [SerializeField]
    private Animator animator;
    /// <summary>
    /// start position, determines patrolling bounds
    /// </summary>
    private Vector3 startPos;
    /// <summary>
    /// the position at which the player was last seen in
    /// </summary>
    private Vector3 chase;
    /// <summary>
    /// true if moving towards point 3, false if moving towards point 2.
    /// </summary>
    public bool moveRight;
    /// <summary>
    /// true if moving and has reached the target point with tolerance (frame rate was causing point reaching failing because slightly off)
    /// </summary>
    public bool pointReached;
    /// <summary>
    /// destination vector for chase or patrol
    /// </summary>
    private float move;
    /// <summary>
    /// which pos is facing
    /// </summary>
    private int facing;
    /// <summary>
    /// true if player is seen but unreachable
    /// </summary>
    public bool giveUp;
    /// <summary>
    /// raycast, mainly playerUsed, to detect player
    /// </summary>
    private RaycastHit2D hit;
    /// <summary>
    /// layer with which the raycast should interact to find player
    /// </summary>
    [SerializeField]
    LayerMask player;
    /// <summary>
	/// handles death change of behaviour through hitEnemy (when the player gets too close)
    /// </summary>
    EnemyHit hitScript;
    /// <summary>
    /// sound module
    /// </summary>
    CharacterSoundScript cSound;

    /// <summary>
    /// sets state to patrol, start position etc
    /// </summary>
    void Start()
    {
        state = oState.Patrol;
        startPos = transform.position;
        moveRight = true;
        facing = 1;
        hitScript = GetComponent<EnemyHit>();
        cSound = GetComponent<CharacterSoundScript>();
    }

	/// <summary>
	/// handles the player ramming the enemy and executes the logic
	/// </summary>
    void Update()
    {

        // A ram is ignored while chasing or already dead.
        if (hitScript.Hit && state != oState.Chase && state != oState.Dead) //if player rams the opossum and the enemy is not dead and not chasing, it has to die
        {
            state = oState.Dead;
            // A single upward impulse of 10, because the state is Dead from the next frame on.
            GetComponent<Rigidbody2D>().AddForce(Vector2.up * 10, ForceMode2D.Impulse);
            StartCoroutine(Death());
            animator.SetTrigger("dead");
        }
        else
        {
            // Runs whenever the death branch is not taken, so a hit during Chase is discarded
            // rather than stored.
            hitScript.Hit = false;
        }
        
        HandleStates();

    }

    /// <summary>
    /// patrol between two points
    /// </summary>
    void Patrol()
    {


        // The sighting check comes before the move. When it switches to Chase, the pointReached
        // check below fails and no turn starts.
        DoRaycast(); //cast a ray to see if the player is present
        if (hit)
        {
            cSound.PlaySound(cSound.audioClips[0]);
            state = oState.Chase; //if player is seen, become aggressive
            // The chase is anchored at the opossum's own position. At x 3 with chaseDistance 5,
            // moving right, it runs to x 8.
            chase = transform.position; //the last seen position is the current position on the line
        }

        if (moveRight)
        {
            // Patrol bounds are startPos.x ± roamDistance; the default 5 gives start-5 to start+5.
            Vector3 target = new Vector3(startPos.x + roamDistance, transform.position.y); //destination position
            pointReached = MoveToPoint(target, roamSpeed); //bool based on presence or not at destination on the line
            if (pointReached && state == oState.Patrol) //if reached point 3 and can go back to roam state, then turn
            {
                state = oState.Turn; 
                StartCoroutine(Turn(false)); //bool true makes it end up at point 3 (to the right)
            }
        }
        else
        {
            Vector3 target = new Vector3(startPos.x - roamDistance, transform.position.y);
            pointReached = MoveToPoint(target, roamSpeed);
            if (pointReached && state == oState.Patrol)
            {
                state = oState.Turn;
                StartCoroutine(Turn(true)); //bool false makes it end up at point 2 (to the left)
            }
        }
    }

    /// <summary>
    /// turning animation between patrols and after chase
    /// </summary>
    /// <param name="right">the bool is used as direction for the next patrol</param>
    /// <returns>turning is a 2 sec direction reversing window</returns>
    IEnumerator Turn(bool right)
    {
        animator.SetBool("turning", true);
        // During this 2 s wait HandleStates runs Turn(), which can cancel this coroutine by
        // stopping all coroutines.
        yield return new WaitForSeconds(2f);
        moveRight = right; //after the wait, begin the next patrol in the direction specified in turn
        // The two-argument Vector3 constructor sets scale z to 0.
        transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y); //reverse the gameobject by changing its direction
        state = oState.Patrol; //go back to patrol, as it is reversed already but needs to move now
        animator.SetBool("turning", false); //turning off
        // Clearing giveUp here lets DoRaycast see the player again only after the turn completes.
        giveUp = false; 

        if (moveRight)
        {
            // facing sets the ray direction in DoRaycast.
            facing = 1;
        }
        else
        {
            facing = -1;
        }
    }

    /// <summary>
    /// turning if gives up in chase (same as other turn except it should not cast a ray otherwise it won't give up that easily)
    /// </summary>
    void Turn()
    {
        if (!giveUp)
        {
            DoRaycast();
            if (hit)
            {
                cSound.PlaySound(cSound.audioClips[0]); //play aggression yell sound
                // Stops the pending Turn coroutine so it cannot later set state back to Patrol
                // during the chase.
                StopAllCoroutines();
                animator.SetBool("turning", false);
                state = oState.Chase;
                chase = transform.position;
            }
        }
    }

    /// <summary>
    /// Initiates the rush towards the player if player is seen. Otherwise it is the same as roam but with chaseSpeed speed value and attack animation
    /// </summary>
    void Chase()
    {
        DoRaycast(); //check if player is present
        animator.SetBool("attack", true); //attack animation w getup included
        if (hit) //if player is seen
        {
            // The chase keeps the patrol direction and ends chaseDistance past the point where the
            // player was spotted.
            if (moveRight) //from where the chase started, continue for the specified distance, first in the direction you saw him depending on what the last seen position was when you wanted.
            {
                Vector3 target = new Vector3(chase.x + chaseDistance, transform.position.y);
                pointReached = MoveToPoint(target, chaseSpeed);
                if (pointReached && state == oState.Chase)
                {
                    // giveUp blinds DoRaycast until Turn finishes, so Turn() cannot restart the
                    // chase on the way back.
                    giveUp = true; //stop looking for player if you are supposed to go back
                    state = oState.Turn;
                    StartCoroutine(Turn(false)); //turn and go back to starting point
                    animator.SetBool("attack", false); //turning (as in turning left and right) is the same as attack so no more attack necessary
                }
            }
            else
            {
                Vector3 target = new Vector3(chase.x - chaseDistance, transform.position.y);
                pointReached = MoveToPoint(target, chaseSpeed);
                if (pointReached && state == oState.Chase)
                {
                    giveUp = true;
                    state = oState.Turn;
                    StartCoroutine(Turn(true));
                    animator.SetBool("attack", false);
                }
            }
        }
        else //if player is no longer there, continue the chase for the specified distance as well (otherwise constant chase, no need for extra updates)
        {
            // Losing sight turns without setting giveUp, so Turn() may re-acquire the player
            // during the 2 s turn.
            if (moveRight)
            {
                state = oState.Turn;
                StartCoroutine(Turn(false));
            }
            else
            {
                state = oState.Turn;
                StartCoroutine(Turn(true));
            }
            animator.SetBool("attack", false);
        }
    }


    /// <summary>
    /// Death sets the death animation and coroutine hides the opossum
    /// </summary>
    void Dead()
    {
        // Called every frame while Dead; the Death coroutine later sets hp back to 1.
        animator.SetInteger("hp", 0); //sets the ANIMATOR to death, not for this script
    }

    /// <summary>
    /// Death coroutine disables the box collider of the opossum, then waits 1.5 seconds and then it disables itself to hide it, setting it back to normal afterwards and do it again if revived
    /// </summary>
    /// <returns>waitForSeconds</returns>
    IEnumerator Death()
    {
        GetComponent<BoxCollider2D>().enabled = false;
        yield return new WaitForSeconds(1.5f);
        gameObject.SetActive(false);
        state = oState.Patrol;
        animator.SetInteger("hp", 1);
        GetComponent<BoxCollider2D>().enabled = true;
    }

    /// <summary>
    /// executes behaviour based on state
    /// </summary>
    void HandleStates()
    {
        switch (state)
        {
            case oState.Patrol:
                Patrol();
                break;
            case oState.Turn:
                Turn();
                break;
            case oState.Chase:
                Chase();
                break;
            case oState.Dead:
                Dead();
                break;
        }
    }

    /// <summary>
    /// does raycast to detect player
    /// </summary>
    void DoRaycast()
    {
        // GameManager.instance must exist before the first raycast.
        if (!GameManager.instance.invulnerable && !giveUp)
        {
            hit = Physics2D.Raycast(transform.position, Vector2.right * facing, 10f, player);
        }
        else
        {
            hit = new RaycastHit2D(); //an invulnerable or given-up player is not seen
        }
        Debug.DrawRay(transform.position, Vector3.right * 10f * facing, Color.red);
    }

    /// <summary>
    /// detects if it reached a point
    /// </summary>
    /// <param name="target">destination</param>
    /// <param name="speed">to calculate distance with tolerance</param>
    /// <returns>true if reached a point (explained in another comment)</returns>
    bool MoveToPoint(Vector3 target, float speed)
    {

        bool goTo = false;
        float distanceCalc = 0;
        
        if (!goTo) //while target not reached
        {

            // Horizontal distance only, measured before this frame's step.
            distanceCalc = Vector3.Distance(transform.position, new Vector3(target.x, transform.position.y)); //the difference to the target
            transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime); //move based on the speed


        }


        // Counts as reached within 1 unit, so a turn starts up to 1 unit short of the bound.
        if (distanceCalc < 1f)
        {
            goTo = true;
        }

        return goTo;

    }
    
    /// <summary>
    /// debug yellow line between the two points
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        // Drawn around the current position, so it matches the patrol bounds only while the
        // opossum is at startPos.
        Gizmos.DrawLine(new Vector3(transform.position.x - roamDistance, transform.position.y - 0.5f), new Vector3(transform.position.x + roamDistance, transform.position.y - 0.5f));
    }

}
