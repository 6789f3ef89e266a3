/*
 * Runs the pause UI as a state machine on menuIndex (0 none, 1 pause, 2 options, 3 controls),
 * which Update feeds to the animator's "Menu" integer. Pause freezes time, switches the mixer
 * snapshot and sets the paused flag. UnfreezeGame undoes these, separately from Resume.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using System.Collections;
using UnityEngine.SceneManagement;


public class PauseScript : MonoBehaviour {

	public GameObject PauseMenu;
	public GameObject OptionsMenu;
	public GameObject eventSystem;
	public AudioMixerSnapshot pause;
	public AudioMixerSnapshot resume;
	Animator animator;
	public MixerLevels mixer;
	public Slider master;
	public Slider sfx;
	public Slider music;
	public bool pauseOn;
	public bool main;
	public bool sound;
	public bool control;
	public int menuIndex;

	private void OnEnable() {
		EventManager.StartListening ("pause", Pause);
	}

	private void OnDisable() {
		EventManager.StopListening ("pause", Pause);
	}

	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator> ();
		animator.SetBool ("PauseMenu", false);
		animator.SetBool ("OptionsMenu", false);
		// The mixer's current volumes are copied into GameManager here, and SetLevels later loads
		// the sliders from these copies.
		mixer.mixer.GetFloat ("masterVolume", out GameManager.instance.master);
		mixer.mixer.GetFloat ("sfxVolume", out GameManager.instance.sfx);
		mixer.mixer.GetFloat ("musicVolume", out GameManager.instance.music);
		menuIndex = 0;

	}
	
	// Update is called once per frame
	void Update () {
		animator.SetInteger ("Menu", menuIndex);

		// The back step runs first. From the pause menu, Start drops menuIndex to 0, but paused
		// stays true, so the second check does not pause again.
		if (Input.GetButtonDown ("Start") && menuIndex != 0) {
			ButtonHandle ();
		}
		if (Input.GetButtonDown ("Start") && GameManager.instance.paused == false) {
			Pause ();
		} 
	}

	private void ButtonHandle() {
		switch (menuIndex) {
		case 1:
			menuIndex = 0;
			break;
		case 2:
			menuIndex = 1;
			break;
		case 3: 
			menuIndex = 2;
			break;
		}
	}

	public void Pause () {
		menuIndex = 1;
		Time.timeScale = 0;
		pause.TransitionTo (0f);
		GameManager.instance.paused = true;

	}

	public void Resume () {
		// Only the menu is hidden here, and time stays frozen until UnfreezeGame runs.
		menuIndex = 0;
	}

	public void UnfreezeGame () {
		Time.timeScale = 1;
		resume.TransitionTo (0f);
		GameManager.instance.paused = false;
	}

	public void DisplayOptions () {
		menuIndex = 2;
		SetLevels ();
	}

	public void OptionsToMenu() {
		menuIndex = 1;
	}

	public void ToControlOptions() {
		menuIndex = 3;
	}

	public void ExitControl() {
		menuIndex = 2;
	}

	private void SetLevels() {
		master.value = GameManager.instance.master;
		sfx.value = GameManager.instance.sfx;
		music.value = GameManager.instance.music;
	}

	public void ReturnToMenu()
	{
		// Time has to run again first, because the scaled WaitForSeconds in ChangeLevel would
		// never finish at timeScale 0.
		Time.timeScale = 1f;
		StartCoroutine (ChangeLevel ());
	}

	private IEnumerator ChangeLevel() {
		// BeginFade returns fadeSpeed, which becomes the wait: with a fadeSpeed of 0.8 the scene
		// loads after 0.8 seconds.
		float fadeTime = FindObjectOfType<Fading>().BeginFade(1f);
		yield return new WaitForSeconds(fadeTime);
		UnfreezeGame();
		SceneManager.LoadScene("worldMap");
	}
}
