/*
 * Drives a boss as a per-frame state machine: it flies through points in order dropping bones,
 * then past the last point flies left while grabbable. If held for more than two seconds it rests
 * Tired at points[0], where an Armadillo collision costs one hp and restarts the attack. Lower hp
 * means more frequent and larger bone drops, and at zero hp it freezes and raises the "cutscene"
 * event. The playerDeath and playerRespawn events stop and restart it.
 */
using UnityEngine;

public class VultureBoss : MonoBehaviour {


    enum States { Stopped, Idle, Tired, AttackFlying, Flying }
    [SerializeField] States states;

    [SerializeField] Transform[] points;
    /// <summary>
    /// Index into points of the current flight target; FlyAround advances it, while
    /// ChangeToGrabbable and Reset return it to 0, so the grab pass, Idle and Tired all measure
    /// against points[0].
    /// </summary>
    [SerializeField] int p;
    [SerializeField] int boneAmount, hp;

    // Vulture move and bone
    float speed, rand, randomEffector;
    /// <summary>
    /// dist is refreshed at the top of every Update against points[p], before anything moves; timer
    /// counts grab time in Flying and resting time in Tired, and is zeroed on entry to each of
    /// those states.
    /// </summary>
    double dist, timer;

    OrientCharacter flip;
    IsGrabbed grabbed;
    Rigidbody2D rigidb;
    Animator animator;
    BoxCollider2D grabCollider; // Player can grab the Vulture
    CircleCollider2D hitCollider; // Hitting point for Armadillo when Vulture is on ground

    // Sound
    [SerializeField] AudioClip[] hurting, flying, panting;
    AudioSource aS;

    Vector3 origPos;
    bool invulnerable;

    [SerializeField] GameObject bone, player;
    ParticleSystem particle;

    void Start() {
        aS = GetComponent<AudioSource>();
        grabbed = GetComponent<IsGrabbed>();
        animator = GetComponent<Animator>();
        flip = GetComponent<OrientCharacter>();
        rigidb = GetComponent<Rigidbody2D>();
        grabCollider = GetComponent<BoxCollider2D>();
        hitCollider = GetComponent<CircleCollider2D>();
        particle = GetComponentInChildren<ParticleSystem>();

        // Both colliders start off: ChangeToGrabbable enables the box for the grab pass, and the
        // circle is enabled while the boss rests Tired at points[0].
        grabCollider.enabled = hitCollider.enabled = false;

        origPos = transform.position;

        // Cleared only by ChangeToTired, and SubtractHp sets it again, so each vulnerable window
        // yields at most one hp loss.
        invulnerable = true;

        hp = 4;
        randomEffector = 20f;

        flip.FacingRight = true;

        p = 0;

        states = States.AttackFlying; speed = 10;
    }
    void OnEnable() {
        EventManager.StartListening("playerDeath", Reset);
        EventManager.StartListening("playerRespawn", StartMove);
    }
    void OnDisable() {
        EventManager.StopListening("playerDeath", Reset);
        EventManager.StopListening("playerRespawn", StartMove);
    }
    /// <summary>
    /// Runs on playerDeath and at zero hp: restores full hp and drop spread and sets speed to 0;
    /// the Stopped state then only clears animator flags until StartMove runs.
    /// </summary>
    void Reset() {
        rigidb.velocity = Vector2.zero;
        p = 0;
        randomEffector = 20f;
        speed = 0; hp = 4;
        states = States.Stopped;
    }
    void StartMove() {
        ChangeToAttack();
        transform.position = origPos;
        speed = 10;
    }


