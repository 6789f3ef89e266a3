using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Controls the behaviour of the mountain goat enemy
/// </summary>
public class MountainGoat : MonoBehaviour
{
	/// <summary>
	/// All possible states
	/// </summary>
    enum EnemyState
    {
        Patrol, 
        Chase, 
        GivenUp,
        PrepareCharge,
        Death
    }
	/// <summary>
	/// dashes into the player instead of chasing
	/// </summary>
	[SerializeField]
	bool aimlessRun;
	/// <summary>
	/// the current state
	/// </summary>
	[SerializeField]
    EnemyState currentState;
	/// <summary>
	/// the position at which it starts, decides patrol distance
	/// </summary>
    Vector3 startPos;
	/// <summary>
	/// target position of the last known player position
	/// </summary>
    Vector3 lastSeen;
	/// <summary>
	/// distance from the start used to create the max position
	/// </summary>
    float maxDistance;
	/// <summary>
	/// distance from the start used to create the min position
	/// </summary>
    float minDistance;
    /// <summary>
    /// Scratch value used only by Attack to hold the magnitude of forceVector.x.
    /// </summary>
    private float tmp;
	/// <summary>
	/// specifies the amount of force applied to the player when attacked
	/// </summary>
    [SerializeField]
    private float force;
    Vector3 targetVector; //the position at which going
    public float distance; //the amount of distance from minDistance to maxDistance
    public float move; //the amount of units per second moved during patrol
    public float chaseSpeed; //the amount of units per second moved during chase
    public float giveUpSpeed; //the amount of units per second moved during the give up phase
    float target; //the actual target position
    RaycastHit2D playerSeen; //the raycast used to look for player
    public LayerMask playerMask; //the layers with which the raycast should interact
    GameObject player; //the player game object
    DeathScript ds; //death script of the player
    [HideInInspector]
    public int hp; //hit points of the enemy, used to control death
    [HideInInspector]
    public bool invulnerable; //true when the enemy can't be hurt
    Vector2 moveV; //aimless run speed targets
    /// <summary>
    /// Attack only changes the sign of x. Scaled by force, the impulse is (±force, force).
    /// </summary>
    private Vector2 forceVector = new Vector2(1, 1); 
    [SerializeField]
    private BoxCollider2D headCollider; //the headCollider of the enemy
    Animator animator; //animator of the enemy
    private CharacterSoundScript soundScript; //the sound module
    private SetGrounded grounded; //the script controlling if the enemy is grounded
    float facing = 1; // where the enemy is facing
    /// <summary>
    /// Wind-up countdown for PrepareCharge; it is put back to 3 when the charge starts.
    /// </summary>
    private float timer = 3f; //the timer used in conjunction with PrepareCharge
    bool facingRight = true; //true if the enemy is facing right

    /// <summary>
    /// initializes many variables and then sets the enemy behaviour to patrol
    /// </summary>
    void Start()
    {
        grounded = GetComponent<SetGrounded>();
        player = GameObject.FindGameObjectWithTag("Armadillo");
        animator = GetComponent<Animator>();
        soundScript = GetComponent<CharacterSoundScript>();
        invulnerable = false;
        startPos = transform.position;
        hp = 1;
        currentState = EnemyState.Patrol;
        // Patrol bounds are symmetric around the spawn x. For example, start x 10 with distance 4
        // gives 6 to 14, and the goat first heads to 14.
        minDistance = startPos.x - distance;
        maxDistance = startPos.x + distance;
        target = maxDistance;
        facing = 1;
    }

