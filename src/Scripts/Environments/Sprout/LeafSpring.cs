/*
 * While IsGrabbed is set, this shows the button and counts "Fire1" presses in i, triggering player
 * pull animations along the way. The press that takes i above treshold launches PlayerC in the
 * serialized direction, releases the grab and plays the launch animation and sound. Releasing the
 * grab resets the count.
 */
using UnityEngine;

public class LeafSpring : MonoBehaviour
{
    IsGrabbed grabbed;
    public int i, x;
    public int treshold = 10;

    public bool active;
    public GameObject button;

    AudioSource aS;

    public AudioClip clip;

    PlayerC playerC;

    [SerializeField]
    Vector2 direction;

    Animator animator;

    

    private void Awake()
    {
        grabbed = GetComponent<IsGrabbed>();
        playerC = FindObjectOfType<PlayerC>();
        aS = GetComponent<AudioSource>();
        animator = GetComponent<Animator>();
    }

    private void Start()
    {
        i = 0;
        transform.eulerAngles = new Vector3(0, 0, 0);
        button.SetActive(active);
        if (transform.parent.localScale.x < 0)
            button.transform.localScale = new Vector3(button.transform.localScale.x * -1, button.transform.localScale.y);
    }

    private void Update()
    {
        if (!grabbed.Grabbed)
        {
            i = 0;
            x = 1;
        }         

        button.SetActive(grabbed.Grabbed);

        if (grabbed.Grabbed && Input.GetButtonDown("Fire1"))
        {
            active = true;
            Shoot();
        }
    }

    public void Shoot()
    {
        i++;
        PlayAnimation();
        print(i);
        if (i > treshold)
        {
            i = 0;
            playerC.forceDir = direction;
            playerC.AddForce();
            playerC.bounced = true;         
            playerC.animator.SetTrigger("pullLaunch");
            active = false;
            grabbed.Grabbed = false;

            animator.SetTrigger("launch");
            aS.Play();

        }
    }

    private void PlayAnimation()
    {
        // treshold / 4 is integer division, so with treshold 10 each mark is 2 * this.x. Pulls
        // then fire at i = 3, 5, 7, 9 and 11, and i = 11 also launches.
        float x = treshold / 4;
        x *= this.x;
        x = (float) System.Math.Truncate(x);

        if (i > x)
        {
            this.x++;
            playerC.animator.SetTrigger("onePull");
        }
    }
}
