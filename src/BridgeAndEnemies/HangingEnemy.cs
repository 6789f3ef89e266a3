/*
 * Bounces an object inside a square of half-width distance around its start position by rewriting
 * its Rigidbody2D velocity each frame and flipping the sign of moveX or moveY at each edge, with
 * the sprite mirrored to the x direction. While grabbed it draws at sorting order -1, and on
 * playerRespawn it returns to the start with its original velocity components.
 */
using UnityEngine;

public class HangingEnemy : MonoBehaviour
{
    Vector3 startPos;
    public float startDist, distance;
    float maxDistanceX, minDistanceX, maxDistanceY, minDistanceY;
    public float moveX, moveY, origX, origY;
    Rigidbody2D rigidb;
    SpriteRenderer sR;
    IsGrabbed grabbed;

    int order;

    // Use this for initialization
    void Start()
    {
        grabbed = GetComponent<IsGrabbed>();
        origX = moveX;
        origY = moveY;
        sR = GetComponent<SpriteRenderer>();
        order = sR.sortingOrder;
        startPos = transform.position;
        rigidb = GetComponent<Rigidbody2D>();
        minDistanceX = transform.position.x - distance;
        maxDistanceX = transform.position.x + distance;

        minDistanceY = transform.position.y - distance;
        maxDistanceY = transform.position.y + distance;
    }

    // Update is called once per frame
    void Update()
    {
        if (grabbed.Grabbed) {
            sR.sortingOrder = -1;
        }
        else
            sR.sortingOrder = order;

        startDist = Vector3.Distance(startPos, transform.position);

        // Set every frame, so the body holds this velocity regardless of forces or collisions from
        // the previous physics step.
        rigidb.velocity = new Vector2(moveX, moveY);


        if (transform.position.x >= maxDistanceX) {
            // Abs keeps the flip from toggling back, so overshooting the edge for several frames
            // still leaves it heading inward.
            moveX = -Mathf.Abs(moveX);
            sR.flipX = false;
        }

        if (transform.position.x <= minDistanceX) {
            moveX = Mathf.Abs(moveX);
            sR.flipX = true;
        }

        if (transform.position.y >= maxDistanceY) {
            moveY = -Mathf.Abs(moveY);
        }

        if (transform.position.y <= minDistanceY) {
            moveY = Mathf.Abs(moveY);
        }


    }

    void OnEnable()
    {
        EventManager.StartListening("playerRespawn", ResetPos);
    }

    void OnDisable()
    {
        EventManager.StopListening("playerRespawn", ResetPos);
    }

    void ResetPos()
    {
        transform.position = startPos;
        moveX = origX;
        moveY = origY;
    }
}