    void Update() {
        dist = Vector3.Distance(transform.position, points[p].position);

        switch (states) {

            case States.Idle: // Move to point

                transform.position = Vector3.MoveTowards(transform.position, points[0].position, speed * Time.deltaTime);

                if (dist <= 1) { // When the Vulture arrives to the patrolling point
                    ChangeToAttack();
                }

                break;
            case States.Tired: // Move to the idle point

                transform.position = Vector3.MoveTowards(transform.position, points[0].position, speed * Time.deltaTime);

                // Once within 0.5 of points[0], the hit collider is exposed for about five
                // seconds; if no Armadillo hit ends the rest first, the boss turns invulnerable
                // again and resumes attacking.
                if (dist <= 0.5) { // Wait some time and then Attack

                    if (timer > 5) {
                        invulnerable = true;
                        hitCollider.enabled = false;
                        ChangeToAttack();
                        animator.SetBool("damaged", false);
                        animator.SetBool("tired", false);
                    }
                    else {
                        timer += Time.deltaTime;
                        hitCollider.enabled = true;
                        animator.SetBool("grabbable", false);
                        animator.SetBool("tired", true);
                    }
                }

                break;
            case States.AttackFlying: // Fly 
                animator.SetBool("flyingBone", true);
                FlyAround();
                break;
            case States.Flying: // Grab point

                GrabFlying();
                break;

            case States.Stopped:
                Stopped();
                break;
        }

    }

    void Stopped()
    {
        animator.SetBool("tired", false);
        animator.SetBool("flyingBone", false);
        animator.SetBool("grabbable", false);
        animator.SetBool("damaged", false);
        animator.SetBool("flyingBone", false);
    }

    void FlyAround()
    {
        transform.position = Vector3.MoveTowards(transform.position, points[p].position, speed * Time.deltaTime);

        if (dist < 0.2) {
            p++;
            // Past the last point, ChangeToGrabbable sets p back to 0 before the following lines
            // index points, so the index stays in range.
            if (p >= points.Length)
                ChangeToGrabbable();

            CountBones();
            flip.FacingTarget = points[p].position;
        }

        // rand is a distance threshold: with dist 30 and randomEffector 20 it falls in [10, 30),
        // say 18, so a bone drops once the remaining distance goes below 18 and a new threshold is
        // rolled; a negative roll means no drop for the rest of that leg.
        if (rand > dist) {
            animator.SetTrigger("dropBone");
            CountBones();
        }
    }

    void GrabFlying()
    {
        animator.SetBool("damaged", false);
        Vector2 speedVector = -Vector2.right * speed;
        rigidb.velocity = speedVector;

        if (grabbed.Grabbed) {
            animator.SetBool("grabbed", true);
            // Grab time adds up across separate grabs in the same pass, since release does not
            // zero timer; more than 2 seconds in total tires the boss.
            timer += Time.deltaTime;
            if (timer > 2) {
                ChangeToTired();
                particle.Stop();
            }
        }
        else {
            animator.SetBool("grabbed", false);
        }

        // Reaching the x of points[0] without being tired ends the pass at the grab speed of 8 and
        // releases the player.
        if (transform.position.x <= points[p].position.x) {
            ChangeToIdle();
            particle.Stop();
        }
    }


    /*** Vulture dropping bone ***/
    void DropBone()
    {
        // Bone count and impulse spread grow as hp falls; Unity's integer Random.Range excludes
        // its upper bound, so hp 3 throws 1 or 2 bones with x impulse from -2 to 1, and hp 1
        // throws 1 to 4.
        switch (hp) {
            case 4:
                Instantiate(bone, transform.GetChild(0).position, Quaternion.Euler(0, 0, 180f));
                break;
            case 3:
                for (int i = 0, count = Random.Range(1, 3); i < count; i++) {
                    GameObject thrown = Instantiate(bone, transform.GetChild(0).position, Quaternion.Euler(0, 0, 180f)) as GameObject;
                    Vector2 upForce = new Vector2(Random.Range(-2, 2), 0);
                    thrown.GetComponent<Rigidbody2D>().AddForce(upForce, ForceMode2D.Impulse);
                }
                break;
            case 2:
                for (int i = 0, count = Random.Range(1, 4); i < count; i++) {
                    GameObject thrown = Instantiate(bone, transform.GetChild(0).position, Quaternion.Euler(0, 0, 180f)) as GameObject;
                    Vector2 upForce = new Vector2(Random.Range(-3, 3), Random.Range(0, 2));
                    thrown.GetComponent<Rigidbody2D>().AddForce(upForce, ForceMode2D.Impulse);
                }
                break;
            case 1:
                for (int i = 0, count = Random.Range(1, 5); i < count; i++) {
                    GameObject thrown = Instantiate(bone, transform.GetChild(0).position, Quaternion.Euler(0, 0, 180f)) as GameObject;
                    Vector2 upForce = new Vector2(Random.Range(-4, 4), Random.Range(-2, 2));
                    thrown.GetComponent<Rigidbody2D>().AddForce(upForce, ForceMode2D.Impulse);
                }
                break;
            case 0:
                break;
        }
    }

