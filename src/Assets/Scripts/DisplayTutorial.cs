using UnityEngine;

/// <summary>
/// Shows tutorial animations when named events fire and pauses the game while one is on screen.
/// Each of the thirteen handlers passes its index, 0 to 12, to EnableTutorial. EnableTutorial picks
/// the keyboard or controller animator, sets tutorialInt and freezes time. Update then handles Jump
/// in two steps: the first press skips the animation, and the second clears it and resumes time.
/// </summary>
public class DisplayTutorial : MonoBehaviour {

    bool paused;
    bool onScreen;
	bool skip;
	public GameObject tutorial;
	Animator animator;
	bool controller;
    [SerializeField]
    RuntimeAnimatorController aKeyboard;
    [SerializeField]
    AnimatorOverrideController aController;
	int lastInt;

	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator> ();
		animator.SetInteger ("tutorialInt", -2);
        paused = onScreen = skip = false;
		// controller starts true, so the first keyboard state swaps in aKeyboard. A controller
		// state keeps the animator already assigned.
		controller = true;
	}

	void OnEnable()
	{
		// Subscriptions are paired with OnDisable, so a disabled object receives no tutorial
		// events.
		EventManager.StartListening("swing", Swing);
		EventManager.StartListening("launch", Launch);
		EventManager.StartListening("attack", Attack);
		EventManager.StartListening("climb", Climb);
		EventManager.StartListening("roll", Roll);
		EventManager.StartListening("break", Break);
		EventManager.StartListening("flower", Flower);
		EventManager.StartListening("moth", Moth);
		EventManager.StartListening("boa", Boa);
		EventManager.StartListening("ball", Ball);
		EventManager.StartListening("invulnerable", Invulnerable);
		EventManager.StartListening("opossum", Opossum);
		EventManager.StartListening("camera", Camera);
	}

	void OnDisable()
	{
		EventManager.StopListening("swing", Swing);
		EventManager.StopListening("launch", Launch);
		EventManager.StopListening("attack", Attack);
		EventManager.StopListening("climb", Climb);
		EventManager.StopListening("roll", Roll);
		EventManager.StopListening("break", Break);
		EventManager.StopListening("flower", Flower);
		EventManager.StopListening("moth", Moth);
		EventManager.StopListening("boa", Boa);
		EventManager.StopListening("ball", Ball);
		EventManager.StopListening("invulnerable", Invulnerable);
		EventManager.StopListening("opossum", Opossum);
		EventManager.StopListening("camera", Camera);
	}

	void Swing()
	{
		EnableTutorial(0);
	}

	void Launch()
	{
		EnableTutorial(1);
	}

	void Attack()
	{
		EnableTutorial(2);
		
	}

	void Climb()
	{
		EnableTutorial(3);
		
	}

	void Roll()
	{
		EnableTutorial(4);
		
	}

	void Break()
	{
		EnableTutorial(5);
		
	}
	
	void Flower()
	{
		EnableTutorial(6);
	}
	
	void Moth()
	{
		EnableTutorial(7);
	}
	
	void Boa()
	{
		EnableTutorial(8);
	}
	void Ball()
	{
		EnableTutorial(9);
	}
	
	void Invulnerable()
	{
		EnableTutorial(10);
	}
	
	void Opossum()
	{
		EnableTutorial(11);
	}
	
	void Camera()
	{
		EnableTutorial(12);
	}

	void EnableTutorial(int animatorInt) {
		// Enable Tutorial Sequence
        ShowControls();
		lastInt = animatorInt;
        onScreen = true;
		animator.SetInteger ("tutorialInt", animatorInt);
		// Time.timeScale is set to zero and the game is marked paused. Update restores both on the
		// final Jump press.
		Time.timeScale = 0;
        paused = true;
        GameManager.instance.paused = true;
	}

	/// <summary>
	/// No caller in this class. Setting skip makes the next Jump press clear the tutorial at once.
	/// </summary>
	void EndSkip() {
		skip = true;
	}

	// Update is called once per frame
	void Update () {
        animator.SetBool("OnScreen", onScreen);
        // Jump presses do nothing unless a tutorial has paused the game.
        if (Input.GetButtonDown("Jump") && paused)
        {
            if (!skip)
            {
                skip = true;
                animator.SetTrigger("skip");
            }
            else
            {
                onScreen = false;
                animator.SetTrigger("clear");
                paused = skip = false;
                Time.timeScale = 1;
                GameManager.instance.paused = false;
            }
        }
    }

    void ShowControls()
    {
        switch (InputDetectionManager.instance.m_State)
        {
            case InputDetectionManager.eInputState.MouseKeyboard:
                if (controller)
				{
                    // Show Keyboard Controls
                    controller = false;
                    // The controller swap happens before tutorialInt is set, so the value goes to
                    // the controller now in use.
                    animator.runtimeAnimatorController = aKeyboard;
                }
                break;
            case InputDetectionManager.eInputState.Controller:
                if (!controller)
				{
                    // Show Xbox Controller Controls
                    controller = true;
                    animator.runtimeAnimatorController = aController;
                }
                break;
        }

    }

}
