using UnityEngine;
using System.Collections;

/// <summary>
/// Runs a cave spider enemy as a state machine driven from Update. It idles, jumps sideways and
/// lands, and after numberOfJumps jumps it reverses direction and spits acid. The done flag keeps
/// each state from starting its timed coroutine twice, and WaitFor moves Idle to Jumping or fires
/// the attack trigger in Spit. A hit reported through EnemyHit switches to Death. StartJump, Spit
/// and the two clip methods have no caller in this class.
/// </summary>
public class CaveSpider : MonoBehaviour {

    enum States { Idle, Jumping, InAir, Spit, Death};
    [SerializeField]
    States state;
    [SerializeField]
    AudioClip spit;
    [SerializeField]
    AudioClip[] jumpClip;
    AudioSource aS;
    [SerializeField]
    GameObject aB;
    bool done;
    EnemyHit hit;
    float timer;
    GameObject acidBall;
    float x;
    float direction;
    /// <summary>
    /// Horizontal factors for acid balls: a single spit picks one at random, and Death uses all
    /// four in order.
    /// </summary>
    float[] spawnLocations = new float[] { -1, -0.5f, 0.5f, 1 };
    [SerializeField]
    [Tooltip("How many times spider jumps before changing direction")]
    float numberOfJumps = 3;
    Animator animator;
    float jumpCounter;
    SetGrounded grounded;
    Rigidbody2D rigidb;

    // Use this for initialization
    void Start () {
        aS = GetComponent<AudioSource>();
        hit = GetComponent<EnemyHit>();
        direction = 1;
        animator = GetComponent<Animator>();
        grounded = GetComponent<SetGrounded>();
        rigidb = GetComponent<Rigidbody2D>();
        state = States.Idle;
        done = false;
    }
	
	// Update is called once per frame
	void Update () {
        animator.SetBool("landed", grounded.Grounded);
        // The hit flag is consumed here, and clearing done lets Death start even while an Idle or
        // Spit wait is pending. That wait then finds Death and changes nothing.
        if (hit.Hit)
        {
            done = false;
            hit.Hit = false;
            state = States.Death;
        }
        switch (state)
        {
            case States.Idle:
                Idle();
                break;
            case States.Jumping:
                Jumping();
                break;
            case States.InAir:
                InAir();
                break;
            case States.Spit:
                PrepareSpit();
                break;
            case States.Death:
                if (!done)
                {
                    StartCoroutine(Death());
                }
                break;
        }
	}

    void Idle()
    {
        // With the default of 3, Idle goes to Jumping three times, then flips direction and goes
        // to Spit once.
        if (jumpCounter >= numberOfJumps)
        {
            direction *= -1;
            state = States.Spit;
            jumpCounter = 0;
        }
        // done blocks a second wait while one is pending. It is cleared again by InAir on landing
        // or by Spit.
        if (!done && state == States.Idle)
        {
            StartCoroutine(WaitFor(1));
        }
    }

    void StartJump()
    {
        rigidb.isKinematic = true;
        rigidb.isKinematic = false;
        // The impulse is (direction, 2) * 10, which is (10, 20) to the right or (-10, 20) to the
        // left. Each call counts toward the jump limit.
        rigidb.AddForce(new Vector2(1 * direction, 2) * 10, ForceMode2D.Impulse);
        jumpCounter++;
    }

    void PrepareSpit()
    {
        if (grounded&& !done)
        {
          // After two seconds WaitFor sets the attack trigger. The state stays Spit until Spit
          // itself returns it to Idle.
          StartCoroutine(WaitFor(2));
        }
    }

    void Spit()
    {
        acidBall = Instantiate(aB, new Vector3(transform.position.x, transform.position.y - 2), Quaternion.identity) as GameObject;
        // The ball spawns 2 units below the spider. Picking -0.5, for example, gives an impulse of
        // (-7.5, 15).
        x = spawnLocations[UnityEngine.Random.Range(0, 4)];
        acidBall.GetComponent<Rigidbody2D>().AddForce(new Vector2(x, 1) * 15, ForceMode2D.Impulse);
        done = false;
        state = States.Idle;
    }

    void InAir()
    {
        if (grounded.Grounded)
        {
            animator.SetBool("jump", false);
            done = false;
            state = States.Idle;
        }
    }

    void Jumping()
    {
        animator.SetBool("jump", true);
        // Jumping only sets the animation and waits for ground contact to end. InAir then waits
        // for the landing.
        if (!grounded.Grounded)
        {
            state = States.InAir;
        }
    }

    IEnumerator WaitFor(float wait)
    {
        done = true;
        yield return new WaitForSeconds(wait);
        // The state is rechecked after the wait, because it may have changed meanwhile.
        if (state == States.Idle)
        {
            state = States.Jumping;
        }
        else if (state == States.Spit)
        {
            animator.SetTrigger("attack");
        }
    }

    IEnumerator Death()
    {
        done = true;
        GetComponentInChildren<ParticleSystem>().Play();
        GetComponent<SpriteRenderer>().enabled = false;
        GetComponent<BoxCollider2D>().enabled = false;
        rigidb.isKinematic = true;
        // Sprays four balls with impulses from (-15, 15) to (15, 15). The object is deactivated
        // one second after its sprite and collider are hidden.
        int i = 0;
        while (i < 4)
        {
            acidBall = Instantiate(aB, new Vector3(transform.position.x, transform.position.y - 2), Quaternion.identity) as GameObject;
            x = spawnLocations[i];
            acidBall.GetComponent<Rigidbody2D>().AddForce(new Vector2(x, 1) * 15, ForceMode2D.Impulse);
            i++;
        }
        yield return new WaitForSeconds(1);
        gameObject.SetActive(false);
    }

    void JumpClip()
    {
        aS.PlayOneShot(jumpClip[UnityEngine.Random.Range(0, jumpClip.Length)]);
    }

    void SpitClip()
    {
        aS.PlayOneShot(spit);
    }
}
