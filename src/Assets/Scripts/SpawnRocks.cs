/*
 * Spawns a rock prefab at this object's position as its child, first after 2 seconds and then
 * every interval seconds, with scale on x and y and 1 on z.
 */
using UnityEngine;

public class SpawnRocks : MonoBehaviour {

	private GameObject rock;
	public GameObject rockInstantiate;
	public float interval;
	private float timer = 2;
	[SerializeField] private float scale = .3f; 

	// Update is called once per frame
	void Update () {
		
		if (timer <= 0) {

			rock = Instantiate(rockInstantiate, this.transform.position, Quaternion.identity) as GameObject;

			rock.transform.parent = this.transform;
			rock.transform.localScale = new Vector3 (scale, scale, 1);
			timer = interval;
		}
		
		timer -= Time.deltaTime;
	}
}
