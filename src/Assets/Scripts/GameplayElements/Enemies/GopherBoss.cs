using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gopher boss. Most states advance through WaitFor coroutines and animation events rather than per
/// frame. The waiting flag keeps at most one WaitFor pending.
/// </summary>
public class GopherBoss : MonoBehaviour
{
	enum States {Hiding, Appear, Right, Left, Down, DropRock, ThrowRocks, MeleeHit, Damaged, HidingLava, Wait}
	[SerializeField] States state;
	Animator animator;
	BoxCollider2D boxCol;
	FacePlayer orient;
	[SerializeField] GameObject[] appearingPoints = new GameObject[3];
	[SerializeField] int hp;
	[SerializeField] int place;
	[SerializeField] int rockWaves;
	bool waiting;
	bool leftBlocked;
	bool rightBlocked;
	bool hit;
	GameObject rock;
	GameObject smallRock;
	[SerializeField] GameObject instantiateRock;
	[SerializeField] GameObject instSmallRock;
	[SerializeField] float distanceToPlayer;
	[SerializeField] AudioClip hitSound;
	AudioSource aS;
	float[] spawnLocations = new float[] { -1.25f, -1f, -0.75f, -0.5f, -0.25f, 0, 0.25f, 0.5f, 0.75f, 1f, 1.25f };


	void OnEnable ()
	{
		EventManager.StartListening("lavaDown", StopHideLava);
		EventManager.StartListening("playerDeath", Reset);
	}

	void OnDisable()
	{
		EventManager.StopListening("lavaDown", StopHideLava);
		EventManager.StopListening("playerDeath", Reset);
	}

	void Reset()
	{
		// Cancels any pending WaitFor so that no stale transition fires after the reset.
		StopAllCoroutines();
		hp = 4;
		// Outside HidingLava it fades out and clears waiting. Under lava, StopHideLava takes care
		// of that later.
		if(state != States.HidingLava) { animator.SetTrigger("fade"); waiting = false; }
		leftBlocked = rightBlocked = false;
		state = States.Hiding;
	}
	void BeginRotation()
	{
		waiting = false;
		state = States.Hiding;
	}

	void Start () {
        orient = GetComponent<FacePlayer>();
		boxCol = GetComponent<BoxCollider2D>();
        animator = GetComponent<Animator>();
		aS = GetComponent<AudioSource>();
		waiting = leftBlocked = rightBlocked = false;
        animator.SetTrigger("fade");
	}

	// Update is called once per frame
	void Update ()
    {
		// Distance is tracked only at the bottom point. Elsewhere it keeps its last value.
		if (place == 2)
		{
			distanceToPlayer = Vector3.Distance(transform.position, orient.Target.transform.position);
		}
		// A hit overrides the state before the switch runs. TakeDamage clears hit.
		if (hit == true)
		{
			animator.SetBool("throwR", false);
			state = States.Damaged;
			TakeDamage();
		}
		switch (state)
		{
			case States.Hiding:
				Hiding();
				break;
			case States.Appear:
				Appear();
				break;
			case States.Right:
				RightPoint();
				break;
			case States.Left:
				LeftPoint();
				break;
			case States.Down:
				DownPoint();
				break;
			// ThrowRocks, DropRock, MeleeHit, Damaged and Wait do nothing per frame. They advance
			// only from WaitFor.
			case States.ThrowRocks:
				break;
			case States.HidingLava:
				HideLava();
				break;
		}
	}

	/// <summary>
	/// Idle state. Keeps the boss on the ground and hidden, then appears after 3 seconds.
	/// This state has animations that changes to the other states, animator is called to play transition.
	/// </summary>
	void Hiding()
	{
		animator.SetBool("hiding", true);
		animator.SetBool("throwR", false);
		// Hiding runs every frame, so the flag stops a new 3 second wait from starting each frame.
		if (waiting == false)
		{
			StartCoroutine(WaitFor(3));
		}
	}
	/// <summary>
	/// First state after waiting for some seconds. Runs a check between left blocking point, right blocking point and the bottom point
	/// to choose where to appear. If it spawns in bottom, then goes to Down state.
	/// </summary>
	void Appear()
	{
		animator.SetBool("hiding", false);
		waiting = false;
		// place is 0 for left, 1 for right and 2 for bottom, and it indexes appearingPoints.
		place = GetBlocks();
		switch (place)
		{
			case 0:
				state = States.Left;
				break;
			case 1:
				state = States.Right;
				break;
			case 2:
				state = States.Down;
				break;
		}
	}

	/// <summary>
	/// Just sets collider for player not to hit and kill it before it has to be.
	/// </summary>
	public void SetCollider(int i)
	{
		// The collider is only ever switched on at the bottom point and only switched off
		// elsewhere.
		if(i == 1 && state == States.Down)
		{
			boxCol.enabled = true;
		} else if (i == 0 && state != States.Down)
		{
			boxCol.enabled = false;
		}
	}

