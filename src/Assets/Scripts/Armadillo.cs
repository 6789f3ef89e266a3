/*
 * Runs the armadillo alone as one of the player's form states: Enter and Exit set the drag and the
 * animator's "solo" flag, Update hands over to the climbing state, or to the paired state when the
 * snake is under 1 unit away on the ground, and Fire1 in Action turns to the ball state.
 */
using UnityEngine;

public class Armadillo : PlayerFormState {

    float movementSpeed;

    public Armadillo(PlayerC player)
    {
        this.player = player;
    }

    public override void Enter()
    {
        player.drag = new Vector2(0.88f, 0.992f);
        player.animator.SetBool("solo", true);
    }

    public override void Exit()
    {
        player.animator.SetBool("solo", false);
    }

    public override void Update()
    {
        // Landing clears bounced, which otherwise stops the air push in FixedUpdate.
        if (player.grounded)
        {
            player.bounced = false;
        }

        if (player.verticalMove > 0 && player.climbable && player.climbObject != null)
        {
            player.ChangeState(new ArmadilloSoloClimb(player));
        }
        else if (player.snakeArmaDist < 1f && player.grounded)
        {
            player.ChangeState(new ArmaAndSnake(player));
        }
    }

    public override void FixedUpdate()
    {
        if (!player.grounded && !player.bounced)
        {
            player.rigi.AddForce(Vector2.right * player.movementSpeed * player.move * player.airControlForce, ForceMode2D.Force);
        }
    }

    public override void Jump()
    {
    }

    public override void Move()
    {
        if (player.grounded)
        {
            if (player.move != 0)
            {
                // A change of input sign resets the ramp to 0, so a turn starts from rest;
                // otherwise it steps by move / 15 and is clamped to ±1 as a fraction of
                // player.movementSpeed.
                if ((player.move < 0 && movementSpeed > 0) || (player.move > 0 && movementSpeed < 0))
                {
                    movementSpeed = 0;
                }

                movementSpeed += player.move / 15;
                movementSpeed = Mathf.Clamp(movementSpeed, -1, 1);
                player.rigi.velocity = new Vector2(movementSpeed * player.movementSpeed, player.rigi.velocity.y);
            }
            else
            {
                movementSpeed = 0;
            }
        }
    }

    public override void Action()
    {
        if (Input.GetButtonDown("Fire1"))
        {
            player.ChangeState(new ArmadilloBall(player));
        }
    }

    public override void CollisionEnter(Collision2D col)
    {
    }

    public override void TriggerEnter(Collider2D col)
    {
    }
}
