using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// controls behaviour of opossum enemies
/// </summary>
public class OpossumScript : MonoBehaviour {

	/// <summary>
	/// audio clip to play on attack
	/// </summary>
    public AudioClip attack;
	/// <summary>
	/// controls the behaviour change with enemyHit class (ex: when the player rams the opossum, it dies)
	/// </summary>
    EnemyHit hit;

    /// <summary>
    /// all possible enemy states
    /// </summary>
    enum EnemyState
    {
        Patrol, 
        Chase, 
        GivenUp,
        Turning,
        Death
    }

    /// <summary>
    /// current state
    /// </summary>
    [SerializeField]
    EnemyState currentState;
    /// <summary>
    /// position at which the opossum starts
    /// </summary>
    Vector3 startPos;
    /// <summary>
    /// the player's last seen position
    /// </summary>
    Vector3 lastSeen;
    /// <summary>
    /// distance from patrolling position to starting position in order to resume patrol correctly
    /// </summary>
    float resumePatrolDistance;
    /// <summary>
    /// parameter to calculate the maximum patrol distance from start position
    /// </summary>
    float maxDistance;
    /// <summary>
    /// same as above minimum patrol distance
    /// </summary>
    float minDistance;
    /// <summary>
    /// target position used in the patrol state
    /// </summary>
    Vector3 targetVector;
    /// <summary>
    /// true if death animation is being played
    /// </summary>
    bool dead;
    /// <summary>
    /// used to calculate minDistance and maxDistance
    /// </summary>
    public float distance;
    /// <summary>
    /// movement speed in patrol
    /// </summary>
    public float move;
    /// <summary>
    /// movement speed in chase
    /// </summary>
    public float chaseSpeed;
    /// <summary>
    /// movement speed in giveUp
    /// </summary>
    public float giveUpSpeed;
    /// <summary>
    /// target position in patrol
    /// </summary>
    float target;
    /// <summary>
    /// raycast to see the player
    /// </summary>
    RaycastHit2D playerSeen;
    /// <summary>
    /// layer with which the raycast should interact with
    /// </summary>
    public LayerMask player;
    /// <summary>
    /// for death, modifiable through hit script
    /// </summary>
    [HideInInspector]
    public int hp;
    /// <summary>
    /// true when the opossum is seeing the player (no hit if the player ramms when the opossum can see him).
    /// </summary>
    [HideInInspector]
    public bool invulnerable;
    /// <summary>
    /// animator
    /// </summary>
    public Animator animator;
	/// <summary>
	/// useless audio module
	/// </summary>
    private CharacterSoundScript soundScript;
    /// <summary>
    /// direction facing
    /// </summary>
    private float facing = 1;
    /// <summary>
    /// true if facing right
    /// </summary>
    bool facingRight = true;
    /// <summary>
    /// the raycast's length
    /// </summary>
    [SerializeField]
    private float sightLenght = 7f;
    /// <summary>
    /// timer used for turning states
    /// </summary>
    [SerializeField]
    private float timer = 1f;

    /// <summary>
    /// initializes hit, soundScript, invulnerable, startPos, hp, currentState (patrol as default), minDistance, maxDistance and target
    /// </summary>
    void Start ()
    {
        hit = GetComponent<EnemyHit>();
        soundScript = GetComponent<CharacterSoundScript>();
        invulnerable = false;
        startPos = transform.position;
        hp = 1;
        currentState = EnemyState.Patrol;
        minDistance = startPos.x - distance;
        maxDistance = startPos.x + distance;
        target = maxDistance;
    }

