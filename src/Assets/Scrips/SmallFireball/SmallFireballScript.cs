/*
 * Turns a small fireball to follow its flight path. On its first collision it stops, plays the
 * "dead" animation and is removed half a second later. If it hit the armadillo, it also takes one
 * hp.
 */
using UnityEngine;

public class SmallFireballScript : MonoBehaviour
{
    public ParticleSystem smoke;

    private Rigidbody2D rigidb;
    [SerializeField]
    private float angle;
    [SerializeField]
    private Vector2 r;
    private bool dead;
    public float facing = 1;

    void Start()
    {
        dead = false;
        rigidb = GetComponent<Rigidbody2D>();
        r = rigidb.velocity;
        // Facing depends on the starting horizontal velocity: zero or leftward gives 1, and
        // rightward gives -1 and sets flipY false.
        if(r.x <= 0f)
            facing = 1;
        else
        {
            facing = -1;
            GetComponent<SpriteRenderer>().flipY = false;
        }

    }

    void FixedUpdate()
    {
        if (!dead)
        {
            r = rigidb.velocity;
            // Vector2.Angle is unsigned, 0 to 180. With facing 1 the reference is up, so velocity
            // (-1,0) gives 90 and straight down gives 180. With facing -1 the reference is down,
            // so velocity (1,-1) gives 45.
            angle = Vector2.Angle(new Vector2(0, 1 * facing), rigidb.velocity.normalized);
            transform.rotation = Quaternion.Euler(new Vector3(transform.rotation.x, transform.rotation.y, angle));
        }
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        // dead stops FixedUpdate from turning the sprite again after it is reset.
        dead = true;
        transform.rotation = Quaternion.Euler(0f, 0f, 0f);
        GetComponent<SpriteRenderer>().flipY = false;
        GetComponent<Animator>().SetTrigger("dead");
        GetComponent<Rigidbody2D>().isKinematic = true;
        GetComponent<CircleCollider2D>().enabled = false;
        Destroy(gameObject, 0.5f);
        if (col.gameObject.tag == "Armadillo")
        {
            // The armadillo must carry a DeathScript component for this line to work.
            col.gameObject.GetComponent<DeathScript>().hp--;
        }
        
    }
}
