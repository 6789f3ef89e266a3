using UnityEngine;
using System.Collections;

/// <summary>
/// Plays geyser audio on one AudioSource. PlayBurst stops everything and plays the burst clip.
/// PlayFade starts the background clip from silence and raises the volume in a coroutine that
/// PlayBurst can stop.
/// </summary>
public class CaveBossGeysirSound : MonoBehaviour {

    [SerializeField]
    AudioSource aS;
    [SerializeField]
    AudioClip background, burst;

    public void PlayBurst()
    {
        StopAllCoroutines();
        aS.Stop();
        aS.PlayOneShot(burst);
    }

    public void PlayFade()
    {
        aS.volume = 0;
        if (!aS.isPlaying)
        {
            aS.PlayOneShot(background, 1);
        }
        StartCoroutine(FadeInSound());
    }

    IEnumerator FadeInSound()
    {
        while (aS.volume < 0.3f)
        {
            // Each frame closes 1% of the gap to full volume: 0 becomes 0.01, then about 0.0199.
            // The loop ends once the volume passes 0.3.
            aS.volume = Mathf.Lerp(aS.volume, 1, 0.01f);
            yield return null;
        }
        yield return null;
    }
}