    /// <summary>
    /// decides the state and executes behaviour based on it
    /// </summary>
    void Update()
    {

        // Hit is not cleared in this branch. hp starts at 1, so one unhit-protected frame kills.
        // The flag is reset in Death.
        if (hit.Hit && !invulnerable) //if ever hit set hp to 0 if possible
        {
            hp--;
        }
        else
        {
            hit.Hit = false;
        }


        targetVector = new Vector3(target, transform.position.y); //set a target vector to move towards always
        // Horizontal distance to the spawn x, taken before this frame's movement, so the check in
        // GivenUp lags one frame.
        resumePatrolDistance = Vector3.Distance(new Vector3(startPos.x, transform.position.y), transform.position); //set the distance calculator for resuming patrol
        // One ray per frame feeds the Patrol and Chase checks. Its length is sightLenght, default
        // 7.
        playerSeen = Physics2D.Raycast(transform.position, transform.right * facing, sightLenght, player); //cast a ray towards the facing direction to see the player
        Debug.DrawRay(transform.position, transform.right * sightLenght * facing, Color.red, 1f * Time.deltaTime); //debug ray

        if (currentState == EnemyState.Patrol) //if in patrol
        {

            animator.SetBool("Attack", false); //attack and givenup animation off
            animator.SetBool("GiveUp", false);
            if (!GetComponent<BoxCollider2D>().enabled) //sets box collider to enabled if not already done
            {
                GetComponent<BoxCollider2D>().enabled = true;
            }
            transform.position = Vector3.MoveTowards(transform.position, targetVector, move * Time.deltaTime); //start roaming


            // At a bound the target is unchanged until FaceLeft/FaceRight, so MoveTowards holds
            // the opossum there while Turning.
            if((transform.position.x >= maxDistance && facingRight) || (transform.position.x <= minDistance && !facingRight)) //stop at max distance, go back
            {
                currentState = EnemyState.Turning;
                animator.SetBool("turning", true);
            }

            // GameManager.instance must exist. An invulnerable player is ignored.
            if (playerSeen && !GameManager.instance.invulnerable)
            {
                soundScript.PlaySound(soundScript.audioClips[0]); //aggressive sound
                lastSeen = playerSeen.point; //start chasing based on the raycast's hit point
                currentState = EnemyState.Chase;
                animator.SetBool("Attack", true); //attack anim
            }
        }

        // This block runs in the same frame that Patrol switched to Turning.
        if (currentState == EnemyState.Turning) //if there is no saw and it needs to move back
        {
            playerSeen = Physics2D.Raycast(transform.position, transform.right * facing, sightLenght, player); //check for player while turning as an alt start to the chase
            Debug.DrawRay(transform.position, transform.right * sightLenght * facing, Color.red, 1f * Time.deltaTime); //debug ray
            if (playerSeen && !GameManager.instance.invulnerable) //same as above
            {
                soundScript.PlaySound(soundScript.audioClips[0]);
                lastSeen = playerSeen.point;
                currentState = EnemyState.Chase;
                animator.SetBool("Attack", true);
            }
            // The turn lasts 1 s by default and is reset to 1 after the flip.
            timer -= Time.deltaTime;
            if (timer < 0) //after turning, set timer as it was and go back to patrol
            {
                // The flip also retargets patrol to the opposite bound.
                if (facingRight)
                {
                    FaceLeft();
                }
                else
                {
                    FaceRight();
                }

                timer = 1;

                currentState = EnemyState.Patrol;
            }
        }
        // This block runs in the same frame the chase is entered.
        if (currentState == EnemyState.Chase) //if the chase is on
        {
            // While invulnerable, a ram does not lower hp. This lasts until the give-up timer
            // ends.
            invulnerable = true; //make the enemy still not hittable
            // lastSeen is the ray's hit point, so y is followed as well as x.
            transform.position = Vector3.MoveTowards(transform.position, lastSeen, chaseSpeed * Time.deltaTime); //go toward the last seen position
            
            if (playerSeen && !GameManager.instance.invulnerable) //update last seen position
            {
                lastSeen = playerSeen.point;
            }
            else //if player is no longer seen by raycast
            {
                currentState = EnemyState.GivenUp;
                // GivenUp runs in the same frame, so deltaTime is subtracted at once from the 2 s.
                timer = 2f; //wait 2 secs for 'regroup' animation
            }
        }
        if(currentState == EnemyState.GivenUp) //if player is no longer seen
        {
            timer -= Time.deltaTime; //decrement timer

            animator.SetBool("Attack", false); //animation transition back to patrol (uses turns as they as basically the same
            animator.SetBool("GiveUp", true);
            animator.SetBool("CatchBreath", true);
            if (timer < 0) //if timer ended (2 sec) start reversing back, if turning from left to right continue, if turning from right to left, normal turn
            {
                // Faces the spawn point before walking back. Only moving right-to-left skips the
                // turning animation.
                if (transform.position.x > startPos.x && facingRight)
                {
                    FaceLeft();
                }
                else if (transform.position.x < startPos.x && !facingRight)
                {
                    animator.SetBool("turning", true);
                    FaceRight();
                }
                animator.SetBool("CatchBreath", false);
                invulnerable = false; //after the timer its no longer invulnerable
                transform.position = Vector3.MoveTowards(transform.position, new Vector3(startPos.x, transform.position.y, 0), giveUpSpeed * Time.deltaTime);  //move back to start position with give up speed
                // Patrol resumes within 1 unit of the spawn x.
                if (resumePatrolDistance < 1) //the difference between start pos and the current position is under 1
                {
                    currentState = EnemyState.Patrol; //go back to patrol
                    animator.SetBool("Attack", false); //turn off all attack, givenup and turning booleans
                    animator.SetBool("GiveUp", false);
                    animator.SetTrigger("Reset");
                    // Restores the 1 s turning duration used by the Turning block.
                    timer = 1;
                }
            }
        }

        if (hp <= 0) //when having to die
        {
            currentState = EnemyState.Death;
            // dead keeps the upward impulse to one per death. The Death coroutine clears it.
            if (!dead) //add a force jump and the dead is on so that there is only one force (prevents flying away and frog synchroniyed juming)
            {
                GetComponent<Rigidbody2D>().AddForce(Vector2.up * 5, ForceMode2D.Impulse);
                dead = true;
            }
        }
        if (currentState == EnemyState.Death) //death coroutine
        {
            StartCoroutine(Death());
        }

    }

    /// <summary>
    /// face left (mountainGoat)
    /// </summary>
    public void FaceLeft()
    {
        // Also ends the turning animation started when the bound was reached.
        animator.SetBool("turning", false);
        target = minDistance;
        transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
        facingRight = !facingRight;
        facing *= -1; 

    }

    /// <summary>
    /// face right (mountainGoat)
    /// </summary>
    public void FaceRight()
    {
        animator.SetBool("turning", false);
        target = maxDistance;
        transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
        facingRight = !facingRight;
        facing *= -1; 

    }

    /// <summary>
    /// waits 1.5 sec to disable object and reset the opossum and set it dead (to not be dying multiple times in different updates
    /// </summary>
    /// <returns>waitforseconds</returns>
    IEnumerator Death()
    {
        // The vertical flip is undone before deactivation, so a reactivated opossum is upright.
        GetComponent<SpriteRenderer>().flipY = true;
        GetComponent<BoxCollider2D>().enabled = false;
        // Passes the current hp, 0 or below, to the animator.
        animator.SetInteger("hp", hp);
        yield return new WaitForSeconds(1.5f);
        GetComponent<SpriteRenderer>().flipY = false;
        gameObject.SetActive(false);
        currentState = EnemyState.Patrol;
        hp = 1;
        dead = false;
        // Cleared so a reactivated opossum does not lose hp from the old hit.
        hit.Hit = false;
    }
}
