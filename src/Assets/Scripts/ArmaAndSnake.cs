/*
 * Drives the player form in which the armadillo carries the snake as a throwable rope, using a
 * four-state machine held in state: Grouped, Throwing, SnakeTossed and SnakeReturning. From
 * Grouped, Action starts a throw through ShootAttack (Fire1, horizontal) or ShootSwing (Jump,
 * diagonal or upward). FixedUpdate then runs Throwing, which raycasts near the hand, and moves on
 * to SnakeTossed once player.snakeRopeSet is true; SnakeTossed flies the rope and raycasts from
 * it. Hits hand off to HitSwingable, HitEnemy or a SnakeHold state change, while ground hits,
 * range limits and a timeout bring the rope back to Grouped. Update samples the rope position and
 * distance that these fixed-step methods read.
 */
using UnityEngine;

public class ArmaAndSnake : PlayerFormState {

    /// <summary>
    /// Raycast results are fields because Throwing and SnakeTossed write them and the later checks
    /// in the same step, along with HitSwingable and HitEnemy, read them.
    /// </summary>
    RaycastHit2D hitSwing, collectibleHit, hitEnemy, hitAction;
    RaycastHit2D hitGround, hitGroundUp;
    /// <summary>
    /// angle is the rope's z rotation in degrees with the player's tilt added. origAngle is the
    /// base angle chosen at throw time (0, 45, 90, 135 or 180); it decides mirroring in SnakeTossed
    /// and whether Throwing can hit enemies. ropeDistance is refreshed on every Update.
    /// </summary>
    float angle, origAngle, ropeDistance;
    /// <summary>
    /// Set when Enter sees Jump already held and cleared when Jump is released, so the press that
    /// led into this form does not also fire ShootSwing.
    /// </summary>
    public bool entered = false;
    Vector3 targetPos;
    Vector2 snakePos;
    Vector2 dir;
    GameObject enemy;
    /// <summary>
    /// Damage dealt to a boss in the current throw. Both shoot methods reset it to 0, so one throw
    /// damages a boss at most once.
    /// </summary>
    int hits;
    /// <summary>
    /// Launch point in the player's local space: the rope is placed there when the toss starts and
    /// flies back toward it while returning.
    /// </summary>
    float launchX, launchY;
    
    /// <summary>
    /// Seconds left before a rope that is out is forced back to Grouped.
    /// </summary>
    private float timer;
    /// <summary>
    /// True for ShootSwing throws, which only test the swing mask; false for ShootAttack throws,
    /// which test enemies and action objects.
    /// </summary>
    bool swingThrow;
    /// <summary>
    /// Value sent to the animator's "throw" integer: 0 for the horizontal attack, 1 for the
    /// diagonal swing, 2 for the upward swing.
    /// </summary>
    int throwIndex;
    Vector3 lPos;

    /// <summary>
    /// Shared by Move, where it is a ramp in [-1, 1] while grounded, and FixedUpdate, where it
    /// holds an air-control force. Whatever value one leaves is where the other starts.
    /// </summary>
    private float movementSpeed;
    private enum States { SnakeTossed, SnakeReturning, Grouped, Throwing }

    private States state;

    public ArmaAndSnake(PlayerC player)
    {
        this.player = player;
        // A new instance starts with the rope held, so Grouped logic runs first.
        this.state = States.Grouped;
    }

    public override void Enter()
    {
        player.drag = new Vector2(0.88f, 0.992f);
        // Any Update in Grouped resets this to 5, so the value 10 only matters if a throw starts
        // before the first Update.
        timer = 10;
        player.snakeRope.SetActive(false);
        player.snake.SetActive(false);

        if (Input.GetButton("Jump"))
        {
            entered = true;
        }
        player.animator.SetBool("attack", false);
        // Puts the follower body back under physics simulation and makes its collider solid for
        // this form.
        player.follow.GetComponent<Rigidbody2D>().isKinematic = false;
        player.follow.GetComponent<CircleCollider2D>().isTrigger = false;
    }

    public override void Exit()
    {
        player.snakeRopeSet = false;
        player.animator.SetBool("attack", false);
        // Zeroes velocity so the next form starts from rest.
        player.rigi.velocity = Vector2.zero;
    }

