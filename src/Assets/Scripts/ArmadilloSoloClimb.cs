/*
 * Moves the player along a climb object between its points[0] and points[1], or hands control
 * straight back to the Armadillo state. While climbing the player is kinematic and Move sets the
 * position directly. Positive vertical input steps toward points[1] and negative input steps
 * toward points[0]. Reaching points[1], pressing Jump, or giving horizontal input at points[0]
 * switches back to Armadillo. Enter needs player.climbObject to be set, and Exit clears it.
 */
using UnityEngine;

public class ArmadilloSoloClimb: PlayerFormState 
{
    private ClimbScript c;
    private float movementSpeed = 10;
    public ArmadilloSoloClimb (PlayerC player) 
	{
        this.player = player;
    }
    public override void Enter () 
	{
        player.drag = new Vector2(0.9f, 0.995f);
        c = player.climbObject.GetComponent<ClimbScript>();

        // If the player is nearer points[1], it switches straight away. The return matters because
        // Exit has just cleared climbObject, so the snap below would then fail on a null object.
        if (Vector3.Distance(player.transform.position, c.GetComponent<ClimbScript>().points[0].transform.position) > Vector3.Distance(player.transform.position, c.GetComponent<ClimbScript>().points[1].transform.position))
        {
            player.ChangeState(new Armadillo(player));
            return;
        }
        player.transform.position = player.climbObject.GetComponent<ClimbScript>().points[0].transform.position;
        player.move = 0;
        // Kinematic stops gravity from pulling the player off the line while Move writes the
        // position directly.
        player.rigi.isKinematic = true;

        player.animator.SetBool("solo", true);
        player.animator.SetBool("Hanging", true);
        player.animator.SetBool("climbing", true);
    }
    public override void Exit () 
	{
        player.animator.SetBool("Hanging", false);
        player.animator.SetBool("climbing", false);

        if (player.rigi.isKinematic == true)
        {
            player.rigi.isKinematic = false;
        }
        player.climbObject = null;
    }
    public override void Update () 
	{
        player.animator.SetFloat("climbingF", player.verticalMove);

        // MoveTowards returns the target itself once the remaining gap is within one step, so this
        // equality is reached when the player arrives.
        if (player.transform.position == player.climbObject.GetComponent<ClimbScript>().points[1].transform.position)
        {
            player.ChangeState(new Armadillo(player));
        }
        else if (player.transform.position == player.climbObject.GetComponent<ClimbScript>().points[0].transform.position && player.move != 0)
        {
            player.ChangeState(new Armadillo(player));
        }
    }
    public override void FixedUpdate () 
	{
    }
    public override void Jump ()
    {
        player.ChangeState(new Armadillo(player));
    }
    public override void Move () 
	{
        if (player.verticalMove > 0)
        {
            // The step is movementSpeed times the frame time, for example 10 × 0.0167 ≈ 0.17 units
            // per frame at 60 fps.
            player.transform.position = Vector2.MoveTowards(player.transform.position, player.climbObject.GetComponent<ClimbScript>().points[1].transform.position, movementSpeed * Time.deltaTime);
        }
        else if (player.verticalMove < 0)
        {
            player.transform.position = Vector2.MoveTowards(player.transform.position, player.climbObject.GetComponent<ClimbScript>().points[0].transform.position, movementSpeed * Time.deltaTime);
        }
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
