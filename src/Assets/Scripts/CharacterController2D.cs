/*
 * Moves a 2D body with its own gravity and ground clamping instead of engine gravity. Each
 * FixedUpdate reads the Rigidbody2D velocity, box-casts down for ground (skipped while rising from
 * a jump), edits the velocity by state and writes it back. A cast hit makes the state HitGround,
 * and the next velocity update turns that into Grounded. Jump switches Grounded to Jumping, and
 * Jumping becomes Airborne once vertical speed reaches zero. An empty cast makes the state
 * Airborne. Motion and Jump are set from outside, for example by PlayerInput.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D), typeof(Collider2D))]
public class CharacterController2D : MonoBehaviour
{
    // movement config
    public float MovementSpeed = 1; // wie schnell bewegt er sich pro sekunde
    public float AirAcceleration = 1;
    public float GroundAcceleration = 1;
    public float JumpHeight = 1; // wie hoeht hüpft er
    public float TimeToApex = 1; // flugzeit bis zum höhepunkt
    [Range(5, 70)]
    public int SlopeLimit = 45;

    [Tooltip("Clamp determines when the character is grounded. It sweeps straight down through the center point of the gameobject. Generally this should be the same size as the character's collider on the X-axis but smaller on the Y-axis.")]
    public Vector2 ClampSize = Vector2.one;
    [Tooltip("Determines how far the default clamp should sweep. The clamp should sweep past the character's collider.")]
    public float ClampDistance;
    [Tooltip("Determines how much the clamp distance is extended when the character is grounded. Higher values help to stick slopes better but increase clamping when moving down steps.")]
    public float GroundedClampDistanceAddition;

    [Tooltip("The distance which the character maintains from ground.")]
    public float GroundOffset = 4f;
    [Tooltip("When the character is grounded and its distance to the ground is above this value, the character will be snapped to the ground.")]
    public float GroundClampThreshold = 0.1f;

    private float moveThreshold = 0.01f;

    // references
    private Rigidbody2D rigidbody2D;
    private Collider2D collider2D;

    // state
    private ControllerState state;
    private RaycastHit2D[] hits;
    /// <summary>
    /// Recomputed every FixedUpdate from JumpHeight and TimeToApex, so inspector changes apply at
    /// once.
    /// </summary>
    private float gravity;
    /// <summary>
    /// Hit point y minus collider bottom: negative when the ground lies below the feet.
    /// </summary>
    private float distanceToGround;
    private Vector2 velocityThisFrame;
    private Vector2 surfaceNormal;



    // control values
    public float Motion { get; set; }

    public bool Jump { get; set; }

    private Vector2 SurfaceTangent
    {
        // The normal turned a quarter turn clockwise: flat ground (0, 1) gives (1, 0); a slope
        // with normal (-0.71, 0.71) gives (0.71, 0.71).
        get { return new Vector2(surfaceNormal.y, -surfaceNormal.x); }
    }

    private bool SlopeLimitHit
    {
        get
        {
            // The angle is rounded before the test, so with SlopeLimit 45 a 44.6° surface already
            // counts.
            return Mathf.RoundToInt(Vector2.Angle(Vector2.up, surfaceNormal)) >= SlopeLimit;
        }
    }

    private bool MovingUpSlope
    {
        get
        {
            // Horizontal velocity against the normal's x means climbing: normal (-0.71, 0.71) with
            // x velocity 2 gives -1.42, below zero.
            return state == ControllerState.Grounded && Vector2.Dot(new Vector2(velocityThisFrame.x, 0), surfaceNormal) < 0;
        }
    }

    private bool MovingDownSlope
    {
        get
        {
            return state == ControllerState.Grounded && Vector2.Dot(new Vector2(velocityThisFrame.x, 0), surfaceNormal) > 0;
        }
    }

    private bool StandingOnSlope
    {
        get
        {
            // Also true on flat ground or with zero x velocity, since the dot product is zero
            // then.
            return state == ControllerState.Grounded && Vector2.Dot(new Vector2(velocityThisFrame.x, 0), surfaceNormal) == 0;
        }
    }

    private enum ControllerState
    {
        Airborne,
        HitGround,
        Grounded,
        Jumping
    }

    private void Awake()
    {
        rigidbody2D = GetComponent<Rigidbody2D>();
        collider2D = GetComponent<Collider2D>();

        // Engine gravity is off because UpdateVelocity applies its own; rotation is frozen so the
        // body stays upright.
        rigidbody2D.gravityScale = 0;
        rigidbody2D.freezeRotation = true;
    }

    private void FixedUpdate()
    {
        // Velocity is copied out, changed by the two steps and written back once; inside
        // FixedUpdate, Time.deltaTime is the fixed step.
        velocityThisFrame = rigidbody2D.velocity;

        // Skipping the cast while jumping keeps the rising body from snapping back to the ground
        // it just left.
        if (state != ControllerState.Jumping)
        {
            LookForGround();
        }

        UpdateVelocity();

        rigidbody2D.velocity = velocityThisFrame;
    }

    private void LookForGround()
    {
        // The sweep is longer while grounded and grows by this step's vertical travel. Example:
        // 0.1 + 0.05 grounded + |-5| * 0.02 = 0.25.
        float clampDistance = ClampDistance + (state == ControllerState.Grounded ? GroundedClampDistanceAddition : 0);
        clampDistance += Mathf.Abs(velocityThisFrame.y) * Time.deltaTime;
        
        Vector2 clampSize = ClampSize;

        Vector3 pos = transform.position;
        // Casts from where the body will be horizontally after this step.
        pos.x += velocityThisFrame.x * Time.deltaTime;

        // find the raycast hit of the ground with the smallest angle
        surfaceNormal = Vector2.up;

        hits = Physics2D.BoxCastAll(pos, clampSize, 0, -Vector2.up, clampDistance);
        float smallestAngle = 90;
        // Stops at the first hit whose normal lies under 90° from up. surfaceNormal keeps the last
        // normal examined, so if no hit qualifies it ends on the final hit's normal and state is
        // unchanged.
        for (int i = 0; i < hits.Length; i++)
        {
            float angle = Vector2.Angle(Vector2.up, hits[i].normal);
            surfaceNormal = hits[i].normal;
            if (angle < smallestAngle)
            {
                // A grounded body stays Grounded; otherwise the hit is staged as HitGround for
                // UpdateVelocity.
                if (state != ControllerState.Grounded)
                {
                    state = ControllerState.HitGround;
                }

                smallestAngle = angle;
                distanceToGround = hits[i].point.y - collider2D.bounds.min.y;
                break; // we are assuming the first raycast is the smallest always, in some cases this might fail
            }
        }

        if (hits.Length == 0)
        {
            state = ControllerState.Airborne;
        }
    }

    private void UpdateVelocity()
    {
        // Gravity that reaches JumpHeight at TimeToApex: JumpHeight 2 and TimeToApex 0.5 give 2 *
        // 2 / 0.25 = 16.
        gravity = 2 * JumpHeight / (TimeToApex * TimeToApex);

        switch (state)
        {
            case ControllerState.Airborne:
                // The Lerp factor is AirAcceleration times the step, clamped to 1 by Mathf.Lerp;
                // 10 * 0.02 closes 20% of the gap each step.
                velocityThisFrame.x = Mathf.Lerp(velocityThisFrame.x, Motion * MovementSpeed, AirAcceleration * Time.deltaTime);
                velocityThisFrame.y -= gravity * Time.deltaTime;
                break;
            case ControllerState.HitGround:
                state = ControllerState.Grounded;
                // Vertical speed covers the gap to the ground in one step, plus GroundOffset.
                // Example: distanceToGround -0.05 with step 0.02 gives -2.5 + 4 = 1.5 at the
                // default offset.
                velocityThisFrame.y = distanceToGround / Time.deltaTime + GroundOffset;
                break;
            case ControllerState.Grounded:
                // Target speed is scaled by the tangent's x, so on the 45° slope above, full input
                // moves about 0.71 of MovementSpeed horizontally; vertical motion comes from the
                // clamp.
                velocityThisFrame.x = Mathf.Lerp(velocityThisFrame.x, SurfaceTangent.x * Motion * MovementSpeed, GroundAcceleration * Time.deltaTime);

                // Within GroundClampThreshold, the vertical speed stays as read from the body.
                if (Mathf.Abs(distanceToGround) > GroundClampThreshold)
                {
                    velocityThisFrame.y = distanceToGround / Time.deltaTime + GroundOffset;
                }

                if (SlopeLimitHit && MovingUpSlope)
                {
                    // Climbing a surface at or above SlopeLimit stops the body completely for this
                    // step.
                    velocityThisFrame = Vector2.zero;
                }

                if (Jump)
                {
                    state = ControllerState.Jumping;
                    // Launch speed that peaks at JumpHeight: with gravity 16 and height 2,
                    // sqrt(64) = 8, and the top comes after 8 / 16 = 0.5 s, which is TimeToApex.
                    velocityThisFrame.y = Mathf.Sqrt(2f * gravity * JumpHeight);
                }

                break;
            case ControllerState.Jumping:
                velocityThisFrame.x = Mathf.Lerp(velocityThisFrame.x, Motion * MovementSpeed, AirAcceleration * Time.deltaTime);
                velocityThisFrame.y -= gravity * Time.deltaTime;

                // At the apex the state turns Airborne, so ground casting resumes on the way down.
                if (velocityThisFrame.y <= 0)
                {
                    state = ControllerState.Airborne;
                }

                break;
        }
    }

    private void OnDrawGizmos()
    {
        // Nothing is drawn while jumping, matching the skipped ground cast.
        if (state == ControllerState.Jumping)
        {
            return;
        }

        float left = transform.position.x - ClampSize.x * 0.5f;
        float right = transform.position.x + ClampSize.x * 0.5f;
        float top = transform.position.y + ClampSize.y * 0.5f;
        float bottom = transform.position.y - ClampSize.y * 0.5f;
        float center = transform.position.y;  
        Vector2 topL = new Vector2(left, top);
        Vector2 topR = new Vector2(right, top);
        Vector2 centerL = new Vector2(left, center);
        Vector2 centerR = new Vector2(right, center);
        Vector2 bottomL = new Vector2(left, bottom);
        Vector2 bottomR = new Vector2(right, bottom);
        Vector2 clampBottomL = new Vector2(left, bottom - ClampDistance);
        Vector2 clampBottomR = new Vector2(right, bottom - ClampDistance);
        Vector2 clampGroundedBottomL = new Vector2(left, bottom - ClampDistance - GroundedClampDistanceAddition);
        Vector2 clampGroundedBottomR = new Vector2(right, bottom - ClampDistance - GroundedClampDistanceAddition);

        Vector2 cubeCenter = Vector2.zero;
        Vector2 cubeSize = Vector2.zero;

        // Red box covers the upper half of ClampSize, yellow the GroundedClampDistanceAddition
        // band at the bottom, and green the lower half plus ClampDistance.
        cubeCenter = new Vector2(transform.position.x, transform.position.y + ClampSize.y * 0.25f);
        cubeSize = new Vector2(ClampSize.x, ClampSize.y * 0.5f);

        Gizmos.color = new Color(0.92f, 0f, 0.016f, .25f);
        Gizmos.DrawCube(cubeCenter, cubeSize);
        Gizmos.color = new Color(0.92f, 0f, 0.016f, .25f);
        Gizmos.DrawLine(centerL, topL);
        Gizmos.DrawLine(topL, topR);
        Gizmos.DrawLine(topR, centerR);

        cubeCenter = new Vector2(transform.position.x, transform.position.y - ClampSize.y * 0.5f - ClampDistance - (GroundedClampDistanceAddition * 0.5f));
        cubeSize = new Vector2(ClampSize.x, GroundedClampDistanceAddition);

        Gizmos.color = new Color(1f, 0.92f, 0.016f, .5f);
        Gizmos.DrawCube(cubeCenter, cubeSize);
        Gizmos.color = new Color(1f, 0.92f, 0.016f, .5f);
        Gizmos.DrawLine(clampBottomL, clampGroundedBottomL);
        Gizmos.DrawLine(clampBottomR, clampGroundedBottomR);
        Gizmos.DrawLine(clampGroundedBottomL, clampGroundedBottomR);

        cubeCenter = new Vector2(transform.position.x, transform.position.y - ClampSize.y * 0.25f - (ClampDistance * 0.5f));
        cubeSize = new Vector2(ClampSize.x, (ClampSize.y * 0.5f) + ClampDistance);

        Gizmos.color = new Color(0f, 0.92f, 0.016f, .5f);
        Gizmos.DrawCube(cubeCenter, cubeSize);
        Gizmos.color = new Color(0f, 0.92f, 0.016f, .5f);
        Gizmos.DrawLine(centerL, clampBottomL);
        Gizmos.DrawLine(centerR, clampBottomR);
    }
}
