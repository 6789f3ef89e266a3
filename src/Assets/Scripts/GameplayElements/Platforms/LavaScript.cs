/*
 * Lava that cycles through rising, halting and descending. It rises only after the lava event sets
 * active, stops once y reaches -112, waits timerAmount seconds, then sinks until y drops below
 * -130. At the bottom it raises lavaDown once and clears active, so the next rise needs a new
 * event. Platform-tagged triggers swap the geyser sprites for the platforms while the lava covers
 * them.
 */
using UnityEngine;

public class LavaScript : MonoBehaviour
{
	enum movingState {rising, halt, decending}
	[SerializeField]
	movingState mState;
	public bool active;
	Rigidbody2D rB;
	[SerializeField] float timer;
	[SerializeField] float timerAmount;
	[SerializeField] float speed;
	Vector3 origPos;
	int i;
	[SerializeField] GameObject[] geysirs;
	[SerializeField] GameObject[] platforms;


	void Start()
	{
		rB = GetComponent<Rigidbody2D>();
		mState = movingState.rising;
		origPos = transform.position;
	}
	void OnEnable()
	{
		EventManager.StartListening("lava", Activate);
		EventManager.StartListening("playerRespawn", Reset);
	}
	void OnDisable()
	{
		EventManager.StopListening("lava", Activate);
		EventManager.StopListening("playerRespawn", Reset);
	}

	void Activate()
	{
		active = true;
	}
	void Reset()
	{
		transform.position = origPos;
		// On respawn the lava jumps back to its start and enters descending, so any cycle in
		// progress ends through the bottom check.
		mState = movingState.decending;
	}
	void Update ()
    {
		switch (mState)
		{
			case movingState.rising:
				if (active)
				{
					// While inactive, nothing sets velocity here, so the zero set at the bottom
					// keeps the lava still.
					rB.velocity = Vector2.up * speed;
					if (transform.position.y >= -112)
					{
						mState = movingState.halt;
					}
				}
				break;
			case movingState.halt:
				rB.velocity = Vector2.zero;
				// The timer is reset only when leaving halt, so each halt lasts a full
				// timerAmount.
				timer += Time.deltaTime;
				if (timer >= timerAmount)
				{
					mState = movingState.decending;
					timer = 0;

				}
				break;
			case movingState.decending:
				rB.velocity = Vector2.down * speed;
				if (transform.position.y < -130)
				{
					rB.velocity = Vector2.zero;
					mState = movingState.rising;
					
					// This guard makes lavaDown fire only for a descent that followed an
					// activation.
					if (active)
					{
						EventManager.TriggerEvent("lavaDown");
						active = false;
					}
					
				}
				break;
		}
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if(col.gameObject.tag == "Platform")
		{
			// Entering a Platform hides the geysers and enables the platforms; leaving reverses
			// both.
			foreach (GameObject g in geysirs)
			{
				g.GetComponent<SpriteRenderer>().enabled = false;
			}
			foreach(GameObject p in platforms)
			{
				p.SetActive(true);
			}
		}
	}
	void OnTriggerExit2D(Collider2D col)
	{
		if (col.gameObject.tag == "Platform")
		{
			foreach (GameObject g in geysirs)
			{
				g.GetComponent<SpriteRenderer>().enabled = true;
			}
			foreach (GameObject p in platforms)
			{
				p.SetActive(false);
			}
		}
	}
}
