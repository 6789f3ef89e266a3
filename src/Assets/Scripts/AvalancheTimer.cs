/*
 * Counts down from duration once per second. When the count reaches one, it destroys the spawners,
 * shakes the camera and runs a fade that activates the showworlds objects. Begin schedules _tick
 * with Invoke, and each _tick reschedules itself while time remains. Update watches timeRemaining
 * and calls TimeIsUp once.
 */
using UnityEngine;
using System.Collections;

public class AvalancheTimer : MonoBehaviour {

    public int duration = 60;
    public int timeRemaining;
    [SerializeField]
    GameObject[] spawners;
    [SerializeField]
    GameObject[] showworlds;
    ScrollingCamera2D cam;
    public bool isCountingDown;

    // Use this for initialization
    void Start () {
        cam = FindObjectOfType<ScrollingCamera2D>();
        Begin();
    }
	
	// Update is called once per frame
	void Update () {
        // TimeIsUp fires at 1, not at 0. With duration 60 it runs after 59 ticks, about 59 seconds
        // after Begin.
        switch (timeRemaining)
        {
            case 1:
                TimeIsUp();
                break;
            default:
                break;
        }
	}

    void TimeIsUp()
    {
        // Disabling stops Update, so TimeIsUp is not called again on later frames. The coroutine
        // started below keeps running on the still-active object.
        enabled = false;
        foreach (GameObject s in spawners)
        {
            Destroy(s);
        }
        cam.StartShake(0.5f, 0.2f);
        StartCoroutine(CrashFade());
    }

    IEnumerator CrashFade()
    {
        float fadeTime = FindObjectOfType<Fading>().BeginFade(1f);
        // The showworlds objects and the particle removal happen one second into the first fade.
        // After that, BeginFade(-1f) runs the fade in the other direction.
        yield return new WaitForSeconds(1f);
        foreach (GameObject world in showworlds)
        {
            world.SetActive(true);
        }
        foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
        {
            Destroy(ps.gameObject);
        }
        FindObjectOfType<Fading>().BeginFade(-1f);
    }

    // Start up the tick method, repeats
    public void Begin()
    {
        // Calls made while a countdown is running are ignored, so _tick is never scheduled twice.
        if (!isCountingDown)
        {
            isCountingDown = true;
            timeRemaining = duration;
            Invoke("_tick", 1f);
        }
    }

    void _tick()
    {
        // Count down a second
        timeRemaining--;
        if (timeRemaining > 0)
        {
            Invoke("_tick", 1f);
        }
        else
        {
            isCountingDown = false;
        }
    }
}