    /// <summary>
    /// controls behaviour and state changes
    /// </summary>
    void Update()
    {

        // Per-frame displacement of 15 units per second along the facing sign, used only by the
        // aimless run. The z is dropped by the conversion to Vector2.
        moveV = new Vector3(15f * facing, 0, 0) * Time.deltaTime; //set the velocity to move towards for aimless run

        switch(currentState)
        {
		// executes the state the enemy is in (as can be seen by the enum types
            case EnemyState.Patrol:
                Patrol();
                break;
            case EnemyState.Chase:
                Chase();
                break;
            case EnemyState.GivenUp:
                GiveUp();
                break;
            case EnemyState.PrepareCharge:
                PrepareCharge();
                break;
            case EnemyState.Death:
                Dying();
                break;

        }

        // While the player's hp is below 1, the goat is forced back to Patrol every frame. The
        // cleared hit means LookForPlayer cannot start a charge.
        if (player.GetComponent<DeathScript>().hp < 1)
        {
            currentState = EnemyState.Patrol;
            playerSeen = new RaycastHit2D();
            animator.SetBool("playerSeen", false);
            animator.SetBool("prepare", false);
            // Undoes the kinematic freeze set by PrepareCharge in case the player died during a
            // wind-up.
            GetComponent<Rigidbody2D>().isKinematic = false;
        }
        else
        {
		// shoot a raycast to all objects in the vector it is being shot towards (vector's length is 15f, and it is shot to the direction the enemy is facing
			playerSeen = Physics2D.Raycast(transform.position, transform.right * facing, 15f, playerMask);

		// render debug
			Debug.DrawRay(transform.position, transform.right * 15 * facing, Color.red, 1f);
        }
     
        // Checked after the state dispatch, so Death behaviour starts on the next frame.
        if (hp <= 0) //death in any state if it has no hp
        {
            currentState = EnemyState.Death;
        }

    }

    /// <summary>
    /// used in the patrol state of the mountain goat
    /// </summary>
    void Patrol()
    {
        targetVector = new Vector3(target, transform.position.y); //set the target vector, which constantly updates

        if (currentState == EnemyState.Patrol) //Patrol: the enemy is not seeing the player, or is in a situation where chase is never allowed (ex: giving up etc)
        {
            // Death disables this collider, and a reactivated goat comes back in Patrol, so it is
            // re-enabled here.
            if (!GetComponent<BoxCollider2D>().enabled) //enable the enemy hitbox if disabled
            {
                GetComponent<BoxCollider2D>().enabled = true;
            }
            transform.position = Vector3.MoveTowards(transform.position, targetVector, move * Time.deltaTime); //transforms position to targetVector by move * deltaTime

            // The facing check makes the flip happen once per bound. FaceLeft/FaceRight also
            // retarget to the opposite bound.
            if(transform.position.x >= maxDistance && facingRight) //if bounces maximum position fact left
            {
                FaceLeft();
            }
            if(transform.position.x <= minDistance && !facingRight) //if bounces minimum position fact right
            {
                FaceRight();
            }
			//if player is seen, decide it is to the right: if yes: move right, if to left: move left
            LookForPlayer();
        }

    }

    /// <summary>
    /// runs and attacks the player
    /// </summary>
    void Chase()
    {
        GetComponent<Rigidbody2D>().isKinematic = false; //the enemy's rigidbody is interacting with the tiles
        if (currentState == EnemyState.Chase)
        {
            animator.SetBool("playerSeen", true); //switches run animation ON
            if (!aimlessRun)
            { //if not doing aimlessRun - the player has been well seen, is tracked by lastSeen (live tracking which changes the actual lastSeen position every frame player is seen)
                // Only x is chased; y is kept so the goat stays on its line.
                transform.position = Vector3.MoveTowards(transform.position, new Vector3(lastSeen.x, transform.position.y), chaseSpeed * Time.deltaTime); //move towards the player
                // MoveTowards lands exactly on the target once it is within one step, so exact
                // equality is reachable. Losing sight mid-run still continues to the last point
                // first.
                if (transform.position.x == lastSeen.x && !playerSeen) //if enemy reaches lastSeen position and doesn't see the player
                { 
                    currentState = EnemyState.GivenUp; //give up chasing
                }
                else if (playerSeen)
                {
                    lastSeen = playerSeen.point; //updates lastSeen to the target the raycast sees
                }
            }
            else
            {
                // The aimless run ignores lastSeen and never gives up by itself. It leaves Chase
                // only through the Respawn trigger, the player's death or hp reaching 0.
                transform.Translate(moveV);
            }
        }
    }

