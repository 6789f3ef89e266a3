using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// controls the behaviour of the enemy mother owl, handles when to release the offspring
/// </summary>
public class MotherOwl : MonoBehaviour
{

	/// <summary>
	/// gameObject to be spawned (in this case an owl) (prefab)
	/// </summary>
    [SerializeField]
    GameObject owlingInstantiate;
	/// <summary>
	/// instance of an owl to be improved upon later
	/// </summary>
    GameObject owling;
	/// <summary>
	/// the player
	/// </summary>
    [SerializeField]
    Transform player;
	/// <summary>
	/// the distance from the mother owl to the player
	/// </summary>
    [SerializeField]
    float distance;
	/// <summary>
	/// owlings already released
	/// </summary>
    bool released;
	/// <summary>
	/// animator object
	/// </summary>
    Animator animator;
	/// <summary>
	/// the audioclips for all the sound effects of the gameObject
	/// </summary>
    [SerializeField]
    AudioClip[] audioClips;

	/// <summary>
	/// audio source used to play the clips in script
	/// </summary>
    private AudioSource aS;


    /// <summary>
    /// keeps track of the owling instances
    /// </summary>
    [SerializeField]
    private List<GameObject> owlingList = new List<GameObject>() ;

	/// <summary>
	/// creates the source and initializes variables
	/// </summary>
    void Start()
    {
        aS = GetComponent<AudioSource>();
        player = GameObject.FindGameObjectWithTag("Armadillo").transform;
        animator = GetComponent<Animator>();
        released = false;
    }

	/// <summary>
	/// depending on the bool release, activates the wing flapping animation and creates the owlings. When the owlings are destroyed this way, decides when to deactivate it
	/// </summary>
    void Update()
    {
        // Recomputed every frame, so any value set in the inspector is overwritten before it is
        // read.
        distance = Vector3.Distance(player.position, transform.position);
        if(distance < 5)
        {
            // Within 5 units the release animation is requested; its animation event is expected
            // to call ReleaseOwlings.
            animator.SetBool("release", true);
        }

		// if the owlings are released, keep track of presence in owlingList and destroy them if there are no more owlings
        if(released)
        {
            // Destroyed owlings compare equal to null through Unity's overloaded ==, so this drops
            // them. Once the list is empty, the release flag is cleared and the mother can release
            // again while the player is close.
            owlingList.RemoveAll(GameObject => GameObject == null);
            if(owlingList.Count <= 0)
            {
                released = false;
                animator.SetBool("release", false);
            }
        }
    }

	/// <summary>
	/// releases 5 owlings in an animation event
	/// </summary>
    void ReleaseOwlings()
    {

        // Five owlings are spread one unit apart at x offsets -2 to +2 from the mother, one unit
        // above her.
        for(int i = 0; i < 5; i++)
        {
            // audioClips needs at least five entries for index 4.
            aS.PlayOneShot(audioClips[4], 0.7f);
            owling = Instantiate(owlingInstantiate, new Vector3(transform.position.x - 2 + i, transform.position.y + 1), Quaternion.identity) as GameObject;
            owlingList.Add(owling);
            released = true;

        }

    }

    /// <summary>
    /// play wing flap clip audio event animation
    /// </summary>
    void WingFlapClip()
    {
        aS.pitch = Random.Range(0.9f, 1.1f);
        // Integer Random.Range excludes the max, so this picks clip 0 or 1.
        aS.PlayOneShot(audioClips[Random.Range(0, 2)], 0.7f);
    }

	/// <summary>
	/// play hoot sound effect
	/// </summary>
    void HootClip()
    {
        aS.pitch = Random.Range(0.9f, 1.1f);
        if(!aS.isPlaying)
        {
            // With integer bounds 2 and 3, index 2 is the only possible pick.
            aS.PlayOneShot(audioClips[Random.Range(2, 3)]);
        }
        
    }
}
