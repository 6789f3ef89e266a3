/*
 * Drops bursts of rock prefabs as children of this object at random gaps between minInterval and
 * maxInterval, starting on the first frame.
 */
using UnityEngine;

public class SpawnSmallRocks : MonoBehaviour {

	private GameObject rock;
	public GameObject rockInstantiate;
	private float timer = 0;
	public float minInterval;
	public float maxInterval;
	
	public float minRocks;
	public float maxRocks;
	private Vector3 spawnPoint;

	// Update is called once per frame
	void Update () {
		
		if (timer <= 0) {
			// The count is a float, and the loop runs while i is below it, so 2.3 spawns three
			// rocks.
			float count = Random.Range(minRocks, maxRocks);
			for (int i = 0; i < count; i++) {
				// x falls within 2 units of this object, y equals its y and z is 0.
				spawnPoint = new Vector3(Random.Range(this.transform.position.x - 2f, this.transform.position.x + 2f), Random.Range(this.transform.position.y, this.transform.position.y));
				rock = Instantiate(rockInstantiate, spawnPoint, Quaternion.identity) as GameObject;

				rock.transform.parent = this.transform;
				rock.GetComponent<Rigidbody2D>().gravityScale = Random.Range(.5f, 2);
			}
			
			timer = Random.Range(minInterval, maxInterval);
		}
		
		timer -= Time.deltaTime;
	}
}
