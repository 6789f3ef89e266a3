/*
 * Moves an object around a closed loop of route transforms at an eased speed. It mirrors its x
 * scale to face either the Armadillo or SoloSnake found by tag, or a direction chosen by route
 * index against turningPoint. ChangeSpeed sets a goal speed that Update approaches gradually, and
 * ResetRoute snaps back to the first point at the speed it started with.
 */
using UnityEngine;

public class FigureFlyingEnemy : MonoBehaviour
{

    public float Speed { get { return speed; } set { speed = value;  } }

    [SerializeField] bool facePlayer, facingRight = true;
    /// <summary>
    /// x is the index of the current route target; when not facing the player, indices below
    /// turningPoint face left and above it face right, and at turningPoint the facing is kept.
    /// </summary>
    [SerializeField] int x, turningPoint;
    [SerializeField] float speed = 15f;
    [SerializeField] float distance;
    GameObject target;
    [SerializeField] Vector3 facingTarget;
    [SerializeField] float origSpeed;
    float wantedSpeed;
    public Transform[] route = new Transform[0];

    void Start()
    {
        if(target == null && facePlayer) {
            if (GameObject.FindGameObjectWithTag("Armadillo")) {
                target = GameObject.FindGameObjectWithTag("Armadillo");
            }
            else if (GameObject.FindGameObjectWithTag("SoloSnake")) {
                target = GameObject.FindGameObjectWithTag("SoloSnake");
            }
            else
                print("Add character with tag 'Armadillo' or 'SoloSnake'");
        }

        x = 0; 
        wantedSpeed = speed;
        origSpeed = speed;
    }

    void Update()
    {
        OrientCharacter();
        Move();
    }

    void OrientCharacter()
    {
        if (facePlayer) { // Turning towards the player
            facingTarget = target.transform.position;

            if ((transform.position.x > facingTarget.x && facingRight) || (transform.position.x < facingTarget.x && !facingRight)) {
                facingRight = !facingRight;
                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
            }
        }
        else { // Turning to predefined direction
            if ((x < turningPoint && facingRight) || (x > turningPoint && !facingRight)) {
                facingRight = !facingRight;
                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
            }
        }

        if (speed != wantedSpeed) {
            // Lerp with factor deltaTime closes about that fraction of the gap each frame, e.g. at
            // 60 fps going from 15 toward 5 the first step gives about 14.83.
            speed = Mathf.Lerp(speed, wantedSpeed, 1f * Time.deltaTime);
        }
    }

    void Move() // Flying to a route
    {
        // Measured before the move below, so the target switches on the frame after the point
        // comes within 0.5.
        distance = Vector3.Distance(transform.position, route[x].position);

        // Move towards the route
        transform.position = Vector3.MoveTowards(transform.position, route[x].position, speed * Time.deltaTime);

        // Change the goal when brid reaches the point
        if (distance < 0.5f && x < route.Length - 1) 
            x++;
        else if (distance < 0.5f && x >= route.Length - 1)
            x = 0;
    }

    void OnDrawGizmos()
    {
        if (route == null || route.Length == 0)
            return;

        Gizmos.color = Color.yellow;

        for (int i = 0; i < route.Length; i++) {

            if (i < route.Length - 1) { // Draw a line to the single goal
                Gizmos.DrawLine(route[i].position, route[i + 1].position);
            }
        }

        // Closing segment from the last point back to the first, matching the wrap to index 0 in
        // Move.
        Gizmos.DrawLine(route[route.Length - 1].position, route[0].position);
    }

    public void ChangeSpeed(float newSpeed)
    {
        wantedSpeed = newSpeed;
    }

    public void ResetRoute()
    {
        x = 0;
        transform.position = route[x].position;
        speed = origSpeed;
        wantedSpeed = origSpeed;
    }
}
