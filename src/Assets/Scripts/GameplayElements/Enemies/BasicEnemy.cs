/*
 * Patrols sideways between two x bounds fixed at Start, reversing direction and flipping its
 * sprite at each bound, while a small constant downward velocity holds it down.
 */
using UnityEngine;

public class BasicEnemy : MonoBehaviour
{
    public float distance;
    public float maxDistance;
    public float minDistance;
    public float move;
	private Rigidbody2D rigidb;
	private float value;
	private bool facingRight = true;

	void Start()
	{
		rigidb = GetComponent<Rigidbody2D>();
		// The bounds come from the spawn x only, so x=10 with distance=4 gives 6 to 14, and later
		// changes to distance have no effect.
		minDistance = transform.position.x - distance;
		maxDistance = transform.position.x + distance;
	}
    void Update()
    {
		rigidb.velocity = new Vector2(move, -0.5f);

        if (transform.position.x >= maxDistance)
        {
            // Using Abs instead of negating keeps the direction stable if the bound is still
            // exceeded on the next frame.
            move = -Mathf.Abs(move);
            if (facingRight)
            {
                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
                facingRight = !facingRight;
            }
        }
        if (transform.position.x <= minDistance)
        {
            move = Mathf.Abs(move);
            if (!facingRight)
            {
                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
                facingRight = !facingRight;
            }
        }
	}
}
