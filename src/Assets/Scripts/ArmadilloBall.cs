/*
 * Drives the rolled-up armadillo form: input pushes it sideways with speed capped at 30, facing
 * follows velocity, a short window after leaving the ground still allows a jump, and the player is
 * invulnerable while in the form. Enter and Exit set and clear, as a pair, the invulnerable flag,
 * the animator's "solo" bool and PlayerGetHit.ballForm. Action returns to Armadillo only when
 * rolling slowly enough.
 */
using UnityEngine;

public class ArmadilloBall : PlayerFormState  {

    float movementSpeed;
    bool snake;
    /// <summary>
    /// velocityX holds the absolute horizontal speed from the last unbounced FixedUpdate; Jump and
    /// Action read it.
    /// </summary>
    float velocityX, clampVelocityX;

    public float jumpForce = 15f;
    /// <summary>
    /// Seconds in which Jump is still allowed: 0.075 while grounded, counting down once airborne,
    /// and 0 on a slippery surface in the air.
    /// </summary>
    float jumpTreshold;

    public ArmadilloBall(PlayerC player)
    {
        this.player = player;
    }

    public override void Enter()
    {
        player.drag = new Vector2(1f, 0.992f);
        GameManager.instance.invulnerable = true;
        player.animator.SetBool("solo", true);
        player.GetComponent<PlayerGetHit>().ballForm = true;
    }

    public override void Exit()
    {
        GameManager.instance.invulnerable = false;
        player.animator.SetBool("solo", false);
        player.GetComponent<PlayerGetHit>().ballForm = false;
    }

    public override void Update()
    {
        // Turns to face the direction of travel; a zero x velocity keeps the current facing.
        if(player.rigi.velocity.x < 0 && player.facingRight || player.rigi.velocity.x > 0 && !player.facingRight)
        {
            player.facingRight = !player.facingRight;
            player.transform.localScale = new Vector3(-player.transform.localScale.x, player.transform.localScale.y, player.transform.localScale.z);
            player.facing = player.facing * -1;
        }

        if (!player.grounded && !player.slippery)
        {
            jumpTreshold -= Time.deltaTime;
        }
        else if(player.grounded)
        {
            player.bounced = false;
            jumpTreshold = 0.075f;
        }
        else if (player.slippery)
        {
            jumpTreshold = 0f;
        }
    }

    public override void FixedUpdate()
    {
        if (!player.bounced)
        {
            velocityX = Mathf.Abs(player.rigi.velocity.x);
            movementSpeed = player.move * 10;

            // The force is move × 20, and x velocity is then clamped to ±30.
            player.rigi.AddForce(Vector2.right * movementSpeed * 2f, ForceMode2D.Force);
            player.rigi.velocity = new Vector2(Mathf.Clamp(player.rigi.velocity.x, -30, 30), player.rigi.velocity.y);
        }
    }

    public override void Jump()
    {
        if(jumpTreshold > 0 && !GameManager.instance.paused)
        {
            jumpTreshold = 0;
            // Rolls faster than 15 get the full 15 impulse and slower ones get 7.5. Zeroing the
            // window first makes this fire once per takeoff.
            if (velocityX > 15)
            {
                jumpForce = 15;
                player.audio.PlayOneShot(player.jump, 0.5f);
            }
            else
            {
                jumpForce = 7.5f;
                player.audio.PlayOneShot(player.jump, 0.3f);
            }
            player.rigi.AddForce(Vector2.up * jumpForce, ForceMode2D.Impulse);
        }
    }

    public override void Move()
    {
    }

    public override void Action()
    {
        if(Input.GetButtonDown("Fire1") && velocityX < 15 && !player.bounced)
        {
            player.ChangeState(new Armadillo (player));
        }
    }

    public override void CollisionEnter(Collision2D col)
    {
    }

    public override void TriggerEnter(Collider2D col)
    {
    }
}
