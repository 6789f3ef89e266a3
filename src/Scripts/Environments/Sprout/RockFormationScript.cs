/*
 * Breaks the parent rock when the "Armadillo" enters this trigger fast enough while PlayerC is in
 * the ArmadilloBall state. Speed is |vx| + |vy|, so velocity (6, -3) gives 9, above the default
 * threshold of 8. A break shakes the camera, spawns the ps prefab at the parent's position and
 * world scale, and destroys the parent.
 */
using UnityEngine;

public class RockFormationScript : MonoBehaviour
{
    PlayerC player;

    AudioSource aS;

    public float force;
    [SerializeField] GameObject ps;
    GameObject psObject;

    public float breakingTreshold = 8;

    private void Start()
    {
        player = FindObjectOfType<PlayerC>();
        aS = GetComponent<AudioSource>();
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if(col.gameObject.tag == "Armadillo")
        {
            force = Mathf.Abs(player.rigi.velocity.x) + Mathf.Abs(player.rigi.velocity.y);
            aS.Play();
            if(force > breakingTreshold && player.currentState is ArmadilloBall)
            {
                EventManager.TriggerEvent("cameraShake");

                player.rigi.isKinematic = true;
                player.rigi.isKinematic = false;

                psObject = Instantiate(ps, transform.parent.position, Quaternion.identity) as GameObject;
                psObject.transform.localScale = transform.lossyScale;

                Destroy(transform.parent.gameObject);
            }
        }
    }
}