    /// <summary>
    /// give up on the chase
    /// </summary>
    void GiveUp()
    {
		// if you passed the position you first were at, give up by turning around
        if (transform.position.x >= startPos.x && facingRight)
        {
            // Turns the goat to face its spawn point before walking back to it.
            FaceLeft();
        }
        if (transform.position.x <= startPos.x && !facingRight)
        {
            FaceRight();
        }

        animator.SetBool("playerSeen", false); //stop the running animation
        transform.position = Vector3.MoveTowards(transform.position, new Vector3(startPos.x, transform.position.y), giveUpSpeed * Time.deltaTime);
        //move towards the start position of the enemy as that is what it sees as the default patrol position

        if (transform.position.x == startPos.x && !playerSeen)
        {
            // Patrol resumes only at exactly the spawn x with the player unseen. target keeps the
            // bound chosen by the last flip.
            currentState = EnemyState.Patrol; 
        }


        // May switch to PrepareCharge before the goat reaches its spawn point.
        LookForPlayer(); //look for player if he gets close before reaching the patrol
    }

    /// <summary>
    /// prepares to charge at the player, hesitance a bit with a wind up animation transition from walking to running
    /// </summary>
    void PrepareCharge()
    {
        // Kinematic during the wind-up so physics does not push the goat. Chase switches it back.
        GetComponent<Rigidbody2D>().isKinematic = true; //freeze the rigidbody interactions with the tilemap
        if (currentState == EnemyState.PrepareCharge) //in case the player goes invulnerable or for other reason the state is suddenly no longer prepareCharge, the code in here stops as well as it is no longer valid
        {
            animator.SetBool("prepare", true); //animation start
            timer -= Time.deltaTime; //decrement timer
            // OnCollisionEnter2D sets the timer to 0, so the next frame drops it below 0 and the
            // charge starts at once.
            if (timer < 0) //if timer reaches 0 start charging and decrease timer by delta again (this wait happens in the run which is solely on the animator to make specific timings happen. Only indirect time modif in unity would make the running animation go out of sync perhaps
            {
                currentState = EnemyState.Chase;
                timer = 3;
                animator.SetBool("prepare", false);
            }
        }
    }

    /// <summary>
    /// controls the death of the enemy (is on update)
    /// </summary>
    void Dying()
    {
        if (currentState == EnemyState.Death) //specific to death as it is an update function
        {
            StartCoroutine(Death());
        }
    }

    /// <summary>
    /// fact left
    /// </summary>
    public void FaceLeft()
    {
        target = minDistance;
        // Negates the current scale unconditionally, so callers must only call this while facing
        // right.
        transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
        facingRight = !facingRight;
        // facing mirrors facingRight as +1 or -1, and drives the ray direction and moveV.
        facing *= -1; 

    }

    /// <summary>
    /// fact right
    /// </summary>
    public void FaceRight()
    {
        target = maxDistance;
        transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
        facingRight = !facingRight;
        facing *= -1; 

    }

    /// <summary>
    /// death coroutine
    /// </summary>
    /// <returns>waitForSeconds(1.5)</returns>
    IEnumerator Death()
    {
        GetComponent<BoxCollider2D>().enabled = false;
        yield return new WaitForSeconds(1.5f);
        gameObject.SetActive(false);
        currentState = EnemyState.Patrol;
        hp = 1;


    }

    /// <summary>
    /// if the goat runs into the player, it attacks him
    /// </summary>
    /// <param name="col">collider the goat collided with</param>
    void OnTriggerStay2D(Collider2D col)
    {
        if (col.gameObject == player && currentState == EnemyState.Chase) //if goat touched player directly during chase
        {
            Attack(); //attack
            if (aimlessRun)
            {
                headCollider.enabled = false; //disable headCollider if it is an aimless run, often eviting fatal collisions with the player since he already knows where he is going and might be at the mercy of the first headCollider hit
            }
        }
        // Touching an object tagged Respawn sends the goat back to Patrol from any state.
        if (col.gameObject.tag == "Respawn")
        {
            currentState = EnemyState.Patrol;
        }
    }