    public override void Update()
    {
        // Sampled here and read by SnakeTossed and SnakeReturning during FixedUpdate, so those
        // methods work from the positions of the latest Update.
        ropeDistance = Vector3.Distance(player.transform.position, player.snakeRope.transform.position);
        snakePos = new Vector2(player.snakeRope.transform.position.x, player.snakeRope.transform.position.y);
        // Any state other than Grouped counts as the snake being out.
        player.snakeShot = state != States.Grouped;

        // Only Grouped runs per frame because it reads button-down input; the moving states run in
        // FixedUpdate.
        switch (state)
        {
            case States.Grouped:
                Grouped();
                break;
        }

        if (player.grounded)
        {
            player.animator.SetBool("grounded", true);
            player.bounced = false;
        }

        if (!player.grounded && !player.slippery)
        {
            // Keeps the player upright in the air unless on a slippery surface. This also zeroes
            // the tilt that the shoot methods add to throw angles.
            player.transform.eulerAngles = Vector3.zero;
        }

        if(Input.GetButtonUp("Jump"))
        {
            entered = false;
        }

        // Timeout: after 5 seconds outside Grouped (see the reset below), the rope is hidden at
        // the player and the form regroups, even if no hit or return distance was reached.
        if (state != States.Grouped)
        {
            timer -= Time.deltaTime;
            if (timer < 0)
            {
                state = ArmaAndSnake.States.Grouped;
                player.snakeRope.transform.position = player.transform.position;
                player.snakeRope.SetActive(false);
                player.animator.SetBool("attack", false);
                player.animator.SetBool("attackBack", true);
                timer = 5;
            }
        }
        else
        {
            timer = 5;
        }
    }

    public override void FixedUpdate()
    {
        switch (state)
        {
            case States.SnakeReturning:
                SnakeReturning();
                break;

            case States.SnakeTossed:
                SnakeTossed();
                break;

            case States.Throwing:
                Throwing();
                break;
        }

        // Slippery surfaces and unbounced flight both get horizontal air-control force. The two
        // conditions exclude each other, so the force is added at most once per step.
        if (player.slippery)
        {
            movementSpeed = player.movementSpeed * player.airControlForce * player.move;
            player.rigi.AddForce(Vector2.right * movementSpeed, ForceMode2D.Force);
        }

        if (!player.grounded && !player.bounced && !player.slippery)
        {
            movementSpeed = player.movementSpeed * player.move * player.airControlForce;
            player.rigi.AddForce(Vector2.right * movementSpeed, ForceMode2D.Force);
        }
    }

    public override void Jump()
    {
    }

    public override void Move()
    {
        if(!GameManager.instance.paused)
        {
            // player.movementSpeed acts as the top ground speed: 5 while the rope is tossed, 10
            // otherwise.
            if (state == States.SnakeTossed)
            {
                player.movementSpeed = 5f;
            }
            else
            {
                player.movementSpeed = 10f;
            }

            // Ground movement only. The field movementSpeed is a ramp clamped to [-1, 1], zeroed
            // on reversing or releasing input, and velocity x is the ramp times the top speed, so
            // a full ramp gives 10 units/s, or 5 while tossed. Airborne and slippery movement
            // comes from the forces in FixedUpdate instead.
            if (!player.slippery && player.grounded)
            {
                if (player.move != 0)
                {
                    if ((player.move < 0 && movementSpeed > 0) || (player.move > 0 && movementSpeed < 0))
                    {
                        movementSpeed = 0;
                    }

                    movementSpeed += player.move / 10;
                    movementSpeed = Mathf.Clamp(movementSpeed, -1, 1);
                    player.rigi.velocity = new Vector2(movementSpeed * player.movementSpeed, player.rigi.velocity.y);
                }
                else
                {
                    movementSpeed = 0;
                }
            }
        }
    }

    public override void Action()
    {
        // A throw needs player.canShoot (set by Grouped, cleared by the shoot methods), no
        // held-over Jump and no pause. Both buttons also require Grouped, so a throw in flight
        // cannot be restarted.
        if (player.canShoot && !entered && !GameManager.instance.paused)
        {
            player.animator.SetBool("attackBack", false);
            player.animator.SetBool("attack", false);

            if (Input.GetButtonDown("Fire1") && state == States.Grouped)
            {
                ShootAttack();
            }

            if (Input.GetButtonDown("Jump") && state == States.Grouped)
            {
                ShootSwing();
            }
        }
    }

