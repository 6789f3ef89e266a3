/*
 * Keeps the tree standing until the "Armadillo" leaves its trigger. It then makes the Rigidbody2D
 * dynamic, enables its colliders and plays the falling clip once. Later "Ground" contacts play the
 * hit clip and disable a circle collider. Start sets the hinge's connected anchor to the world
 * position of its own anchor.
 */
using UnityEngine;

public class TreeFalling : MonoBehaviour
{
    AudioSource aS;
    public AudioClip falling, hit;

    bool standing;

    private void Start()
    {
        standing = true;
        aS = GetComponentInChildren<AudioSource>();
        GetComponent<CircleCollider2D>().enabled = false;
        GetComponent<HingeJoint2D>().connectedAnchor = transform.TransformPoint(GetComponent<HingeJoint2D>().anchor);
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if(col.gameObject.tag == "Armadillo" && standing)
        {
            gameObject.GetComponentInChildren<BoxCollider2D>().enabled = true;
            gameObject.GetComponent<EdgeCollider2D>().isTrigger = false;
            GetComponent<Rigidbody2D>().isKinematic = false;
            aS.PlayOneShot(falling);
            standing = false;
            GetComponent<CircleCollider2D>().enabled = true;
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if(col.gameObject.tag == "Ground" && !standing)
        {
            aS.PlayOneShot(hit);
            GetComponentInChildren<CircleCollider2D>().enabled = false;
        }
    }
}
