using UnityEngine;

public class OnArea : MonoBehaviour
{
	bool active;

	//True while the player stands inside this trigger
	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.gameObject.tag == "Armadillo")
		{
			active = true;
		}
	}
	void OnTriggerExit2D(Collider2D col)
	{
		if (col.gameObject.tag == "Armadillo")
		{
			active = false;
		}
	}

	public bool Active
	{
		get
		{
			return active;
		}
	}
}
