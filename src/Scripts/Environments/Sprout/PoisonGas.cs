/*
 * Cycles a child particle system on a countdown of interval seconds. In the last second of the
 * idle phase, emission and the AudioSource start. The active phase keeps emitting until its last
 * 1.5 seconds. Each time timer passes zero, it reloads to interval and the phase flips.
 */
using UnityEngine;

public class PoisonGas : MonoBehaviour
{
    ParticleSystem pS;

    Transform child;

    GameObject gas;
    [SerializeField] bool active;
    public float timer;
    public float interval;

    AudioSource aS;

    private void Start()
    {
        aS = GetComponent<AudioSource>();
        pS = GetComponentInChildren<ParticleSystem>();
        pS.EnableEmission(false);
        timer = interval;
        active = false;
    }

    private void Update()
    {
        timer -= Time.deltaTime;
        if(timer < 1 && !active)
        {
            if(!aS.isPlaying)
                aS.Play();
            pS.EnableEmission(true);
            if (timer < 0)
            {
                timer = interval;
                active = true;
            }
        }

        if(timer < 1.5f && active)
        {
            pS.EnableEmission(false);
            if (timer < 0)
            {
                timer = interval;
                active = false;
            }
        }
    }
}
