/*
 * Drops and resets a child icicle. An "Armadillo" entering this trigger makes the icicle dynamic
 * so it falls. When its collider touches the chosen layer, it bursts particles, turns invisible,
 * becomes kinematic and snaps back to this object's position, then slowly fades back in.
 */
using UnityEngine;

public class IcicleHandler : MonoBehaviour
{
    GameObject icicle;
    Rigidbody2D iRB;
    BoxCollider2D bCol;
    SpriteRenderer sR;

    [SerializeField]
    ParticleSystem particles;

    [SerializeField]
    LayerMask layer;
    AudioSource aS;

    [SerializeField]
    AudioClip hit, breakOff;

    Color zeroAlpha, fullAlpha;

    private void Start()
    {
        aS = GetComponent<AudioSource>();
        icicle = transform.GetChild(0).gameObject;
        iRB = icicle.GetComponent<Rigidbody2D>();
        bCol = icicle.GetComponent<BoxCollider2D>();
        sR = icicle.GetComponent<SpriteRenderer>();
        zeroAlpha = new Color(255, 255, 255, 0);
        fullAlpha = new Color(255, 255, 255, 255);
        sR.color = fullAlpha;
    }

    private void Update()
    {
        // The contact is polled every frame rather than reported by a collision callback.
        if (bCol.IsTouchingLayers(layer))
        {
            particles.gameObject.transform.position = icicle.transform.position;
            particles.Play();
            sR.color = zeroAlpha;
            iRB.isKinematic = true;
            icicle.transform.position = transform.position;
            aS.PlayOneShot(hit);
        }
        if (sR.color != fullAlpha)
        {
            // Time.deltaTime/300 closes only a tiny fraction of the remaining gap each frame. At
            // 60 frames per second that is about 1/18000 of it, so the fade-in is very slow.
            sR.color = Color.Lerp(sR.color, fullAlpha, Time.deltaTime/300);
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag == "Armadillo")
        {
            iRB.isKinematic = false;
            aS.PlayOneShot(breakOff);
        }
    }
}
