using UnityEngine;

/// <summary>
/// Class handling the parallax and looping back of background layers according to the camera movements
/// </summary>
public class LoopingBackground : MonoBehaviour
{
    /// <summary>
    /// A vector that determines the translation for the layer
    /// </summary>
    public Vector3 translation;
    /// <summary>
    /// Camera object
    /// </summary>
    public Transform target;
    /// <summary>
    /// Distance of camera from the layer
    /// </summary>
    float dist;
    /// <summary>
    /// Speed at which the layer should move relative to the camera
    /// </summary>
    public float speed;

    /// <summary>
    /// Position vector for the layer
    /// </summary>
    Vector3 backPos;
    /// <summary>
    /// Width of the layer
    /// </summary>
    public float width;
    /// <summary>
    /// Height of the layer
    /// </summary>
    public float height;

    // X coordinates of the background
    float X;

    //Y coordinates of the background
    float Y;

    /// <summary>
    /// Method called when the monobehaviour is activated
    /// </summary>
    void Start()
    {
        // World-space bounds, so the sprite's scale is included.
        height = GetComponent<SpriteRenderer>().bounds.size.y;
        width = GetComponent<SpriteRenderer>().bounds.size.x;
    }

    /// <summary>
    /// Method called every frame
    /// </summary>
    void Update()
    {

        // Distance covers all three axes, so a z offset from the camera counts too.
        dist = Vector3.Distance(target.position, transform.position);

        // Translate moves in local space, by translation × speed per second.
        transform.Translate(translation * speed * Time.deltaTime);

        // Once farther than one width, the layer jumps ahead.
        if (dist > width)
        {
            MoveToBeginning();
        }
    }

    /// <summary>
    /// Method used to trigger the end of one layer in order to the start the other layer
    /// </summary>
    void MoveToBeginning()
    {
        backPos = this.gameObject.transform.position;
        // Shifts by one width right and one height down: (0, 0) with width 20 and height 10
        // becomes (20, -10).
        X = backPos.x + width;
        Y = backPos.y - height;
        this.gameObject.transform.position = new Vector3(X, Y, backPos.z);
    }


}