	/// <summary>
	/// Moves the gopher to the right point of the screen and calls GetActionUp.
	/// </summary>
	void RightPoint()
	{
		transform.position = appearingPoints[place].transform.position;
		orient.TurnToFace();
		// GetActionUp changes the state at once, so this runs a single frame.
		GetActionUp();
	}

	/// <summary>
	/// Moves the gopher to the left point of the screen and calls GetActionUp.
	/// </summary>
	void LeftPoint()
	{
		transform.position = appearingPoints[place].transform.position;
		orient.TurnToFace();
		GetActionUp();
	}

	/// <summary>
	/// Placed at bottom of the screen when following the player. Calls GetActionDown after 1s. 
	/// </summary>
	void DownPoint()
	{
		transform.position = appearingPoints[place].transform.position;
		orient.TurnToFace();
		if (waiting == false)
		{
			StartCoroutine(WaitFor(1));
		}
	}
	/// <summary>
	/// Hides underground while the lava is up.
	/// </summary>
	void HideLava()
	{
		animator.SetBool("hiding", true);
	}
	void StopHideLava()
	{
		waiting = false;
		state = States.Hiding;
	}

	/// <summary>
	/// Waits the given seconds, then runs the next action for the current state.
	/// </summary>
	IEnumerator WaitFor(float seconds)
	{
		// The state at the end of the wait decides the action, not the state when the wait
		// started.
		waiting = true;
		yield return new WaitForSeconds(seconds);
		if (state == States.DropRock)
		{
			DropRock();
		}
		else if (state == States.Hiding)
		{
			state = States.Appear;
		}
		else if (state == States.Damaged)
		{
			// After damage: fade out, hide under lava and raise the lava. lavaDown later returns
			// the boss to Hiding through StopHideLava.
			animator.SetTrigger("fade");
			state = States.HidingLava;
			EventManager.TriggerEvent("lava");
		}
		else if (state == States.Down)
		{
			GetActionDown();
		}
		else if (state == States.ThrowRocks)
		{
			// Melee is possible only from the bottom point.
			if (distanceToPlayer < 5f && place == 2)
			{
				MeleeHit();
			}
			else
			{
				ThrowRocks();
			}
		}
		else if (state == States.MeleeHit)
		{
			if (distanceToPlayer > 5f && place == 2)
			{
				ThrowRocks();
			}
			else
			{
				MeleeHit();
			}
		}
	}

	/// <summary>
	/// This function changes from the possible 1, 2 or 3 points of appearance for the gopher depending if 1, 2 ort 3 spaces are blocked. This function will be called before 
	/// Appear state.
	/// </summary>
	int GetBlocks()
	{
		if (hp > 2)
		{
			// Above 2 hp the boss appears on the free side. The bottom point is used only when
			// both sides are blocked.
			if (rightBlocked == true && leftBlocked == false)
			{
				return 0;
			}
			else if (leftBlocked == true && rightBlocked == false)
			{
				return 1;
			}
			else if (rightBlocked == true && leftBlocked == true)
			{
				return 2;
			}
			else
			{
				// RandomInt uses the integer Random.Range, so this gives 0 or 1.
				return RandomInt(0, 2);
			}
		}
		else
		{
			if (rightBlocked == true && leftBlocked == false)
			{
				// Rerolls out the blocked right point, leaving 0 or 2.
				int rock = RandomInt(0, 3);
				while (rock == 1)
				{
					rock = RandomInt(0, 3);
				}

				return rock;
			}
			else if (leftBlocked == true && rightBlocked == false)
			{
				int rock = RandomInt(0, 3);
				while (rock == 0)
				{
					rock = RandomInt(0, 3);
				}
				return rock;
			}
			else if (rightBlocked == true && leftBlocked == true)
			{
				return 2;
			}
			else
			{
				// Any of the three points.
				return RandomInt(0, 3);
			}
		}
	}

	/// <summary>
	/// This function will reduce Gopher's HP, and animate damaged body as it was damaged by player.
	/// </summary>
	void TakeDamage()
	{
		aS.PlayOneShot(hitSound);
		hit = false;
		boxCol.enabled = false;
		animator.SetTrigger("damage");
		
		EventManager.TriggerEvent("damage");
		// Reset restores hp to 4. Rotation checks for zero right after.
		hp--;
		Rotation();
		// A wait that is already pending will find Damaged. At zero hp, Rotation has set Wait, so
		// no WaitFor branch matches.
		if (waiting == false)
		{
			StartCoroutine(WaitFor(.5f));
		}
	}

	/// <summary>
	/// This action will be called in case the gopher spawned from one of the sides. State will then be changed.
	/// </summary>
	void GetActionUp()
	{
		//If hp is greater than 3, the boss always drops a rock, otherwise it randomly drops a rock or throws rocks.
		waiting = false;
		if (hp > 3)
		{
			state = States.DropRock;
			if (waiting == false)
			{
				StartCoroutine(WaitFor(2));
			}
		}
		else if (hp <= 3)
		{
			// 0 to 6: only 5 or 6 throws, two times in seven.
			if (RandomInt(0, 7) > 4)
			{
				state = States.ThrowRocks;
			}
			else
			{
				state = States.DropRock;
			}
			if (waiting == false)
			{
				StartCoroutine(WaitFor(3));
			}
		}
	}

