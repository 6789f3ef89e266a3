/*
 * Whenever an object tagged "Armadillo" or "SoloArmadillo" collides, this fires the "onHit"
 * trigger, plays the bounce clip and plays the child particle system. The components are looked up
 * once in Start.
 */
using UnityEngine;

public class BounceAnimation : MonoBehaviour
{
    Animator animator;
    AudioSource aS;
    public AudioClip bounce;

    ParticleSystem particle;

    private void Start()
    {
        aS = GetComponent<AudioSource>();
        animator = GetComponent<Animator>();
        particle = GetComponentInChildren<ParticleSystem>();
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag == "Armadillo" || col.gameObject.tag == "SoloArmadillo")
        {
            animator.SetTrigger("onHit");
            aS.PlayOneShot(bounce);
            particle.Play();
        }
    }
}
