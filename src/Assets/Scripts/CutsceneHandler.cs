using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays a paged comic cutscene with the game paused. Awake freezes time, marks the game paused and
/// switches the shared music source to the cutscene clip. Update turns pages or skips through
/// Animator triggers. ResumeGame, ChangeLevel and DeactivateImage have no caller in this class.
/// ChangeLevel either saves level progress and loads the world map, or, for a solo selection, fades
/// back and shows soloCanvas.
/// </summary>
public class CutsceneHandler : MonoBehaviour {

    [SerializeField]
    int levelIndex;
    Animator animator;
    public int pageCount = 8;
    Fading fading;
    [SerializeField]
    Image comic;
    [SerializeField]
    LoadMusic loadMusic;
    AudioSource aS;
    [SerializeField]
    AudioClip cutSceneMusic;
    [SerializeField]
    bool soloSelection;
    [SerializeField]
    GameObject soloCanvas;
    [SerializeField]
    int GalleryUnlockNumber;

    void Awake()
    {
        loadMusic = FindObjectOfType<LoadMusic>();
        aS = loadMusic.gameObject.GetComponent<AudioSource>();
        comic = GetComponentInChildren<Image>();
        // Fading stays disabled during the cutscene. DeactivateImage and the solo branch of
        // ChangeLevel enable it again.
        FindObjectOfType<Fading>().enabled = false;
        animator = GetComponent<Animator>();
        animator.SetInteger("pageAmount", pageCount);
        GameManager.instance.paused = true;
        Time.timeScale = 0;
        SetCutsceneMusic();
    }

    void Start()
    {
        // Without a canvas to show, the solo branch cannot run, so ChangeLevel takes the world map
        // path.
        if (!soloCanvas)
        {
            soloSelection = false;
        }
        // This only ever raises the count. With 5 unlocks and a number of 3, the count stays 5.
        if (GameManager.instance.galleryUnlocks < GalleryUnlockNumber)
        {
            GameManager.instance.galleryUnlocks = GalleryUnlockNumber;
        }
    }

	// Update is called once per frame
	void Update () {
        if (Input.GetButtonDown("Jump"))
        {
            animator.SetTrigger("turnPage");
        }
        if (Input.GetButtonDown("Fire2"))
        {
            animator.SetTrigger("skip");
        }
	}

    public void ResumeGame()
    {
        loadMusic.SetMusic();
        comic.enabled = true;
        GameManager.instance.paused = false;
        Time.timeScale = 1;
        gameObject.SetActive(false);
    }

    void ChangeLevel()
    {
        EventManager.TriggerEvent("levelComplete");
        if (!soloSelection)
        {
            // Level progress only moves forward, and it is set before SaveGame so the save
            // includes it.
            if (LevelManager.instance.levelProgress < LevelManager.instance.thisLevelIndex)
            {
                LevelManager.instance.levelProgress = LevelManager.instance.thisLevelIndex;// Last index reached
            }
            GameManager.instance.SaveGame();
            // Time.timeScale is global and survives scene loads, so it is restored before the
            // world map loads.
            Time.timeScale = 1;
            GameManager.instance.paused = false;
            SceneManager.LoadScene("worldMap");
        }
        else
        {
            FindObjectOfType<Fading>().enabled = true;
            FindObjectOfType<Fading>().BeginFade(-1f);
            soloCanvas.SetActive(true);
            gameObject.SetActive(false);
        }
    }

    public void DeactivateImage()
    {
        FindObjectOfType<Fading>().enabled = true;
        comic.enabled = false;
    }

    public void SetCutsceneMusic()
    {
        if (!aS)
        {
            aS = loadMusic.gameObject.GetComponent<AudioSource>();
        }
        aS.clip = cutSceneMusic;
        aS.Play();
    }
}
