/*
 * The first "Armadillo" collision while hanging, and while no sound is playing, plays a clip,
 * shakes the camera and clears hanging so that later hits are ignored. Entering a "Ground" trigger
 * plays both particle systems, swaps in the broken sprite and shakes the camera again.
 */
using UnityEngine;

public class Stalactite : MonoBehaviour
{
    [SerializeField] Sprite whole, broken;

    [SerializeField] ParticleSystem particles;

    [SerializeField] ParticleSystem smallParticles;

    AudioSource aS;

    bool hanging;
    [SerializeField] AudioClip armaHit, groundHit;

    private void Start()
    {
        hanging = true;
        aS = GetComponent<AudioSource>();
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        if(col.gameObject.tag == "Armadillo" && !aS.isPlaying && hanging)
        {
            hanging = false;
            aS.PlayOneShot(armaHit);
            EventManager.TriggerEvent("cameraShake");
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if(col.gameObject.tag == "Ground")
        {
            if(!aS.isPlaying)
                aS.PlayOneShot(groundHit);
            particles.Play();
            smallParticles.Play();
            GetComponent<SpriteRenderer>().sprite = broken;
            EventManager.TriggerEvent("cameraShake");
        }
    }
}
