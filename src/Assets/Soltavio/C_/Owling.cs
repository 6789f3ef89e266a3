using UnityEngine;

/// <summary>
/// Controls an owling's behaviour as it chases the player a few times before it dies
/// </summary>
public class Owling : MonoBehaviour
{

	/// <summary>
	/// the player's position and object information
	/// </summary>
    Transform player;
	/// <summary>
	/// distance from bound to player
	/// </summary>
    float boundDist;
	/// <summary>
	/// the distance the owling has to go
	/// </summary>
    float yTarget;
	/// <summary>
	/// distance from player to mother owling which is used to give x target
	/// </summary>
    float xTarget;
	/// <summary>
	/// the max and min y used to calculate alt sides of the attack
	/// </summary>
    float minY;
    float maxY;
	/// <summary>
	/// distance from bound and distance from player to the mother owling, which is then used to set first and third position in relation to player
	/// </summary>
    float x;
	/// <summary>
	/// movement speed
	/// </summary>
    float speed;
	/// <summary>
	/// kills the owling after 10 seconds
	/// </summary>
    float timer;
	/// <summary>
	/// target position
	/// </summary>
    Vector3 targetV;
	/// <summary>
	/// true if ascending
	/// </summary>
    bool ascending;
	/// <summary>
	/// true if not dead
	/// </summary>
    bool alive;
	/// <summary>
	/// particle system handler to destroy object once particles are made
	/// </summary>
    ParticleSystem pS;

	/// <summary>
	/// initializes variables.
	/// </summary>
    void Start()
    {
        alive = true;
        timer = 10f;
        player = GameObject.FindGameObjectWithTag("Armadillo").transform; 
        pS = GetComponentInChildren<ParticleSystem>();
        // Bounce limits are 7 units above and below the player at spawn time.
        minY = player.position.y - 7;
        maxY = player.position.y + 7;

        // Integer Random.Range excludes 2, giving 0 or 1 with equal chance.
        int descendOrAscend = Random.Range(0, 2);


        if (descendOrAscend == 0) //pick max or min throughout a bound based on descending or ascending
        {
            ascending = false;
            yTarget = minY;
        }
        else
        {
            ascending = true;
            yTarget = maxY;
        }

        // The first target is directly above or below the player.
        xTarget = player.position.x; //target point is the player's position

        targetV = new Vector3(xTarget, yTarget); //set the target vector as a distance away from player

    }

	/// <summary>
	/// if owling is alive, move it towards the player, make it act across the limits, overlfy with bounces
	/// </summary>
    void Update()
    {
        if (alive)
        {
            timer -= Time.deltaTime;

            // The owling has a 10 s lifetime.
            if (timer < 0) //kill the owling if behind time
            {
                Death();
                // Clearing alive stops Update. The object is destroyed 2 s after Death.
                alive = false;
            }


            boundDist = Vector3.Distance(transform.position, targetV);  //the distance between the target vector and the position
            // Within 1 unit of the target, the owling retargets using the player's current
            // position.
            if (boundDist < 1)
            {
                minY = player.position.y - 7; //update the alt points the owling should go through in case the player moves
                maxY = player.position.y + 7;
                // Requires a FacePlayer component and an AudioSource on the owling.
                GetComponent<FacePlayer>().TurnToFace(); //face the player
                GetComponent<AudioSource>().Play(); //play vulture noises
                if (!ascending) //if finished bound and going down, go up
                {
                    yTarget = maxY;
                    // Mirrors across the player. With the owling at x 12 and the player at x 10, x
                    // is 2 and the next target x is 8.
                    x = transform.position.x - player.position.x;
                    xTarget = player.position.x - x;
                    targetV = new Vector3(xTarget, yTarget);

                    ascending = true;
                }
                else
                {
					yTarget = minY; //opposite of up 
                    x = transform.position.x - player.position.x;
                    xTarget = player.position.x - x;
                    targetV = new Vector3(xTarget, yTarget);
                    ascending = false;

                }

            }
            // Step per frame is 2 × distance × deltaTime, capped at 0.5. At 14 units away and
            // deltaTime 0.016 that is 0.448, so it slows near the target.
            speed = Mathf.Clamp((2 * boundDist) * Time.deltaTime, 0, 0.5f); //the farther away it is from the owling the faster it goes.
            transform.position = Vector3.MoveTowards(transform.position, targetV, speed); // move the owling
        }
    }

	/// <summary>
	/// if the owling rams the enemy, it flys the enemy and destroys itself
	/// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if(col.gameObject == player.gameObject) //if touching player
        {
            alive = false;
            // The knockback points away from the owling: -1 when the player is on its left.
            float x = 1;
            if (player.position.x < transform.position.x)
            {
                x = -1;
            }
            Vector2 force = new Vector2(x, 0.5f); //set diagonal vector
            player.GetComponent<PlayerC>().Detach(); //detach in case it was on wall
            player.position = new Vector2(player.position.x, player.position.y + 0.1f); //counteract bug on ground
            player.GetComponent<Rigidbody2D>().isKinematic = true; //reset's player's vel
            player.GetComponent<Rigidbody2D>().isKinematic = false;
            // Started by name, so PlayerC must have a coroutine method named TimedBounce.
            player.GetComponent<PlayerC>().StartCoroutine("TimedBounce"); //timed bounce remove control during hit
            // The impulse is (±20, 10).
            player.GetComponent<Rigidbody2D>().AddForce(force * 20, ForceMode2D.Impulse); //force towards direction
            Death(); //die
        }
    }

    /// <summary>
    /// Activates paricle system, hides owling then delays destroy
    /// </summary>
    void Death()
    {
        // Hides the owling and disables its collider so it cannot hit twice. The 2 s Destroy delay
        // lets the particles play. MotherOwl sees the destroyed owling as null afterwards.
        GetComponent<Rigidbody2D>().isKinematic = true;
        GetComponentInChildren<CircleCollider2D>().enabled = false;
        GetComponentInChildren<SpriteRenderer>().enabled = false;
        pS.Play();
        Destroy(gameObject, 2f);
    }
}
