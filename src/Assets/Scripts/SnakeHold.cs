/*
 * A player state for holding a grabbed object with the snake: entering sets the player's drag, and
 * each Update returns to ArmaAndSnake once the action object lacks IsGrabbed or is no longer
 * grabbed, or the player leaves the ground or bounces; jumping returns there too. Exit plays the
 * attack-back animation, resets and hides the snake rope, moves the snake onto the player and
 * releases the grab.
 */
using UnityEngine;

public class SnakeHold: PlayerFormState 
{
    public SnakeHold (PlayerC player) 
	{
        this.player = player;
    }
    public override void Enter () 
	{
        player.drag = new Vector2(0.88f, 0.992f);
    }
    public override void Exit () 
	{
        player.animator.SetBool("attackBack", true);
        player.animator.SetBool("attack", false);
        player.ResetSnake();
        player.snakeRope.SetActive(false);
        player.snake.transform.position = player.transform.position;

        if (player.actionObject.GetComponent<IsGrabbed>())
        {
            player.actionObject.GetComponent<IsGrabbed>().Grabbed = false;
        }
	}
    public override void Update () 
	{
        IsGrabbed grabbed = player.actionObject.GetComponent<IsGrabbed>();
        if (grabbed == null || !grabbed.Grabbed || !player.grounded || player.bounced)
        {
            player.ChangeState(new ArmaAndSnake(player));
        }
    }
    public override void FixedUpdate () 
	{
    }
    public override void Jump () 
	{
        player.ChangeState(new ArmaAndSnake(player));
    }
    public override void Move () 
	{
	}
    public override void Action () 
	{
    }
    public override void CollisionEnter (Collision2D col) 
	{
    }
    public override void TriggerEnter (Collider2D col) 
	{
    }
}
