using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Badger boss, a state machine stepped once per frame. hp starts at 3, and each hit landed while
/// slapping or throwing costs one.
/// </summary>
public class BadgerScript : MonoBehaviour
{
	//Badger's states
	enum States {Hiding, DropRock, SlapPlayer, RotationSlap, ThrowRocks, ThrowRocksUp, HidingLava}
	[SerializeField] States state;

	//Appearing points, rock's prefab and instantiated rock
	[SerializeField] GameObject[] appearingPoints = new GameObject[3];
	[SerializeField] GameObject instantiateRock;
	GameObject rock;
	[SerializeField] GameObject instSmallRock;
	GameObject smallRock;
	[SerializeField] List<GameObject> sRocks = new List<GameObject>();
	[SerializeField] int i;

	//Health for this boss, timers and numbers for actions and blocking spaces to be instantiated at.
	[SerializeField] float hp = 3;
	[SerializeField] float timer;
	[SerializeField] float timeAmount;
	BoxCollider2D boxCol;
	SpriteRenderer sR;
	GameObject arma;
	public DeathScript dS;
	LavaScript lava;
	Animator animator;
	bool facingRight;
	public bool rightBlocked;
	public bool leftBlocked;
	public bool hit;
	[SerializeField] float distanceToPlayer;
	[SerializeField] float[] spawnLocations;

	void Start()
	{
		//Spawn locations on the angle for the rocks
		spawnLocations = new float[] {-1.25f, -1f, -0.75f, -0.5f, -0.25f, 0, 0.25f, 0.5f, 0.75f, 1f, 1.25f};
		facingRight = false;
		boxCol = GetComponent<BoxCollider2D>();
		arma = GameObject.FindGameObjectWithTag("Armadillo");
		dS = arma.GetComponent<DeathScript>();
		animator = GetComponent<Animator>();
		lava = GameObject.FindObjectOfType<LavaScript>();
		state = States.Hiding;
		timer = timeAmount;
		sR = GetComponent<SpriteRenderer>();
		boxCol.enabled = false;
		sR.enabled = false;
	}
	void Update()
	{
		//If player dies, reset boss' values.
		if(dS.hp < 1)
		{
			lava.active = false;
			// The integer Random.Range excludes the max, so the next appearance is point 0 or 1,
			// never the middle.
			i = Random.Range(0, 2);
			sR.enabled = false;
			boxCol.enabled = false;
			rightBlocked = false;
			leftBlocked = false;
			state = States.Hiding;
			animator.SetBool("throwR", false);
			hp = 3;
		}
		//State machine for badger
		switch (state)
		{
			case States.Hiding:
				Hiding();
				break;
			case States.DropRock:
				DropRock();
				break;
			case States.SlapPlayer:
				Slap();
				break;
			case States.RotationSlap:
				RotationSlap();
				break;
			case States.ThrowRocks:
				ThrowRocks();
				break;
			case States.ThrowRocksUp:
				ThrowRocksUp();
				break;
			case States.HidingLava:
				HideLava();
				break;
		}
		if (hp <= 0f)
			gameObject.SetActive(false);

	}

