/*
 * Bends the parent transform about its z axis while the SwingActive component on this object is
 * active, up to angleLimit degrees from its starting angle, and swings it back once released.
 * Start records the start angle and the limit on the side chosen by facingRight. Update reads the
 * grab state each frame and rotates at speed degrees per second toward the limit or the start. It
 * plays the audio once per grab.
 */
using UnityEngine;

public class BowingTree : MonoBehaviour {

    public float angleLimit = 90f;
    float startRotation;
    float minRotation;
    Transform parent;
    SwingActive sA;
    AudioSource aS;
	public bool facingRight;
	public float speed;
    public bool grabbed;
    bool played;

    // Use this for initialization
    void Start () {
        sA = GetComponent<SwingActive>();
        parent = transform.parent;
        // DeltaAngle(0, z) maps euler angles from 0..360 into -180..180, so 350 becomes -10 and
        // the comparisons below work across zero.
        startRotation = Mathf.DeltaAngle(0, parent.transform.localEulerAngles.z);
        if (facingRight)
        {
            minRotation = startRotation - angleLimit;
        }
        else
        {
            minRotation = startRotation + angleLimit;
        }
        aS = GetComponent<AudioSource>();
    }
	
	// Update is called once per frame
	void Update () {
        grabbed = sA.active;
        float rotation = Mathf.DeltaAngle(0, parent.transform.localEulerAngles.z);
        if (grabbed && !played && !aS.isPlaying)
        {
            aS.Play();
            played = true;
        }

        if (facingRight)
        {
            if (grabbed == true)
            {
                if (rotation > minRotation)
                {
                    parent.transform.Rotate(new Vector3(0, 0, -speed) * Time.deltaTime);
                }
            }
            if (grabbed == false)
            {
                if (rotation < startRotation)
                {
                    parent.transform.Rotate(new Vector3(0, 0, speed) * Time.deltaTime);
                    // played is reset only while the tree is actually rotating back, so the sound
                    // can play again only after a release that moves the tree.
                    played = false;
                }
            }
        }
        else
        {
            if (grabbed == true)
            {
                if (rotation < minRotation)
                {
                    parent.transform.Rotate(new Vector3(0, 0, speed) * Time.deltaTime);
                }
            }
            if (grabbed == false)
            {
                if (rotation > startRotation)
                {
                    parent.transform.Rotate(new Vector3(0, 0, -speed) * Time.deltaTime);
                    played = false;
                }
            }
        }
    }
}
