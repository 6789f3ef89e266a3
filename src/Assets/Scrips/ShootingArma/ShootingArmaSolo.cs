/*
 * Launches the SoloArmadillo. Entering snaps the character to the launcher, makes it kinematic and
 * sets it to Shooting. Pressing Jump after a short delay fires it along the launcher's up
 * direction, and the child ShootTrigger curls it once it leaves.
 */
using UnityEngine;

public class ShootingArmaSolo : MonoBehaviour
{
    [SerializeField]
    private BoxCollider2D trigger;
    [SerializeField]
    private float launchPower = 30;
    private float delayTimer;
    public bool launchable;
    private AudioSource aS;

    public GameObject player;
    private SoloArmadillo arma;
    void Start()
    {
        aS = GetComponent<AudioSource>();
        player = GameObject.FindGameObjectWithTag("SoloArmadillo");
        arma = player.GetComponent<SoloArmadillo>();
        // The exit trigger stays off until the player is loaded, so ShootTrigger reacts only after
        // an entry.
        trigger.enabled = false;
        launchable = false;
    }

    void Update()
    {
        if(launchable)
        {
            delayTimer += Time.deltaTime;
            // Jump is ignored for the first 0.25 s after entry, and only counts while the
            // character is still in the Shooting state.
            if(Input.GetButtonDown("Jump") && arma.state == States.Shooting && delayTimer >= 0.25f)
            {
                arma.state = States.Curled;
                player.GetComponent<Rigidbody2D>().isKinematic = false;
                // The impulse is launchPower along transform.up. An unrotated launcher with the
                // default 30 kicks straight up; rotating the launcher turns the shot.
                player.GetComponent<Rigidbody2D>().AddForce(transform.up * launchPower, ForceMode2D.Impulse);
                launchable = false;
                delayTimer = 0f;
            }
            
            // If other code moves the state away from Shooting, the launcher stops waiting for
            // Jump.
            if (arma.state != States.Shooting && launchable)
            {
                launchable = false;
            }
        }
    }
    void OnTriggerEnter2D(Collider2D col)
    {
        // The Shooting check stops a re-entry from restarting the load while the character is
        // already held.
        if (col.gameObject == player && arma.state != States.Shooting)
        {
            aS.Play();
            arma.state = States.Shooting;
            player.transform.position = transform.position;
            launchable = true;
            player.GetComponent<Rigidbody2D>().isKinematic = true;
            trigger.enabled = true;
        }
    }
}
