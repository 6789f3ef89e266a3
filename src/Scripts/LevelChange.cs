using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Class Controlling LevelChange
/// </summary>
public class LevelChange : MonoBehaviour
{
    /// <summary>
    /// Is Game Paused
    /// </summary>
    bool paused;
    /// <summary>
    /// Endscreen game object
    /// </summary>
    GameObject endscreen;
    /// <summary>
    /// Should the level index take current world position
    /// </summary>
    [SerializeField]
    bool setLevelIndex;
    /// <summary>
    /// Level Index
    /// </summary>
    [SerializeField]
    int levelIndex;

    /// <summary>
    /// Method invoked when this monobehaviour is first activated
    /// </summary>
    void Start()
    {
        paused = false;
        // A TimerScore must exist in the scene; its scoreboard starts hidden.
        endscreen = FindObjectOfType<TimerScore>().gameObject;
        endscreen.GetComponent<TimerScore>().scoreboard.SetActive(false);
    }

    /// <summary>
    /// Method invoked every Update
    /// </summary>
    private void Update()
    {
        // Update still runs at timeScale 0, so any key resumes. Scale must be 1 before the
        // coroutine, as WaitForSeconds uses scaled time.
        if (Input.anyKeyDown && paused)
        {
            paused = false;
            Time.timeScale = 1;
            GameManager.instance.paused = false;
            StartCoroutine(ChangeLevel());
        }
    }
    /// <summary>
    /// Method invoked when collider inters the trigger
    /// </summary>
    /// <param name="col">Collider which enters the trigger</param>
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Armadillo")
        {
            // The Armadillo ends the level only with the snake (ArmaAndSnake or SnakeHold); solo
            // tags end it alone.
            if (col.gameObject.GetComponent<PlayerC>().currentState is ArmaAndSnake || col.gameObject.GetComponent<PlayerC>().currentState is SnakeHold)
            {
                StartLevelChange();
            }           
        }
        else if(col.tag == "SoloArmadillo" || col.tag == "SoloSnake")
        {
            StartLevelChange();
        }
    }

    /// <summary>
    /// Method to Start Level Change
    /// </summary>
    void StartLevelChange()
    {
        // Freezes play; the collider is disabled so a second entry cannot restart the sequence.
        Time.timeScale = 0;
        paused = true;
        GetComponent<BoxCollider2D>().enabled = false;
        endscreen.GetComponent<TimerScore>().StopClock();
        endscreen.GetComponent<Animator>().SetTrigger("drop");
        GameManager.instance.paused = true;
        // Progress is only ever raised, never lowered; lastLevel follows it.
        if (!setLevelIndex)
        {
            if (LevelManager.instance.levelProgress < LevelManager.instance.thisLevelIndex)
            {
                LevelManager.instance.levelProgress = LevelManager.instance.thisLevelIndex;
                LevelManager.instance.lastLevel = LevelManager.instance.thisLevelIndex;
            }
        }
        else if (LevelManager.instance.levelProgress < levelIndex)
        {
            LevelManager.instance.levelProgress = levelIndex;
            LevelManager.instance.lastLevel = levelIndex;
        }
        // Saved after progress is updated, so the new value is stored.
        GameManager.instance.SaveGame();

    }

    /// <summary>
    /// Coroutine to Change Level
    /// </summary>
    IEnumerator ChangeLevel()
    {
        EventManager.TriggerEvent("levelComplete");
        // Waits as long as the fade reports before loading the world map.
        float fadeTime = FindObjectOfType<Fading>().BeginFade(1);
        yield return new WaitForSeconds(fadeTime);
        SceneManager.LoadScene("worldMap");
    }

    /// <summary>
    /// Method to mock the trigger with outside script
    /// </summary>
    public void TriggerLevelChange()
    {
        // Same as StartLevelChange, but keeps the collider on, ignores setLevelIndex and leaves
        // lastLevel unchanged.
        Time.timeScale = 0;
        paused = true;
        endscreen.GetComponent<TimerScore>().StopClock();
        endscreen.GetComponent<Animator>().SetTrigger("drop");
        GameManager.instance.paused = true;
        if (LevelManager.instance.levelProgress < LevelManager.instance.thisLevelIndex)
        {
            LevelManager.instance.levelProgress = LevelManager.instance.thisLevelIndex;
        }
        GameManager.instance.SaveGame();

    }
}