    public override void CollisionEnter(Collision2D col)
    {
    }
    public override void TriggerEnter(Collider2D col)
    {
    }

    /// <summary>
    /// Starts a horizontal attack throw unless ground lies within 1 unit of the hand point along
    /// the facing direction.
    /// </summary>
    public void ShootAttack()
    {
        player.snakeRope.transform.position = player.transform.position;
        // The hand point is 5 units along the player's local x, so it follows the player's scale
        // and rotation.
        Vector3 handPos = player.transform.TransformPoint(new Vector3(5, 0, 0));
        dir = player.transform.right * player.facing;
        hitGround = Physics2D.Raycast(handPos, dir, 1f, player.whatIsGround);

        if (!hitGround)
        {
            swingThrow = false;
            player.canShoot = false;
            hits = 0;
            player.ResetSnake();
            player.audio.PlayOneShot(player.snakeAttack, 0.1f);

            if (player.facing > 0)
            {
                angle = 0f;
            }
            else
            {
                angle = 180f;
            }

            // When tossed, the rope appears at local (10, 0.5) and flies along angle 0 or 180 plus
            // the player's tilt.
            launchX = 10;
            launchY = 0.5f;

            // The rope stays kinematic while thrown, so the transform moves it rather than
            // physics, until HitSwingable makes it dynamic.
            player.snakeRope.GetComponent<Rigidbody2D>().isKinematic = true;
            state = States.Throwing;
            origAngle = angle;
            angle += player.transform.eulerAngles.z;
            player.animator.SetBool("attackBack", false);

            throwIndex = 0;
            player.animator.SetInteger("throw", throwIndex);
            player.animator.SetBool("attack", true);
        }
    }

    /// <summary>
    /// Starts a swing throw unless both the diagonal ray and the upward ray hit ground within 1
    /// unit of the hand point.
    /// </summary>
    public void ShootSwing()
    {
        player.snakeRope.transform.position = player.transform.position;
        player.audio.PlayOneShot(player.snakeThrow, 0.3f);
        Vector3 handPos = player.transform.TransformPoint(new Vector3(5, 0, 0));
        dir = player.transform.right * player.facing + player.transform.up;
        hitGround = Physics2D.Raycast(handPos, dir, 1f, player.whatIsGround);
        dir = player.transform.up;
        hitGroundUp = Physics2D.Raycast(handPos, dir, 1f, player.whatIsGround);

        if (!hitGround || !hitGroundUp)
        {
            player.canShoot = false;
            swingThrow = true;
            hits = 0;
            player.ResetSnake();
            // This local angle shadows the field; the field is written only at the end, with the
            // player's tilt added.
            float angle = 0;

            float vertical = 0;
            float horizontal = 0;

            vertical = Input.GetAxis("Vertical");
            horizontal = Input.GetAxisRaw("Horizontal");

            // Up input of at least 0.4 with no rightward input picks a straight-up throw: angle
            // 90, launch point (1, 7), rays cast along up. Any other input throws diagonally at 45
            // or 135 degrees from (9, 5.5).
            if(vertical >= 0.4f && horizontal <= 0.0f)
            {
                throwIndex = 2;
                player.animator.SetInteger("throw", throwIndex);
                angle = 90;
                launchX = 1;
                launchY = 7;
                dir = player.transform.up;
            }
            else
            {
                throwIndex = 1;
                player.animator.SetInteger("throw", throwIndex);

                if (player.facing > 0)
                {
                    angle = 45f;
                }
                else
                {
                    angle = 135f;
                }
                launchX = 9;
                launchY = 5.5f;
                dir = player.transform.right * player.facing + player.transform.up;
            }

            player.snakeRope.GetComponent<Rigidbody2D>().isKinematic = true;
            // Flips the rope's y scale whenever its sign disagrees with facing (positive when
            // facing right, negative when facing left), so the rope sprite is mirrored for
            // left-facing throws.
            if (player.facing > 0 && player.snakeRope.transform.localScale.y < 0 || player.facing < 0 && player.snakeRope.transform.localScale.y > 0)
            {
                player.snakeRope.transform.localScale = new Vector3(player.snakeRope.transform.localScale.x, -player.snakeRope.transform.localScale.y, player.snakeRope.transform.localScale.z);
            }
            else if (player.facing < 0)
            {
                if (player.snakeRope.transform.localScale.y > 0)
                {
                    player.snakeRope.transform.localScale = new Vector3(player.snakeRope.transform.localScale.x, -player.snakeRope.transform.localScale.y, player.snakeRope.transform.localScale.z);
                }
            }

            origAngle = angle;
            this.angle = angle + player.transform.eulerAngles.z;
            player.animator.SetBool("attackBack", false);
            player.animator.SetBool("attack", true);

            state = States.Throwing;
        }
    }

