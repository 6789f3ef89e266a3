using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

/// <summary>
/// Class that handles all sound effects in a scene
/// </summary>
public class LoadMusic : MonoBehaviour
{
    /// <summary>
    /// Mixer of all Audio that plays in scene
    /// </summary>
    public AudioMixer mixer;

    /// <summary>
    /// Amount of reverb that should play (Common for all levels)
    /// </summary>
    public float reverbSend = -80;


    /// <summary>
    /// Start is called before the first frame update
    /// </summary>
    void Start()
    {
        mixer.SetFloat("fade", 0);
        // A clip set on the source is kept; only an empty source takes music from GameManager.
        if (!GetComponent<AudioSource>().clip)
        {
            SetMusic();
        }
        SetEffects();
    }

    /// <summary>
    /// Method that sets music for this scene from GameManager
    /// </summary>
    public void SetMusic()
    {
        try
        {
            // Music is indexed by build index, so levelMusic must follow build order. Out of range
            // logs a message and leaves the scene silent.
            AudioClip clip = GameManager.instance.levelMusic[SceneManager.GetActiveScene().buildIndex];
            GetComponent<AudioSource>().clip = clip;
            GetComponent<AudioSource>().Play();
        }
        catch (System.IndexOutOfRangeException)
        {
            print("Please set music for this level from GameManager script to index " + SceneManager.GetActiveScene().buildIndex + ".");

        }
    }

    /// <summary>
    /// Method that sets Reverb Send
    /// </summary>
    void SetEffects()
    {
        // Applied on every Start; the default is -80.
        mixer.SetFloat("sendReverb", reverbSend);
    }
}
