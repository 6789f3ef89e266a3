/*
 * Reports whether any collider on the ground layers overlaps a thin strip under this object's
 * collider.
 */
using UnityEngine;

public class SetGrounded : MonoBehaviour {

    [SerializeField]
    private LayerMask whatIsGround;
    [SerializeField]
    [Tooltip("How far under the collider the ground is looked for")]
    private float checkDepth = 0.1f;

    // Whether ground is right under the collider, as PlayerC.SetGroundedState checks for the player
    public bool Grounded
    {
        get
        {
            Bounds bounds = GetComponent<Collider2D>().bounds;
            Vector2 leftTop = new Vector2(bounds.min.x, bounds.min.y);
            // The strip spans the collider's full width and reaches checkDepth below its bottom;
            // for example, bounds from y 0 to 1 with depth 0.1 check y -0.1 to 0.
            Vector2 rightBottom = new Vector2(bounds.max.x, bounds.min.y - checkDepth);
            return Physics2D.OverlapArea(leftTop, rightBottom, whatIsGround) != null;
        }
    }
}
