/*
 * Lets the player hang from the chain of snake parts in player.climbArray and climb along it.
 * Enter starts at the last part, snaps the player there, hinges armaJoint to it and unfreezes the
 * parts. Move slides the joint's connected anchor toward the current part's anchor, and within 0.3
 * hands the joint to the neighbouring part. Up lowers the index and down raises it. Update keeps
 * the player turned with the part and leaves for ArmaAndSnake when bounced or once Jump is no
 * longer held. Exit restores the snake and releases the grabbed object.
 */
using UnityEngine;

public class SnakeSwinging: PlayerFormState 
{
    private float swingForce = 400;
    private float detachForce = 6;
    private float distance;
    private float climbPower;
    private int i;
    private float verticalAxis;
    private Vector2 curPos;
    private HingeJoint2D partJoint;
    private bool entered;
    private Vector3 partAngle;
    public SnakeSwinging (PlayerC player) 
	{
        this.player = player;
    }
    public override void Enter () 
	{
        player.drag = new Vector2(1f, 1.001f);
        player.bounced = false;
        // Climbing is blocked until vertical input has returned to zero once, so a key held while
        // grabbing does not start climbing at once.
        entered = true;
        player.animator.SetBool("grounded", true);
        player.snake.SetActive(false);

        i = player.climbArray.snakeParts.Length-1;
        partJoint = player.climbArray.snakeParts[i].GetComponent<HingeJoint2D>();

        // Kinematic during the teleport, then dynamic again so the hinge can swing the body.
        player.rigi.isKinematic = true;
        player.transform.position = player.climbArray.snakeParts[i].transform.position;
        player.rigi.isKinematic = false;
        player.armaJoint.connectedBody = player.climbArray.snakeParts[i].GetComponent<Rigidbody2D>();
        // As a trigger the player passes through scenery, and TriggerEnter watches for platforms.
        player.armaCollider.isTrigger = true;
        player.KinematicOff();
    }
    public override void Exit () 
	{
        player.animator.SetBool("attackBack", true);
        player.animator.SetBool("attack", false);
        player.ResetSnake();
        player.armaCollider.isTrigger = false;
        player.snakeRope.SetActive(false);
        player.snakeJoint.connectedBody = null;
        player.armaJoint.enabled = false;
        player.distJoint.enabled = false;
        player.snake.transform.position = player.transform.position;
        player.transform.eulerAngles = new Vector3(0, 0, 0);

        // actionObject must be non-null here. Each component is handled only if present.
        if (player.actionObject.GetComponent<SwingActive>())
        {
            player.actionObject.GetComponent<SwingActive>().Activate(false);
        }
        if (player.actionObject.GetComponent<IsGrabbed>())
        {
            player.actionObject.GetComponent<IsGrabbed>().Grabbed = false;
        }
	}
    public override void Update () 
	{
        // Return stops the hanging check below from calling ChangeState a second time in the same
        // frame.
        if (player.bounced == true)
        {
            player.ChangeState(new ArmaAndSnake(player));
            return;
        }

        if (player.currentState is SnakeSwinging)
        {
            // Copies the part's rotation, less 90 degrees about z, so the player hangs along the
            // part.
            partAngle = new Vector3(player.climbArray.snakeParts[i].transform.eulerAngles.x, player.climbArray.snakeParts[i].transform.eulerAngles.y, 
            player.climbArray.snakeParts[i].transform.eulerAngles.z - 90);
            player.transform.eulerAngles = partAngle;
        }

        if (Input.GetAxisRaw("Vertical") == 0 && entered == true)
        {
            entered = false;
        }
        if (Input.GetButton("Jump"))
        {
            player.hanging = true;
        }
        else if (Input.GetButtonUp("Jump"))
        {
            player.hanging = false;
        }
        // Leaving happens whenever Jump is not held. The impulse then acts on the body after the
        // switch, for example (3, 6) with detachForce 6 and move 1.
        if (player.hanging == false)
        {
            player.animator.SetBool("grounded", false);
            player.ChangeState(new ArmaAndSnake(player));
            player.rigi.AddForce(new Vector2(detachForce/2 * player.move, detachForce),
            ForceMode2D.Impulse);
        }

        // PlayerC calls Move before Update, so Move animates with the previous frame's climbPower.
        climbPower = Mathf.Abs(Input.GetAxisRaw("Vertical"));
    }
    public override void FixedUpdate () 
	{
        // Pushes sideways every physics step with move × 400 to pump the swing.
        player.GetComponent<Rigidbody2D>().AddForce(Vector3.right * player.move * swingForce);
    }
    public override void Jump () 
	{
        player.animator.SetBool("grounded", false);
        player.ChangeState(new ArmaAndSnake(player));
        player.rigi.AddForce(new Vector2(detachForce / 2 * player.move, detachForce),
        ForceMode2D.Impulse);
    }
    public override void Move () 
	{
        // Keeps i a valid index into snakeParts.
        i = Mathf.Clamp(i, 0, player.climbArray.snakeParts.Length - 1);

        verticalAxis = Mathf.Abs(Input.GetAxisRaw("Vertical"));

        // Both anchors are in part i's local space, so this is how far the grip is from that
        // part's joint.
        distance = Mathf.Abs(Vector2.Distance(player.armaJoint.connectedAnchor, partJoint.anchor));

        if (Input.GetAxisRaw("Vertical") != 0 && player.move == 0 && !entered)
        {
            // While climbing, the distance joint only limits the maximum length. Otherwise it
            // holds a fixed distance.
            player.distJoint.maxDistanceOnly = true;

            if (i < player.climbArray.snakeParts.Length - 1 && i > 0)
            {
                player.animator.SetFloat("climbingF", climbPower);
            }
            else
            {
                player.animator.SetFloat("climbingF", 0);
            }
            // Full input moves the anchor 20 units per second, about 0.33 per frame at 60 fps.
            player.armaJoint.connectedAnchor = Vector2.MoveTowards(player.armaJoint.connectedAnchor, partJoint.anchor, verticalAxis * 20 * Time.deltaTime);
            

            // The anchor goes to world space and then into the next part's local space, so the
            // grip point stays put in the world while the joint changes body.
            if (distance < 0.3f && Input.GetAxis("Vertical") > 0 && i >= 1)
            {
                player.armaJoint.connectedAnchor = (player.climbArray.snakeParts[i].transform.TransformPoint(player.armaJoint.connectedAnchor));
                i--;
                player.armaJoint.connectedAnchor = (player.climbArray.snakeParts[i].transform.InverseTransformPoint(player.armaJoint.connectedAnchor));
                player.armaJoint.connectedBody = player.climbArray.snakeParts[i].GetComponent<Rigidbody2D>();
            }
            else if (distance < 0.3f && Input.GetAxis("Vertical") < 0 && i < player.climbArray.snakeParts.Length - 1)
            {
                player.armaJoint.connectedAnchor = (player.climbArray.snakeParts[i].transform.TransformPoint(player.armaJoint.connectedAnchor));
                i++;
                player.armaJoint.connectedAnchor = (player.climbArray.snakeParts[i].transform.InverseTransformPoint(player.armaJoint.connectedAnchor));
                player.armaJoint.connectedBody = player.climbArray.snakeParts[i].GetComponent<Rigidbody2D>();
            }
        }
        else
        {
            player.distJoint.maxDistanceOnly = false;
            player.animator.SetFloat("climbingF", 0); 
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
        // Touching a platform lifts the player 1.5 units and ends the swing.
        if (col.gameObject.tag == "Platform")
        {
            player.transform.position = new Vector3(player.transform.position.x, player.transform.position.y + 1.5f);
            player.ChangeState(new ArmaAndSnake(player));
        }
    }
}
