/*
 * Fades a Light in when the object tagged "Armadillo" comes within actDistance of this object, and
 * fades it out when it leaves. Awake caches the light and its authored intensity, then starts the
 * light disabled at zero. On each crossing, Update stops any running fade and starts a new one
 * toward the new target.
 */
using UnityEngine;
using System.Collections;

public class DistanceToLight : MonoBehaviour
{
    [SerializeField]
    float distance;
    Light lightS;
    GameObject player;
    [SerializeField]
    float origIntensity;
    [SerializeField]
    float actDistance = 40;
    bool near;

    // Use this for initialization

    void Awake()
    {
        lightS = GetComponent<Light>();
        lightS.enabled = false;
        player = GameObject.FindGameObjectWithTag("Armadillo");
        origIntensity = lightS.intensity;
        lightS.intensity = 0;
    }

    // Update is called once per frame
    void Update()
    {
        distance = Vector3.Distance(player.transform.position, transform.position);
        // The near flag makes each crossing start only one fade. A distance exactly equal to
        // actDistance matches neither branch and changes nothing.
        if (distance < actDistance && !near)
        {
            near = true;
            lightS.enabled = true;
            StopAllCoroutines();
            StartCoroutine(FadeLight(origIntensity));
        }
        else if (distance > actDistance && near)
        {
            near = false;
            StopAllCoroutines();
            StartCoroutine(FadeLight(0));
        }
    }

    IEnumerator FadeLight(float target)
    {
        // MoveTowards at 1 unit per second lands exactly on the target, so the loop ends. Fading
        // from 0 to an intensity of 2 takes about two seconds.
        while (lightS.intensity != target)
        {
            lightS.intensity = Mathf.MoveTowards(lightS.intensity, target, 1f * Time.deltaTime);
            yield return null;
        }
        // The light is disabled only at the end of a fade to zero, never while it is still fading.
        if (target == 0)
        {
            lightS.enabled = false;
        }
        yield return null;
    }
}
