using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

/// <summary>
/// Steps the main camera through comic panels on horizontal input. Each press moves the index one
/// panel forward or back, and Update then moves the camera and eases its orthographic size toward
/// that panel's ComicWindowSize until the camera reaches the panel. Pushing right on the last panel
/// fades out and loads levelName.
/// </summary>
public class ComicCamera : MonoBehaviour {

    public Transform[] screens;
    int i;
    [SerializeField]
    float speed = 50;
    float zoomSpeed = 40;
    [SerializeField]
    string levelName;
    bool moving;
    Camera main;
    float size;

	// Use this for initialization
	void Start () {
        i = 0;
        main = Camera.main;
        main.transform.position = screens[0].position;
	}
	
	// Update is called once per frame
	void Update () {
        if (moving)
        {
            size = screens[i].GetComponent<ComicWindowSize>().GiveSize();
            main.transform.position = Vector3.MoveTowards(main.transform.position,screens[i].position,speed * Time.deltaTime);
            main.orthographicSize = Mathf.MoveTowards(main.orthographicSize, size, zoomSpeed * Time.deltaTime);
            // Zooming stops together with movement. If the position arrives first, the size stays
            // where it was until the next move.
            if (main.transform.position == screens[i].position)
            {
                moving = false;
            }
        }
        // Because of !moving, a held input starts the next move as soon as the previous one
        // arrives.
        if(Input.GetAxis("Horizontal") > 0 && !moving && i < screens.Length -1)
        {
            moving = true;
            i++;
        }
        if (Input.GetAxis("Horizontal") < 0 && !moving && i > 0)
        {
            moving = true;
            i--;
        }
        // This check runs after the index changes in the same frame, so it fires only when the
        // camera is already resting on the last panel. With 3 screens, i must already be 2.
        if (Input.GetAxis("Horizontal") > 0 && !moving && i == screens.Length - 1)
        {
            StartCoroutine(ChangeLevel());
            // Disabling stops Update from starting the coroutine again, while the coroutine itself
            // keeps running.
            enabled = false;
        }

    }

    void ScreenSize(float size)
    {
        main.orthographicSize = Mathf.MoveTowards(main.orthographicSize, size, 10 * Time.deltaTime);
    }

    IEnumerator ChangeLevel()
    {
        float fadeTime = FindObjectOfType<Fading>().BeginFade(1f);
        // Loading waits for the duration that BeginFade returns.
        yield return new WaitForSeconds(fadeTime);
        SceneManager.LoadScene(levelName);
    }
}
