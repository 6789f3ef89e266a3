/*
 * On any collision the rock spawns the p prefab at its position and destroys itself.
 */
using UnityEngine;

public class SmallRockScript : MonoBehaviour
{
    [SerializeField]
    private GameObject p;
    private AudioSource aS;
    void OnCollisionEnter2D(Collision2D col)
    {
        Instantiate(p, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }
}
