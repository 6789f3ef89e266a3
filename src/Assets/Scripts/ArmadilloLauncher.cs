/*
 * Aims and fires the armadillo from the snake. Until launch, the snake stays on the player and
 * horizontal input turns it left or right, setting player.forceDir to (±0.5, 1) × force, which is
 * (±13.5, 27) at the default 27. Jump calls LaunchArma, which launches the player and switches to
 * ArmadilloBall; Fire2 on the ground returns to ArmaAndSnake instead.
 */
using UnityEngine;

public class ArmadilloLauncher : PlayerFormState  {

    public float axis;
    public float force = 27;
    public float angle;

    Vector3 mousePos;
    public bool launched;

    public ArmadilloLauncher (PlayerC player)
    {
        this.player = player;
    }

    public override void Enter()
    {
        player.drag = new Vector2(0.9f, 0.995f);
        player.snake.SetActive(true);
        player.snake.transform.position = player.transform.position;
        // The sign of the snake's x scale matches facing, and follow.facingRight is set the
        // opposite way (false when facing right). Update flips both together, so this pairing
        // holds.
        player.snake.transform.localScale = new Vector3(Mathf.Abs(player.snake.transform.localScale.x) * player.facing, player.snake.transform.localScale.y, player.snake.transform.localScale.z);

        if(player.facing > 0)
        {
            player.follow.facingRight = false;
        }
        else if(player.facing < 0)
        {
            player.follow.facingRight = true;
        }
    }

    public override void Exit()
    {
        launched = false;
        // Puts the body back under physics simulation if the state is left while kinematic.
        if (player.rigi.isKinematic)
        {
            player.rigi.isKinematic = false;
        }
    }

    public override void Update()
    {
        if (!launched)
        {
            player.snake.transform.position = player.transform.position;

            if (Input.GetAxisRaw("Horizontal") < 0 && !player.follow.facingRight || Input.GetAxisRaw("Horizontal") > 0 && player.follow.facingRight)
            {
                player.follow.facingRight = !player.follow.facingRight;
                player.snake.transform.localScale = new Vector3(-player.snake.transform.localScale.x, player.snake.transform.localScale.y, player.snake.transform.localScale.z);
            }

            // A positive snake scale aims right and a negative one aims left; a zero scale leaves
            // forceDir unchanged.
            if (player.snake.transform.localScale.x > 0)
            {
                player.forceDir = new Vector2(0.5f, 1) * force;
            }
            else if (player.snake.transform.localScale.x < 0)
            {
                player.forceDir = new Vector2(-0.5f, 1) * force;
            }
        }
        if (Input.GetButtonDown("Jump") && !launched)
        {
            LaunchArma();
        }

        if (Input.GetButtonDown("Fire2") && player.grounded)
        {
            player.ChangeState(new ArmaAndSnake(player));
        }
    }

    public override void FixedUpdate()
    {

    }

    public override void Jump()
    {

    }

    public void LaunchArma()
    {
        launched = true;
        player.audio.PlayOneShot(player.snakeSpring, 0.2f);
        // Physics is paused while the player is nudged up half a unit, then resumed before
        // player.AddForce() runs; by then Update has already written forceDir for the current aim.
        player.rigi.isKinematic = true;
        player.transform.Translate(player.transform.up * 0.5f);
        player.follow.animator.SetTrigger("armadillo_launch");
        player.rigi.isKinematic = false;
        player.AddForce();
        player.StartCoroutine("TimedBounce");
        player.ChangeState(new ArmadilloBall(player));
    }

    public override void Move()
    {
    }

    public override void Action()
    {
    }
    public override void CollisionEnter(Collision2D col)
    {
    }
    public override void TriggerEnter(Collider2D col)
    {
    }
}