	/// <summary>
	/// This action will be called in case the gopher spawned in the bottom of the arena.
	/// </summary>
	void GetActionDown()
	{
		if (distanceToPlayer > 5f)
		{
			state = States.ThrowRocks;
		}
		else
		{
			state = States.MeleeHit;
		}
		waiting = false;
		if (waiting == false)
		{
			StartCoroutine(WaitFor(1));
		}
	}

	/// <summary>
	/// Drops a rock with a custom script on the space that the boss has spawned. It's block points up to 2 points.
	/// </summary>
	void DropRock()
	{
		waiting = false;
		// Points 0 and 1 block their side. A drop at the bottom point blocks nothing.
		if (appearingPoints[place].GetComponent<OnArea>().Active == true)
		{
			animator.SetTrigger("drop");
			if (place == 0)
			{
				leftBlocked = true;
			}
			else if (place == 1)
			{
				rightBlocked = true;
			}
			animator.SetTrigger("fade");
			state = States.Hiding;
		} else
		{
			animator.SetTrigger("fade");
			state = States.Hiding;
		}
	}

	/// <summary>
	/// The boss throws 6 rocks in total upwards or in changing angles just above the boss when the player is far away. If on the ground, it's going to always throw it upwards.
	/// </summary>
	void ThrowRocks()
	{
		waiting = false;
		animator.SetTrigger("throwRock");
		// With either side open the boss hides again. Only with both sides blocked does it keep
		// attacking from below.
		if (leftBlocked == false || rightBlocked == false)
		{
			animator.SetTrigger("fade");
			state = States.Hiding;
		} else
		{
			GetActionDown();
		}

		if (distanceToPlayer < 5f && place == 2)
		{
			state = States.MeleeHit;
			if (waiting == false)
			{
				StartCoroutine(WaitFor(.5f));
			}
		}
	}

	/// <summary>
	/// Swings his fists at player if he's close, moves in a ranged swing for the player to avoid getting hit. If on the ground, he's going to be hitting player.
	/// </summary>
	void MeleeHit()
	{
		waiting = false;
		animator.SetTrigger("attack");
		if (leftBlocked == false || rightBlocked == false)
		{
			animator.SetTrigger("fade");
			state = States.Hiding;
		}
		else if (distanceToPlayer > 5f)
		{
			state = States.ThrowRocks;
			if (waiting == false)
			{
				StartCoroutine(WaitFor(.5f));
			}
		}
		else
		{
			GetActionDown();
		}
	}

	/// <summary>
	/// This function is used to deliver a random number between a min and max to change the gopher's points to
	/// appear in the arena.
	/// </summary>
	int RandomInt(int min, int max)
	{
		int i = Random.Range(min, max);
		return i;
	}

	/// <summary>
	/// Checks how much hp the boss has left and starts the cutscene when it reaches zero.
	/// </summary>
	void Rotation()
	{
		// Only zero hp has an effect: Wait halts the machine and the cutscene event fires.
		switch (hp)
		{
			case 4:
				break;
			case 3:
				break;
			case 2:
				break;
			case 1:
				break;
			case 0:
				state = States.Wait;
				EventManager.TriggerEvent("cutscene");
				break;
		}
	}
	/// <summary>
	/// Throws big rocks with gravity. If hits on the ground, the rock destroys. If hits gopher, he harms it. 
	/// </summary>
	void CreateRock()
	{
		rock = Instantiate(instantiateRock, transform.position, Quaternion.identity) as GameObject;
	}

	/// <summary>
	/// Animation event. Shoots small rocks in random angles in a constant.
	/// </summary>
	void SpawnRocks()
	{
		for (int j = 0; j <= 5; j++)
		{
			float spawns = spawnLocations[Random.Range(0, spawnLocations.Length)];
			// Rocks are parented to the boss, so they move with it.
			smallRock = Instantiate(instSmallRock, transform.position, Quaternion.identity, this.transform) as GameObject;
			smallRock.transform.Rotate(new Vector3(0, 0, Random.Range(10, 90)));
			smallRock.GetComponent<Rigidbody2D>().AddForce(new Vector2(spawns, 1f) * 15f, ForceMode2D.Impulse);
		}
	}
	public bool LeftBlocked
	{
		get
		{
			return leftBlocked;
		} set
		{
			leftBlocked = value;
		}
	}
	public bool RightBlocked
	{
		get
		{
			return rightBlocked;
		}
		set
		{
			rightBlocked = value;
		}
	}
	/// <summary>
	/// DropRockOnBoss sets this when a rock reaches the boss. Update consumes it.
	/// </summary>
	public bool Hit
	{
		get
		{
			return hit;
		}
		set
		{
			hit = value;
		}
	}
}