    /// <summary>
    /// Anchors the rope at hitSwing.point and hands control to SnakeSwinging, so it needs hitSwing
    /// to hold a hit.
    /// </summary>
    public void HitSwingable()
    {
        player.actionObject = hitSwing.collider.gameObject;
        player.audio.PlayOneShot(player.treeHit);
        player.snakeRope.transform.position = hitSwing.point;
        // When the target has a Rigidbody2D, the anchor is converted into that body's local space
        // so the rope follows the body as it moves. Without one, connectedAnchor is taken as a
        // world point.
        if (player.actionObject.GetComponent<Rigidbody2D>())
        {
            player.snakeJoint.connectedBody = player.actionObject.GetComponent<Rigidbody2D>();
            Vector3 globalAnchorPosition = new Vector3(hitSwing.point.x, hitSwing.point.y);
            Vector3 localAnchorPosition = player.actionObject.transform.InverseTransformPoint(globalAnchorPosition);
            player.snakeJoint.connectedAnchor = localAnchorPosition;
        }
        else
        {
            player.snakeJoint.connectedAnchor = hitSwing.point;
        }

        // The rope turns dynamic and both joints are enabled, so physics takes over from the
        // transform-driven throw.
        player.snakeRope.GetComponent<Rigidbody2D>().isKinematic = false;
        player.snakeJoint.enabled = true;
        player.armaJoint.enabled = true;
        player.snakeRope.GetComponent<Animator>().SetTrigger("Hit");
        // The state change comes before the target is notified; the notifications below still read
        // player.actionObject.
        player.ChangeState(new SnakeSwinging(player));

        if (player.actionObject.GetComponent<IsGrabbed>() != null)
        {
            player.actionObject.GetComponent<IsGrabbed>().Grabbed = true;
        }

        if (player.actionObject.GetComponent<SwingActive>() != null)
        {
            player.actionObject.GetComponent<SwingActive>().Activate(true);
        }

        if (player.actionObject.GetComponent<WobbleScript>())
        {
            player.actionObject.GetComponent<WobbleScript>().active = true;
            if (player.actionObject.GetComponentInChildren<ParticleSystem>())
            {
                player.actionObject.GetComponentInChildren<ParticleSystem>().Play();
            }
        }
    }

    /// <summary>
    /// Sends the rope back and damages the enemy hit. A boss loses 1 health only if it has Health,
    /// hits is still 0 and its OcelotScript is not invincible; the hit then marks it both hit and
    /// invincible. Other enemies just get EnemyHit.Hit set.
    /// </summary>
    public void HitEnemy()
    {
        player.snakeRope.GetComponent<Animator>().SetTrigger("Enemy");
        player.snakeRopeSet = false;
        player.snake.transform.position = player.transform.position;
        state = States.SnakeReturning;
        enemy = hitEnemy.collider.gameObject;

        if (enemy.tag == "Boss")
        {
            if (enemy.GetComponent<Health>() != null && hits < 1 && !enemy.GetComponent<OcelotScript>().invincible)
            {
                hits++;
                enemy.GetComponent<Health>().DecreaseHealth(1);
                enemy.GetComponent<OcelotScript>().hit = true;
                enemy.GetComponent<OcelotScript>().invincible = true;
            }
        }
        else if (enemy.GetComponent<EnemyHit>() != null)
        {
            enemy.GetComponent<EnemyHit>().Hit = true;
        }
        enemy = null;
    }

    /// <summary>
    /// Runs every frame while the rope is held: it re-arms shooting and lets Fire2 on the ground
    /// switch to ArmadilloLauncher.
    /// </summary>
    public void Grouped()
    {
        player.canShoot = true;
        player.animator.SetBool("attack", false);
        if (Input.GetButtonDown("Fire2") && !GameManager.instance.paused && player.grounded)
        {
            player.ChangeState(new ArmadilloLauncher(player));
        }
    }

