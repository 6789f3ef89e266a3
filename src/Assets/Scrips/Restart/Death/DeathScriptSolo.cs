/*
 * Handles death and respawn for one character. Death picks the sound and animation, marks the
 * character as dying and starts DyingFade. DyingFade fades the screen and calls Respawn, which
 * moves the character to currCheckpoint and resets scene objects; it then fades back and clears
 * dying. Hit detection checks dying to ignore further hits during this sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DeathScriptSolo : MonoBehaviour
{
    public Collider2D currCheckpoint;
    [SerializeField]
    private GameObject checkpointInstantiate;
    private GameObject player;
    public Camera cam;
    private Vector3 pos;
    public int hp;
    private RespawnHandler rH;
    private HudManager hM;
    [SerializeField]
    private AudioSource aS;
    [SerializeField]
    private AudioClip death;
    [SerializeField]
    private AudioClip fall;
    [SerializeField]
    private AudioClip flame;
    public bool dying;
    private Rigidbody2D rigidb;

    void Awake()
    {
        rigidb = GetComponent<Rigidbody2D>();
        cam = Camera.main;
        rH = FindObjectOfType<RespawnHandler>();
        hM = FindObjectOfType<HudManager>();
        aS = GetComponent<AudioSource>();
    }

    void Start()
    {
        dying = false;
        hp = 1;
        // With no checkpoint assigned, one is created from the prefab at the starting position,
        // giving Respawn a place to return to.
        if (currCheckpoint != null) return;
        currCheckpoint = (Instantiate(checkpointInstantiate, transform.position, Quaternion.identity) as GameObject).GetComponent<Collider2D>();
    }

    /// <summary>
    /// Timeline after a call: Respawn runs at 1.5 s and the fade back starts at 3.5 s. dying is
    /// cleared fadeTime seconds after that. All waits use scaled time.
    /// </summary>
    IEnumerator DyingFade()
    {
        cam.GetComponent<ScrollingCamera2D>().enabled = false;
        float fadeTime = GameObject.FindObjectOfType<Fading>().BeginFade(0.75f);
        yield return new WaitForSeconds(1.5f);
        Respawn();
        yield return new WaitForSeconds(2f);
        Time.timeScale = 0;
        print("Faded in " + fadeTime);
        cam.GetComponent<ScrollingCamera2D>().enabled = true;
        Time.timeScale = 1;
        GameObject.FindObjectOfType<Fading>().BeginFade(-1);
        // The body stays kinematic from Respawn until here, so the character does not fall during
        // the 2 s dark pause.
        rigidb.isKinematic = false;
        yield return new WaitForSeconds(fadeTime);
        hM.HUDFade();
        dying = false;
    }

    public void Death(int deathIndex)
    {
        // The animator gets the index on every call, while sound and body setup happen only on the
        // first call of a death.
        GetComponent<Animator>().SetInteger("deathIndex", deathIndex);
        if (!dying)
        {
            // Index 1 or 2 freezes the body and plays the death or flame clip. Index 0 plays the
            // fall clip and leaves physics on. Any other value replays whatever clip is already
            // set.
            if (deathIndex == 1)
            {
                rigidb.isKinematic = true;
                aS.clip = death;
            }
            else if (deathIndex == 0)
            {
                aS.clip = fall;
            }
            else if (deathIndex == 2)
            {
                rigidb.isKinematic = true;
                aS.clip = flame;
            }
            aS.Play();
            dying = true;
        }
        // hp is decremented and a new DyingFade is started on each call, also when dying is
        // already true.
        hp--;
        StartCoroutine(DyingFade());
            
    }

    private void Respawn()
    {
        // Acts only during a death, resetting hp to 1 before moving the character and recentring
        // the camera.
        if (dying)
        {
            print("ALIVE");
            hp = 1;
            rigidb.isKinematic = true;
            transform.position = currCheckpoint.transform.position;
            cam.GetComponent<ScrollingCamera2D>().CenterOnTarget();
            // Listeners get "playerRespawn", and RespawnHandler restores scene objects after the
            // character has moved.
            EventManager.TriggerEvent("playerRespawn");
            rH.RespawnObjects();
        }
    }

    
}