    /// <summary>
    /// flips the goat regardless of position when landing on player.
    /// </summary>
    /// <param name="col">player</param>
    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject == player) //if collided with player
        {
            lastSeen = player.transform.position; //chase where the player is

            if (transform.position.x >= player.transform.position.x && facingRight) //if player is to left
            {
                // These flips mirror FaceLeft/FaceRight but leave the patrol target unchanged.
                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z); //face left
                facingRight = !facingRight; //facingright toggled
                facing *= -1; 
            }
            else if (transform.position.x <= player.transform.position.x && !facingRight) //if player is to the right
            {
                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z); //face right
                facingRight = !facingRight;
                facing *= -1;
            }
            if (currentState == EnemyState.PrepareCharge) //this portion has to do with dealing with collision while waiting for the charge (start)
            {
                // Cuts the wind-up short instead of switching state, so the charge still goes
                // through PrepareCharge's exit.
                timer = 0f; //if in prepareState, a collision makes the wait time for the charge

            }
            else //(end)
            {
                currentState = EnemyState.Chase; //chase when collides with player
            }
            if (aimlessRun)
            {
                // The aimless variant charges on contact even from a wind-up and fires the charge
                // trigger.
                currentState = EnemyState.Chase;
                animator.SetTrigger("charge");
            }
        }
    }

    /// <summary>
    /// in case of attack, handles the sound and the force on the player
    /// </summary>
    public void Attack()
    {
        // Clip indices used by this class are 0-2, 3-4 and 5-6, so soundScript.audioClips needs at
        // least 7 entries.
        soundScript.PlaySound(soundScript.audioClips[Random.Range(3, 5)]); //plays ram sound
        // Keeps the magnitude and sets the sign away from the goat. A player to the right gets +x.
        tmp = Mathf.Abs(forceVector.x); //gets the force in x (tmp)
        if (player.transform.position.x > transform.position.x) //if player is to the right
        {
            forceVector = new Vector2(tmp, forceVector.y); //gets the force vector (in positive instead of using rawforce has to match the force world vector) in reference to the direction of the momentum (ex: if the force.x is positive but the goat charged from the left side, it would reverse the force as well and thus only tmp as force for x instead of force
        }
        else
        {
            forceVector = new Vector2(-tmp, forceVector.y);
        }
        // The 2-unit lift comes before the kinematic toggle and the impulse. The impulse is
        // applied only after the body is switched back to dynamic.
        player.transform.position = new Vector3(player.transform.position.x, player.transform.position.y + 2, player.transform.position.z); //sets the player position to a little above to avoid touching terrain
        player.GetComponent<PlayerC>().grounded = false; //starts forced loop
        player.GetComponent<Rigidbody2D>().isKinematic = true; //resets player's velocity in case of bugs etc
        player.GetComponent<Rigidbody2D>().isKinematic = false;
        player.GetComponent<PlayerC>().bounced = true;
        // With force 10, a player on the left receives an impulse of (-10, 10).
        player.GetComponent<Rigidbody2D>().AddForce(forceVector * force, ForceMode2D.Impulse); //forcemode impulse shoots up and flys onwards
    }

	/// <summary>
	/// in case of prepare charge state, decides which sound to play
	/// </summary>
    void PrepareChargeClip()
    {
		soundScript.PlaySound(soundScript.audioClips[Random.Range(0,3)]);
    }

	/// <summary>
	/// if playerIsSeen, activate prepare charge state
	/// </summary>
    void LookForPlayer()
    {

        // Only a grounded goat reacts to a sighting, so an airborne goat keeps its current state.
        if (playerSeen && grounded.Grounded)
        {
            soundScript.PlaySound(soundScript.audioClips[Random.Range(5, 7)]);
            lastSeen = playerSeen.point;

            if (playerSeen.point.x > transform.position.x) //decide direction based on where the player is
            {
                // Facing is set absolutely from the hit point using Abs, unlike the toggling flips
                // elsewhere.
                transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
                facingRight = true;
                facing = 1;
            }
            else
            {
                transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x) * -1, transform.localScale.y, transform.localScale.z);
                facingRight = false;
                facing = -1;
            }

            currentState = EnemyState.PrepareCharge;
        }
    }


    /// <summary>
    /// go back to patrol if reset button is on
    /// </summary>
    void OnDisable()
    {
        // Deactivation, including the end of Death, always leaves the goat in Patrol for its next
        // activation.
        currentState = EnemyState.Patrol;
    }
}