    void CountBones()
    {
        dist = Vector3.Distance(transform.position, points[p].position);
        float distance = (float)dist;
        // Rolls the threshold between distance minus randomEffector and distance; as SubtractHp
        // lowers randomEffector from 20 to 10, thresholds sit closer to the current distance and
        // bones drop more often.
        rand = Random.Range(distance - randomEffector, distance);
    }

    /*** Check when the Vulture "died", restarts when the Armadillo dies ***/
    private void OnCollisionEnter2D(Collision2D col)
    {
        // Any Armadillo contact sends the boss back to attacking and sets the damaged flag, but
        // SubtractHp only takes hp while it is vulnerable.
        if (col.gameObject.tag == "Armadillo") {
            SubtractHp();
            ChangeToAttack();
            animator.SetBool("damaged", true);
        }
    }

    /*** Change Vulture states ***/
    void ChangeToAttack()
    {
        print("Attack");
        animator.SetBool("grabbable", false);
        animator.SetBool("tired", false);
        animator.SetBool("flyingBone", true);
        states = States.AttackFlying;

        timer = 0;
    }

    void ChangeToGrabbable()
    {
        print("Grabbable");
        timer = 0;

        states = States.Flying;
        GetComponent<BoxCollider2D>().enabled = true;
        speed = 8;

        animator.SetTrigger("dropBone");
        animator.SetBool("flyingBone", false);
        animator.SetBool("grabbable", true);

        particle.Play();

        p = 0;
    }

    void ChangeToIdle()
    {
        print("Idle");
        animator.SetBool("grabbed", false);
        GetComponent<BoxCollider2D>().enabled = false;
        rigidb.velocity = Vector2.zero;
        player.GetComponent<PlayerC>().Detach();

        states = States.Idle;
   }

    void ChangeToTired()
    {
        print("Tired");
        invulnerable = false;
        animator.SetBool("grabbed", false);
        GetComponent<BoxCollider2D>().enabled = false;
        rigidb.velocity = Vector2.zero;
        player.GetComponent<PlayerC>().Detach();

        states = States.Tired;

        timer = 0;
    }

    /*** Subtract Hp from Vulture ***/
    void SubtractHp()
    {
        if (!invulnerable) {
            invulnerable = true;
            hp--;

            // Each hit shrinks the drop spread; the fourth hit leaves hp at 0, which freezes the
            // boss through Reset (restoring hp to 4) and raises the cutscene event.
            switch (hp) {
                case 3:
                    randomEffector = 17f;
                    break;
                case 2:
                    randomEffector = 15f;
                    break;
                case 1:
                    randomEffector = 10f;
                    break;
                case 0:
                    Reset();
                    EventManager.TriggerEvent("cutscene");
                    break;
            }
        }
        print(hp);
    }



    void HurtClip()
    {
        aS.PlayOneShot(hurting[Random.Range(0, hurting.Length)]);
    }

    void FlyingClip()
    {
        aS.PlayOneShot(flying[Random.Range(0, flying.Length)], 0.5f);
    }

    void PantingClip()
    {
        aS.PlayOneShot(panting[Random.Range(0, panting.Length)]);
    }
}
