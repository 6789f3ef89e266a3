/*
 * Spawns a fireball prefab as a child of this object, first after 2 seconds and then every
 * interval seconds, launching it upward with an impulse and giving it a random scale between 0.05
 * and 0.15.
 */
using UnityEngine;

public class SpawnFireballs : MonoBehaviour {

	private GameObject fireball;
	public GameObject fireballInstantiate;
	public float interval;
	private float scale;
	public float x;
	public float[] spawnLocations = { -1, -0.5f, 0, 0.5f, 1 };
	private float timer = 2;

	// Update is called once per frame
	void Update () {
		
		if (timer <= 0) {

			fireball = Instantiate(fireballInstantiate, this.transform.position, Quaternion.identity) as GameObject;
			// The integer Range returns 0 to 4, one of the five entries. An x of -0.5 gives an
			// impulse of (-7.5, 15).
			x = spawnLocations[Random.Range(0, 5)];
			fireball.GetComponent<Rigidbody2D>().AddForce(new Vector2(x, 1) * 15, ForceMode2D.Impulse);

			scale = Random.Range(.05f, .15f);

			fireball.transform.parent = this.transform;
			fireball.transform.localScale = new Vector3 (scale, scale, 0);
			timer = interval;
		}
		
		timer -= Time.deltaTime;
	}
}
