/*
 * Drives a level selection overlay with screen fades. Fade pauses the game, fades out, shows the
 * selection canvas, fades back in and freezes time. ChangeLevel, given a scene name, locks the
 * buttons, fades out in real time, restores time and loads that scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SelectSoloLevel : MonoBehaviour
{
    [SerializeField]
    private int levelIndex;
    public GameObject selectionCanvas;

    void Start()
    {
        selectionCanvas.SetActive(false);
    }

    public IEnumerator Fade()
    {
        GameManager.instance.paused = true;

        float fadeTime = GameObject.FindObjectOfType<Fading>().BeginFade(0.75f);
        yield return new WaitForSeconds(fadeTime);
        selectionCanvas.SetActive(true);

        fadeTime = GameObject.FindObjectOfType<Fading>().BeginFade(-1);
        yield return new WaitForSeconds(fadeTime);

        // Time is frozen only after the last scaled wait, since WaitForSeconds would never finish
        // with timeScale at 0.
        Time.timeScale = 0;
    }

    public void ChangeLevel(string name)
    {
        // Every child button is disabled so a second click cannot start another scene change while
        // the fade runs.
        Button[] choice = GetComponentsInChildren<Button>();
        foreach(Button key in choice)
        {
            key.interactable = false;
        }
        StartCoroutine(Change(name));
    }

    IEnumerator Change(string name)
    {
        print("oi");
        Fading fade = FindObjectOfType<Fading>();
        fade.enabled = true;
        float fadeTime = fade.BeginFade(1f);
        // A realtime wait is needed because Fade leaves timeScale at 0.
        yield return new WaitForSecondsRealtime(fadeTime);

        // Time and the pause flag are restored before loading so the next scene does not start
        // frozen.
        Time.timeScale = 1;
        GameManager.instance.paused = false;
        SceneManager.LoadScene(name);
    }
}