	///<summary>
	///First state. Idle state as it doesn't do anything and serves as a cycle to start and repeat, changing values depending on the number received.
	///</summary>
	void Hiding()
	{
		hit = false;
		timer -= Time.deltaTime;
		// Runs when the timer expires with at most one side blocked. The else branch handles both
		// sides blocked.
		if (timer < 0 && rightBlocked == false && leftBlocked == true || timer < 0 && leftBlocked == false && rightBlocked == true || timer < 0 && leftBlocked == false && rightBlocked == false)
		{
			timer = timeAmount;
			if(hp > 2)
			{
				state = States.DropRock;
			} else if (hp == 2)
			{
				// The integer overload gives 0 to 2, so a <= 1 picks DropRock two times in three.
				float a = Random.Range(0, 3);
				if(a <= 1)
				{
					state = States.DropRock;
				} else
				{
					state = States.ThrowRocksUp;
				}
			} else
			{
				// 0 to 5: values 0 to 2 drop a rock (half the time), 3 and 4 throw up (a third),
				// and 5 does the rotation slap from the middle point.
				float b = Random.Range(0, 6);
				if (b <= 2)
				{
					state = States.DropRock;
				} else if (b == 3 || b == 4)
				{
					state = States.ThrowRocksUp;
				} else
				{
					i = 2;
					state = States.RotationSlap;
				}
			}
			sR.enabled = true;
			// i comes from ChangeToHiding or the death reset, except for the rotation slap, which
			// forces the middle point.
			transform.position = appearingPoints[i].transform.position;
		} else if (timer < 0 && rightBlocked == true && leftBlocked == true)
		{
			i = 2;
			OrientCharacter();
			if (facingRight)
			{
				// OrientCharacter has just turned toward the player, so this appears 3 units
				// beside the middle point on the player's side.
				transform.position = new Vector3(appearingPoints[i].transform.position.x + 3f, appearingPoints[i].transform.position.y);
			} else
			{
				transform.position = new Vector3(appearingPoints[i].transform.position.x - 3f, appearingPoints[i].transform.position.y);
			}
			state = States.SlapPlayer;
			sR.enabled = true;
			timer = 1;
			boxCol.enabled = true;
		}
	}

	///<summary>
	///Drop rock state.
	///</summary>
	void DropRock()
	{
		timer -= Time.deltaTime;
		if (timer < 0)
		{
			// Drops only if this point's OnArea reports Active. Otherwise it hides again without
			// blocking anything.
			if(appearingPoints[i].GetComponent<OnArea>().Active == true)
			{
				animator.SetTrigger("drop");
				timer = timeAmount;
				// Only points 0 and 1 become blocked, never the middle. Blocked sides steer
				// ChangeToHiding toward the free point.
				if (i == 0)
				{
					leftBlocked = true;
				}
				else if (i == 1)
				{
					rightBlocked = true;
				}
			} else
			{
				ChangeToHiding();
			}
			
		}
	}

	///<summary>
	///Melee state.
	///</summary>
	void Slap()
	{
		distanceToPlayer = Vector3.Distance(transform.position, arma.transform.position);
		if(distanceToPlayer < 5f)
		{
			animator.SetTrigger("attack");
		}
		// hit is public and set from outside. It is cleared again only in Hiding.
		if (hit == true)
		{
			hp--;
			rightBlocked = false;
			leftBlocked = false;
			boxCol.enabled = false;
			sR.enabled = false;
			timer = 0;
			// At zero hp the state is left as is, and Update deactivates the object later this
			// same frame.
			if (hp > 0)
			{
				lava.active = true;
				state = States.HidingLava;
			}
		}
		else if (distanceToPlayer > 5f)
		{
			timer = 1;
			state = States.ThrowRocks;
		}
		// Leaves as soon as either side opens up again.
		if (hit == false)
		{
			if(rightBlocked == false || leftBlocked == false)
			{
				ChangeToHiding();
			}
		}
		
	}

	///<summary>
	///Badger spawns in the middle and attacks the player when close.
	///</summary>
	void RotationSlap()
	{
		OrientCharacter();
		distanceToPlayer = Vector3.Distance(transform.position, arma.transform.position);
		if (distanceToPlayer < 5f)
		{
			animator.SetTrigger("attack");
		}
		if (distanceToPlayer > 5f)
		{
			timer = 2;
			state = States.ThrowRocksUp;
		}
	}

	///<summary>
	///Instantiates a huge rock.
	///</summary>
	void CreateRock()
	{
		rock = Instantiate(instantiateRock, transform.position, Quaternion.identity) as GameObject;
	}

