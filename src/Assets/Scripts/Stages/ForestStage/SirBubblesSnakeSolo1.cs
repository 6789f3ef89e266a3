/*
 * Drives a pursuer that follows the object tagged SoloSnake along a trail of its past positions.
 * While active, Update adds a breadcrumb to posQ each time the snake has moved more than 2 units
 * from the last one. The state machine walks those breadcrumbs in Follow, heads straight for the
 * snake in Chase, and steers away from ground in Avoid. Activation starts a music crossfade; the
 * snake's hp falling below 1 calls Reset, which fades the music back and returns to Idle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class SirBubblesSnakeSolo1 : MonoBehaviour {

	/// <summary>
	/// Breadcrumb trail of snake positions, oldest first; SetPositions refills it before each
	/// Dequeue so it is never taken from empty.
	/// </summary>
	Queue<Vector3> posQ;
	Rigidbody2D rigidb;
	[SerializeField]
	private GameObject snake;
	[SerializeField]
	private float speed = 30;
	private float timer = .5f;
	[SerializeField]
	private SnakeSolo snakeScript;
	public Vector3 target;
	public float distanceToSnake;
	public float distanceToWP;
	[SerializeField]
	private float snakeToPoint;
	[SerializeField]
	private AudioClip normalMusic;
	[SerializeField]
	private AudioClip bubblesMusic;
	[SerializeField]
	private AudioSource music;
	public bool active;
	[SerializeField]
	private LayerMask groundLayer;
	private RaycastHit2D circleHit;
	[SerializeField]
	private float angle;
	[SerializeField]
	private States states;
	[SerializeField]
	private Vector3 dir;
	[SerializeField]
	private Vector3 orig;
	private Vector3 lastPos;
	private AudioSource aS;
	// Use this for initialization
	void Start () {
		aS = GetComponent<AudioSource> ();
		states = States.Idle;
		posQ = new Queue<Vector3> ();
		rigidb = GetComponent<Rigidbody2D> ();
		snake = GameObject.FindGameObjectWithTag ("SoloSnake");
		snakeScript = snake.GetComponent<SnakeSolo> ();
		active = false;
		lastPos = snake.transform.position;
	}



	// Update is called once per frame
	void Update () {
		if (active) {
			GetComponent<Animator> ().SetBool ("active", true);
			distanceToWP = Vector2.Distance (transform.position, target);
			distanceToSnake = Vector2.Distance (transform.position, snake.transform.position);
			snakeToPoint = Vector3.Distance (snake.transform.position, lastPos);
			if (!aS.isPlaying) {
				aS.Play ();
			}
			if (snakeScript.ds.hp < 1) {
				Reset ();
			}
			timer -= Time.deltaTime;
			if (snakeToPoint > 2) {
				posQ.Enqueue (snake.transform.position);
				lastPos = snake.transform.position;
			}
		}
		// Cast against groundLayer around the current position every frame; a hit moves Follow or
		// Chase into Avoid.
		circleHit = Physics2D.CircleCast (transform.position, 1.5f, new Vector2(0,0),1.5f,groundLayer);
		switch (states) {
		case States.Idle:
			GetComponent<Animator> ().SetBool ("active", false);
			if (active) {
				StartCoroutine (BubblesMusic (true));
				states = States.Follow;

			}
			break;
		case States.Follow:
			transform.position = Vector2.MoveTowards (transform.position, target, speed * Time.deltaTime);
			// Close to the current breadcrumb while the snake is still over 10 units away: advance
			// to the next breadcrumb.
			if (distanceToWP < 5 && distanceToSnake > 10) {
				SetPositions ();
				target = posQ.Dequeue ();
			} else if (distanceToSnake < 10) {
				target = snake.transform.position;
				states = States.Chase;
			}
			if (circleHit) {
				states = States.Avoid;
				// dir points from the ground hit toward the pursuer; a third of it shifts the
				// target away from the obstacle.
				dir = (transform.position - new Vector3 (circleHit.point.x, circleHit.point.y, transform.position.z));
				target += dir / 3;
				orig = target;
			}
			break;
		case States.Chase:
			target = snake.transform.position;
			transform.position = Vector2.MoveTowards (transform.position, target, speed * Time.deltaTime);
			// Falling back to Follow clears the trail and restarts it at the snake's current
			// position.
			if (distanceToSnake > 5) {
				ResetQueue ();
				states = States.Follow;
			}
			if (circleHit) {
				states = States.Avoid;
				dir = (transform.position - new Vector3 (circleHit.point.x, circleHit.point.y, transform.position.z));
				target += dir / 3;
				orig = target;
			}
			break;
		case States.Avoid:
			// orig takes the already shifted target each frame, so the push away from ground adds
			// up for as long as the cast keeps hitting.
			orig = target;
			transform.position = Vector2.MoveTowards (transform.position, target, speed * Time.deltaTime);
			if (circleHit) {
				dir = (transform.position - new Vector3 (circleHit.point.x, circleHit.point.y, transform.position.z));
				target = orig + dir / 3;
			} else if (distanceToWP < 3 && distanceToSnake > 5) {
				SetPositions ();
				target = posQ.Dequeue ();
				states = States.Follow;
			} else if (distanceToSnake < 5) {
				states = States.Chase;
			}

			break;
		}

	}

	void Reset(){
		rigidb.velocity = new Vector2 (0, 0);
		states = States.Idle;
		active = false;
		StartCoroutine (BubblesMusic (false));
		aS.Stop ();
	}

	/// <summary>
	/// Adds the snake's position twice and takes one entry off the front. Example: [A, B] becomes
	/// [A, B, S, S], target becomes A, and the caller's Dequeue then yields B, leaving [S, S].
	/// </summary>
	void SetPositions(){

		posQ.Enqueue (snake.transform.position);
		posQ.Enqueue (snake.transform.position);
		target = posQ.Dequeue();
	}

	/// <summary>
	/// Scene view lines: yellow to the target, red to the last ground hit, green along the
	/// avoidance vector.
	/// </summary>
	void OnDrawGizmos(){
		Gizmos.color = Color.yellow;
		Gizmos.DrawLine (transform.position, target);
		Gizmos.color = Color.red;
		Gizmos.DrawLine (circleHit.point, transform.position);
		Gizmos.color = Color.green;
		Gizmos.DrawLine (dir + transform.position, transform.position);
	}

	/// <summary>
	/// Called on activation and when leaving Chase; afterwards the queue holds one entry, the
	/// snake's current position.
	/// </summary>
	public void ResetQueue(){
		posQ.Clear ();
		SetPositions ();
	}

	/// <summary>
	/// Fades the music out at v per second, swaps the clip and fades back in. Example: from full
	/// volume, activating (v 5) fades out in about 0.2 s and deactivating (v 1) in about 1 s;
	/// MoveTowards lands exactly on 0 and 1, so both loops end.
	/// </summary>
	IEnumerator BubblesMusic(bool active){
		float v = 1;
		if (active) {
			v = 5;
		} else {
			v = 1;
		}
		while (music.volume != 0) {
			music.volume = (Mathf.MoveTowards (music.volume, 0, v * Time.deltaTime));
			yield return 0;
		}
		if (active) {
			music.clip = bubblesMusic;

		} else {
			music.clip = normalMusic;

		}
		music.Play ();
		while (music.volume != 1) {
			music.volume = (Mathf.MoveTowards (music.volume, 1, v * Time.deltaTime));
			yield return 0;
		}
		yield return 0;
	}

	private enum States
	{
		Idle,
		Follow,
		Chase,
		Avoid
	}
}
