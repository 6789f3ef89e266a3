/*
 * Keeps a character facing the object tagged "Armadillo", which is found once in Awake: TurnToFace
 * compares x positions and, when the player is behind it, flips the facing flag and mirrors the x
 * scale.
 */
using UnityEngine;

public class FacePlayer : MonoBehaviour
{
	[SerializeField] bool facingRight;
	GameObject target;

	void Awake()
	{
		target = GameObject.FindGameObjectWithTag("Armadillo");
	}

	///<summary>
	///Turns the character towards the player by flipping it.
	///</summary>
	public void TurnToFace()
	{
		// Equal x positions never cause a flip.
		if ((transform.position.x > target.transform.position.x && facingRight == true)
				|| (transform.position.x < target.transform.position.x && facingRight == false))
		{
			facingRight = !facingRight;
			transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
		}
	}

	public GameObject Target
	{
		get
		{
			return target;
		}
	}
}