	///<summary>
	///Goes back to hiding, changes which position to appear at depending if space is blocked or not.
	///</summary>
	void ChangeToHiding()
	{
		timer = timeAmount;
		boxCol.enabled = false;
		sR.enabled = false;
		// Both sides blocked: middle point with a fixed 4 second wait, which sends Hiding into its
		// slap branch.
		if (leftBlocked == true)
		{
			if (rightBlocked == false)
			{
				i = 1;
			} else
			{
				i = 2;
				timer = 4;
			}
		}
		else if (rightBlocked == true && leftBlocked == false)
		{
			i = 0;
		} else
		{
			// Neither side blocked: a random side point, 0 or 1.
			i = Random.Range(0, 2);
		}
		state = States.Hiding;
	}

	///<summary>
	///Throws a rock at player.
	///</summary>
	void ThrowRocks()
	{
		OrientCharacter();
		distanceToPlayer = Vector3.Distance(transform.position, arma.transform.position);
		timer -= Time.deltaTime;
		if (timer < 0 && state == States.ThrowRocks)
		{
			animator.SetBool("throwR", true);
		}
		if(hit == true)
		{

			hp--;
			animator.SetBool("throwR", false);
			timer = 5;
			rightBlocked = false;
			leftBlocked = false;
			boxCol.enabled = false;
			sR.enabled = false;
			if (hp > 0)
			{
				lava.active = true;
				state = States.HidingLava;
			}
		}
		else if (distanceToPlayer < 5f)
		{
			timer = 1;
			state = States.SlapPlayer;
		}
		if (hit == false)
		{
			if (rightBlocked == false || leftBlocked == false)
			{
				ChangeToHiding();
			}
		}
	}

	///<summary>
	///Throws a rock upwards.
	///</summary>
	void ThrowRocksUp()
	{
		OrientCharacter();
		timer -= Time.deltaTime;
		if(timer > 0)
		{
			animator.SetBool("throwR", true);
		} else
		{
			animator.SetBool("throwR", false);
			ChangeToHiding();
		}
		
	}

	///<summary>
	///Spawns multiple instances of a small rock.
	///</summary>
	void SpawnRocks()
	{
		// Six rocks per call (j = 0 to 5), each tilted by a random entry of spawnLocations.
		for (int j = 0; j <= 5; j++)
		{
			
			smallRock = Instantiate(instSmallRock, transform.position, Quaternion.identity) as GameObject;
			float spawns = spawnLocations[Random.Range(0, spawnLocations.Length)];
			smallRock.transform.Rotate(new Vector3(0, 0, Random.Range(10, 90)));
			// Example: spawns = -0.5 gives an impulse of (-7.5, 15).
			smallRock.GetComponent<Rigidbody2D>().AddForce(new Vector2(spawns, 1f) * 15f, ForceMode2D.Impulse);
			sRocks.Add(smallRock);
		}
		// Drops entries for rocks that were already destroyed, which Unity compares equal to null.
		sRocks.RemoveAll(GameObject => GameObject == null);
	}

	///<summary>
	///Destroys rocks instantiated in the level while the lava is up. Falls back to Hiding state when the lava is down.
	///</summary>
	void HideLava()
	{
		if (sRocks.Any())
		{
			foreach (GameObject rock in sRocks)
			{
				Destroy(rock);
				print("Destroyed");
			}
			// Destroy takes effect at the end of the frame, so the destroyed entries only compare
			// as null on a later call.
			sRocks.RemoveAll(GameObject => GameObject == null);
		}
		// Stays hidden until LavaScript clears active on its way down.
		if(lava.active == false)
		{
			ChangeToHiding();
		}
	}

	///<summary>
	///Orients badger's character to the player.
	///</summary>
	void OrientCharacter()
	{
		// Flips only when facing away from the player, so calling this every frame is harmless.
		if ((transform.position.x > arma.transform.position.x && facingRight == true)
				|| (transform.position.x < arma.transform.position.x && facingRight == false))
		{
			facingRight = !facingRight;
			transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
		}
	}
}
