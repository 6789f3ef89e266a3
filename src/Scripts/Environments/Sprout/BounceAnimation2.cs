/*
 * On a collision from an object tagged "Armadillo" or "SoloArmadillo", this fires the "onHit"
 * trigger and plays the bounce clip through an AudioSource found on this object or its children.
 */
using UnityEngine;

public class BounceAnimation2 : MonoBehaviour
{
    Animator animator;
    AudioSource aS;
    public AudioClip bounce;

    private void Start()
    {
        aS = GetComponentInChildren<AudioSource>();
        animator = GetComponent<Animator>();
    }

    private void Update()
    {

    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag == "Armadillo" || col.gameObject.tag == "SoloArmadillo")
        {
            animator.SetTrigger("onHit");
            aS.PlayOneShot(bounce);
        }
    }
}