    public void SnakeReturning()
    {
        float moveSpeed;
        // Return speed is 50 units/s, plus the player's vertical speed when airborne so the rope
        // keeps up during falls or jumps. For example, falling at 12 units/s gives 62 units/s.
        if (!player.grounded)
        {
            moveSpeed = 50 + Mathf.Abs(player.rigi.velocity.y);
        }
        else
        {
            moveSpeed = 50;
        }
        lPos = player.transform.TransformPoint(new Vector3(launchX, launchY, 0f));
        player.snakeRope.transform.position = Vector3.MoveTowards(player.snakeRope.transform.position, lPos, moveSpeed * Time.deltaTime);
        // Regroups once the rope is within 4.5 units of the player, using the distance sampled in
        // Update.
        if (ropeDistance < 4.5f)
        {
            player.snakeRope.SetActive(false);
            player.animator.SetBool("attackBack", true);
            player.animator.SetBool("attack", false);
            state = States.Grouped;
        }
    }

    public void SnakeTossed()
    {
        // An inactive rope means this is the first step of the toss, so its rotation, mirroring
        // and start position are set before it is shown.
        if (!player.snakeRope.activeInHierarchy)
        {
            // If the player has turned since the throw, the base angle is mirrored: facing right,
            // 135 becomes 45 and 180 becomes 0; facing left, 0 becomes 180 and 45 becomes 135.
            // Otherwise the angle from the shoot method is kept.
            if (player.facingRight)
            {
                if (origAngle == 135)
                {
                    angle = 45 + player.transform.eulerAngles.z;
                }
                else if (origAngle == 180)
                {
                    angle = 0 + player.transform.eulerAngles.z;
                }
            }
            else if (!player.facingRight)
            {
                if (origAngle == 0)
                {
                    angle = 180 + player.transform.eulerAngles.z;
                }
                else if (origAngle == 45)
                {
                    angle = 135 + player.transform.eulerAngles.z;
                }
            }
            else
            {
                angle += player.transform.eulerAngles.z;
            }

            player.snakeRope.transform.rotation = Quaternion.Euler(player.snakeRope.transform.rotation.x, player.snakeRope.transform.rotation.y, angle);

            if(player.facing > 0 && player.snakeRope.transform.localScale.y < 0 || player.facing < 0 && player.snakeRope.transform.localScale.y > 0)
            {
                player.snakeRope.transform.localScale = new Vector3(player.snakeRope.transform.localScale.x, -player.snakeRope.transform.localScale.y, player.snakeRope.transform.localScale.z);
            }
            else if(player.facing < 0)
            {
                if(player.snakeRope.transform.localScale.y > 0)
                {
                    player.snakeRope.transform.localScale = new Vector3(player.snakeRope.transform.localScale.x, -player.snakeRope.transform.localScale.y, player.snakeRope.transform.localScale.z);
                }
            }
            // Places the rope at the launch point in the player's current local frame.
            lPos = player.transform.TransformPoint(new Vector3(launchX, launchY, 0f));
            player.snakeRope.transform.position = lPos;
        }

        player.snakeRope.SetActive(true);
        // Translate defaults to the rope's own space, so the rope advances along its rotated x
        // axis at throwMagnitude units per second.
        player.snakeRope.transform.Translate(Vector2.right * Time.deltaTime * player.throwMagnitude);

        // The ground and collectible rays use dir from the shoot method and the rope position
        // sampled in Update. The swing, enemy and action rays use the rope's own facing.
        hitGround = Physics2D.Raycast(snakePos, dir, 1.5f, player.whatIsGround);
        collectibleHit = Physics2D.Raycast(snakePos, dir, 0.5f, player.collectibleMask);

        if (collectibleHit && collectibleHit.transform.gameObject.GetComponent<CollectibleScript>())
        {
            collectibleHit.transform.gameObject.GetComponent<CollectibleScript>().GetCollected();
        }

        if (swingThrow)
        {
            hitSwing = Physics2D.Raycast(snakePos, player.snakeRope.transform.right, 1.5f, player.swingMask);

            if (hitSwing)
            {
                player.animator.SetBool("attack", false);
                HitSwingable();
            }
        }
        else
        {
            hitEnemy = Physics2D.Raycast(snakePos, player.snakeRope.transform.right, 1.5f, player.enemyMask);
            hitAction = Physics2D.Raycast(snakePos, player.snakeRope.transform.right, 1.5f, player.actionMask);

            // An action object is only grabbed while the player is grounded; the grab switches to
            // SnakeHold.
            if (hitAction && player.grounded)
            {
                player.snakeRope.GetComponent<Animator>().SetTrigger("Hit");
                player.actionObject = hitAction.collider.gameObject;
                player.ChangeState(new SnakeHold(player));

                if (player.actionObject.GetComponent<IsGrabbed>() != null)
                {
                    player.actionObject.GetComponent<IsGrabbed>().Grabbed = true;
                }
            }

            if (hitEnemy)
            {
                HitEnemy();
            }
        }

        // Ground sends the rope back unless hitSwing holds a hit.
        if (hitGround && !hitSwing)
        {
            player.animator.SetBool("attack", false);
            if (player.grounded)
            {
                player.snake.transform.position = player.transform.position;
            }
            player.snakeRopeSet = false;
            state = States.SnakeReturning;
        }

        // Beyond 5 units from the player the throw has reached its range, and the rope returns.
        if (ropeDistance > 5)
        {
            player.snakeRopeSet = false;
            player.snake.transform.position = player.transform.position;
            state = States.SnakeReturning;
        }

    }

