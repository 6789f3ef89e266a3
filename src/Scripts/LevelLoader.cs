using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Class loading new levels
/// </summary>
public class LevelLoader : MonoBehaviour
{
    /// <summary>
    /// Level name
    /// </summary>
    string levelName;

    /// <summary>
    /// Method to load the level
    /// </summary>
    /// <param name="name">level name to load</param>
    public void LoadLevel(string name)
    {
        levelName = name;
        StartCoroutine(ChangeLevel());
        // Set in the same frame the coroutine starts, so the scaled one-second wait can finish.
        if (Time.timeScale != 1)
        {
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// Coroutine to change the level
    /// </summary>
    IEnumerator ChangeLevel()
    {
        FindObjectOfType<Fading>().BeginFade(1);
        yield return new WaitForSeconds(1);
        // Saved before the scene is replaced.
        GameManager.instance.SaveGame();
        SceneManager.LoadScene(levelName);
    }
}
