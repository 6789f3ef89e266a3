/*
 * Plays a snowball's impact with the ground. Touching a trigger tagged "Ground" starts the "dead"
 * animation and shuts off its physics, then Update fades the sprite and destroys the object.
 */
using UnityEngine;

public class SnowballHitGround : MonoBehaviour
{
    private Animator animator;
    private Rigidbody2D rigidb;
    private CircleCollider2D coll;
    private SpriteRenderer sR;
    private Color zeroAlpha;
    private bool fade;

    void Start()
    {
        animator = GetComponent<Animator>();
        rigidb = GetComponent<Rigidbody2D>();
        coll = GetComponent<CircleCollider2D>();
        sR = GetComponent<SpriteRenderer>();
        zeroAlpha = new Color(255, 255, 255, 0);
        fade = false;
    }

    void Update()
    {
        if(fade)
        {
            // Lerp by deltaTime closes a small share of the remaining gap each frame, so alpha
            // eases out. The object is destroyed once alpha reaches 0.1 instead of waiting for an
            // exact zero.
            sR.color = Color.Lerp(sR.color, zeroAlpha, Time.deltaTime);
            if(sR.color.a <= 0.1f)
                Destroy(gameObject);
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if(col.gameObject.tag == "Ground"){
            animator.SetTrigger("dead");
            // A kinematic body with a disabled collider stops the snowball from falling further or
            // triggering again while it fades.
            rigidb.isKinematic = true;
            coll.enabled = false;
            fade = true;
        }
    }
}