    /// <summary>
    /// First phase of a throw: each fixed step it probes 2 units from the hand point along dir,
    /// before the rope is shown. It ends in a hit handler, a direct regroup on ground, or
    /// SnakeTossed.
    /// </summary>
    public void Throwing()
    {
        Vector3 handPos = player.transform.TransformPoint(new Vector3(5, 0, 0));

        if (swingThrow)
        {
            hitSwing = Physics2D.Raycast(handPos, dir, 2f, player.swingMask);
            // Swing throws clear the enemy and action results, so hits left from an earlier attack
            // cannot trigger below.
            hitEnemy = hitAction = new RaycastHit2D();
        }
        else
        {
            hitEnemy = Physics2D.Raycast(handPos, dir, 2f, player.enemyMask);
            hitAction = Physics2D.Raycast(handPos, dir, 2f, player.actionMask);
        }

        hitGround = Physics2D.Raycast(handPos, dir, 2f, player.whatIsGround);
        collectibleHit = Physics2D.Raycast(handPos, dir, 2f, player.collectibleMask);

        if (collectibleHit && collectibleHit.transform.gameObject.GetComponent<CollectibleScript>())
        {
            collectibleHit.transform.gameObject.GetComponent<CollectibleScript>().GetCollected();
        }

        if (hitSwing)
        {
            // Physics is paused while the player is moved to the last climbArray snake part; the
            // rope is then shown, rotated to angle and anchored.
            player.rigi.isKinematic = true;
            player.transform.position = player.climbArray.snakeParts[player.climbArray.snakeParts.Length - 1].transform.position;
            player.snakeRope.SetActive(true);

            player.snakeRope.transform.rotation = Quaternion.Euler(player.snakeRope.transform.rotation.x, player.snakeRope.transform.rotation.y, angle);

            player.animator.SetBool("attack", false);
            player.rigi.isKinematic = false;

            HitSwingable();
        }

        if (hitAction && player.grounded)
        {
            player.snakeRope.GetComponent<Animator>().SetTrigger("Hit");
            player.actionObject = hitAction.collider.gameObject;
            player.ChangeState(new SnakeHold(player));

            if (player.actionObject.GetComponent<IsGrabbed>() != null)
            {
                player.actionObject.GetComponent<IsGrabbed>().Grabbed = true;
            }
        }

        // Only horizontal throws (origAngle 0 or 180) can hit enemies in this phase.
        if ((hitEnemy && origAngle == 0) || (hitEnemy && origAngle == 180))
        {
            player.animator.SetBool("attack", false);
            HitEnemy();
        }

        // Ground right at the hand cancels the throw and goes straight back to Grouped, skipping
        // the return flight.
        if (hitGround && !hitSwing)
        {
            player.animator.SetBool("attackBack", true);
            player.animator.SetBool("attack", false);
            if (player.grounded)
            {
                player.snake.transform.position = player.transform.position;
            }

            player.snakeRope.SetActive(false);
            player.snake.transform.position = player.transform.position;
            player.snakeRopeSet = false;
            state = States.Grouped;
        }

        // Advances to SnakeTossed when player.snakeRopeSet is true; this class only ever clears
        // that flag.
        if (player.snakeRopeSet)
        {
            state = States.SnakeTossed;
        }
    }
}
