/*
 * A rock in the gopher boss arena that turns dynamic and follows curve offsets from its spawn
 * point when the Armadillo touches it. It breaks on hitting the Ground or the boss, when the boss
 * is hit, or on the playerDeath or lava events. Breaking shakes the camera, clears the boss's
 * blocked flag for the side set by leftSide, hides the rock, and destroys it once its particles
 * finish.
 */
using UnityEngine;

public class DropRockOnBoss : MonoBehaviour
{
	[SerializeField] AnimationCurve x;
	[SerializeField] AnimationCurve y;
	bool active;
	[SerializeField] float timerX;
	[SerializeField] float timerY;
	[SerializeField] float magX;
	[SerializeField] float magY;
	Vector3 orig;
	GopherBoss gB;
	[SerializeField] bool leftSide;

	void Start ()
    {
		gB = GameObject.FindObjectOfType<GopherBoss>();
		orig = transform.position;
	}
	void OnEnable()
	{
		EventManager.StartListening("playerDeath", Break);
		EventManager.StartListening("lava", Break);
	}
	void OnDisable()
	{
		EventManager.StopListening("playerDeath", Break);
		EventManager.StopListening("lava", Break);
	}

	// Update is called once per frame
	void Update ()
    {
		// Any rock breaks while the boss's Hit flag is set, not only the rock that struck it.
		if(gB.Hit)
		{
			Break();
		}
		if (active)
		{
			// The timers run at double speed, so a curve spanning 0 to 1 finishes in half a
			// second.
			timerX += Time.deltaTime * 2;
			timerY += Time.deltaTime * 2;
			transform.position = new Vector3(orig.x + (x.Evaluate(timerX) * magX), orig.y + (y.Evaluate(timerY) * magY), transform.position.z);
		}
		
	}

	void OnCollisionEnter2D(Collision2D col)
	{
		if (col.gameObject.tag == "Armadillo")
		{
			GetComponent<Rigidbody2D>().isKinematic = false;
			active = true;
		}
		if (col.gameObject.tag == "Ground")
		{
			Break();
		}
		if (col.gameObject.tag == "Boss")
		{
			active = false;
			// GopherBoss reads this flag in its Update and calls TakeDamage.
			gB.Hit = true;
			GetComponent<Rigidbody2D>().isKinematic = true;
			Break();
		}
	}

	void Break()
	{
		Camera.main.GetComponent<ScrollingCamera2D>().StartShake(.5f, .1f);
		GetComponent<BoxCollider2D>().enabled = false;
		if (leftSide == false)
		{
			gB.RightBlocked = false;
		} else if (leftSide == true)
		{
			gB.LeftBlocked = false;
		}
		GetComponent<SpriteRenderer>().enabled = false;
		GetComponent<ParticleSystem>().Play();
		Destroy(gameObject, GetComponent<ParticleSystem>().duration);
	}
}
