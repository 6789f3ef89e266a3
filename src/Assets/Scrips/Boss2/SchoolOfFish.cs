/*
 * Spawns waves of fish around this object on a timer. Each wave picks one of the first two prefabs
 * and creates a random number of copies within two units of the spawner. All copies are parented
 * here and sent along target at speed.
 */
using UnityEngine;

public class SchoolOfFish : MonoBehaviour
{
    private GameObject fish;
    [SerializeField]
    private GameObject[] fishInstantiate;
    private int x;
    private Vector3 spawnPoint;
    [SerializeField]
    private Vector2 target;
    [SerializeField]
    private float speed; 
    [SerializeField]
    private float minFish;
    [SerializeField]
    private float maxFish;
    [SerializeField]
    private float interval;
    /// <summary>
    /// Starts at 2, so the first wave appears about two seconds in; later waves wait interval
    /// seconds.
    /// </summary>
    private float timer = 2f;
    [SerializeField]
    private float facing = 1;

    void Update()
    {
        if (timer <= 0f) 
        {
            // The int overload excludes the maximum, so x is 0 or 1 and fishInstantiate needs at
            // least two entries.
            x = Random.Range(0, 2);
            float count = Random.Range(minFish, maxFish);
            // count is a float, so the loop runs up to its ceiling: count 3.4 gives fish for i =
            // 0..3, four in all.
            for(int i = 0; i < count; i++) 
            {
                spawnPoint = new Vector3(Random.Range(transform.position.x - 2, transform.position.x + 2), Random.Range(transform.position.y - 2, transform.position.y + 2));
                fish = Instantiate(fishInstantiate[x], spawnPoint, Quaternion.identity) as GameObject;
                fish.transform.parent = transform;
                fish.GetComponent<Rigidbody2D>().velocity = target * speed;
                // Later fish in a wave get higher sorting orders and draw over earlier ones.
                fish.GetComponentInChildren<SpriteRenderer>().sortingOrder = i;
                // A facing of -1 mirrors every fish horizontally.
                fish.transform.localScale = new Vector3(fish.transform.localScale.x * facing, fish.transform.localScale.y);
            }
            timer = interval;
        }
        timer -= Time.deltaTime;
    }
}
