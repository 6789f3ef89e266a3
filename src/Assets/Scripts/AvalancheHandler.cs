/*
 * Runs a scripted avalanche level as a countdown. Update lowers timer each frame, and a switch on
 * its whole-number value fires spawn events (goats, owls, snow) at set seconds. The phase value
 * (1, 2 or 3) decides what happens at the two turning points. At 100 and again at 0,
 * MoveToRunningPhase either runs the camera pan into SnowBallPhase (phase 1, which ends by setting
 * phase 2) or triggers the level change (phase 3). The "newFall" event starts MoveToNewFallPhase,
 * which sets phase 3 and restarts the clock at 99. Respawns go through Reset and SetPositions,
 * which restore the positions that Start captured.
 */
using UnityEngine;
using System.Collections;

public class AvalancheHandler : MonoBehaviour
{
    [SerializeField]
    private Transform runningPhasePoint, newFallPoint, surfingPosition;

    [SerializeField]
    private GameObject player, snowBall, newPlatform, background1, background2, cameraAnchor, changeLevel;

    [SerializeField]
    private AudioClip snowShake, rumble;

    /// <summary>
    /// Starting positions taken in Start (origCamPos directly, the rest through GetPositions),
    /// written back by SetPositions and by the phase coroutines.
    /// </summary>
    Vector3 backgroundPos, background2Pos, snowballPos, origCamPos;
    Camera cam;
    ScrollingCamera2D camScript;

    [SerializeField]
    GameObject[] scales;
    /// <summary>
    /// Fixed at three entries, so GetPositions throws IndexOutOfRangeException if scales holds more
    /// than three objects.
    /// </summary>
    Vector3[] scalePositions = new Vector3[3];

    /// <summary>
    /// Seconds left on the level clock; setTimer is the full length it is refilled to in Start and
    /// on phase 1 resets.
    /// </summary>
    public double timer, setTimer = 200;
    /// <summary>
    /// active is set when a phase coroutine begins and stops the timer cases from starting another;
    /// Update reads movePlatform, moveCamera, stopClock and rumbleEnabled every frame.
    /// </summary>
    public bool active, movePlatform, moveCamera, stopClock, rumbleEnabled;
    public InstantiateObject goatInstantiate1, goatInstantiate2, owlInstantiate;
    /// <summary>
    /// 1 before the snowball run, 2 once SnowBallPhase has finished, 3 from the start of a new
    /// fall; SetPositions and MoveToRunningPhase branch on it.
    /// </summary>
    int phase;

    AudioSource aS;

    void Start()
    {
        aS = GetComponent<AudioSource>();
        phase = 1;

        // Must run before any reset, since SetPositions restores the values recorded here.
        GetPositions();
        cam = Camera.main;
        camScript = cam.GetComponent<ScrollingCamera2D>();
        camScript.staticCamera = true;
        // The anchor starts on the camera, so the first pan in MoveToRunningPhase begins from the
        // camera's own spot.
        cameraAnchor.transform.position = cam.transform.position;
        origCamPos = cam.transform.position;

        active = movePlatform = moveCamera = stopClock = false;
        timer = setTimer;

        background2.SetActive(false);
        rumbleEnabled = true;

        snowBall.SetActive(false);
    }

    void OnEnable()
    {
        // Each subscription is removed again in OnDisable, so a disabled handler receives none of
        // these events.
        EventManager.StartListening("playerRespawn", Reset);
        EventManager.StartListening("playerDeath", Stop);
        EventManager.StartListening("newFall", StartNewFall);
    }

    void OnDisable()
    {
        EventManager.StopListening("playerRespawn", Reset);
        EventManager.StopListening("playerDeath", Stop);
        EventManager.StopListening("newFall", StartNewFall);
    }

    void StartNewFall()
    {
        active = false;
        if (!active)
            StartCoroutine(MoveToNewFallPhase());
    }

    void Stop()
    {
        // Death freezes the countdown; outside phase 2 the camera is also held static.
        stopClock = true;
        if (phase != 2)
            camScript.staticCamera = true;
    }

    void Reset()
    {
        // Restores positions and clock for phases 1 and 3, or replays the snowball intro in phase
        // 2.
        SetPositions();
    }

    void Update()
    {
        // Plays the rumble clip again whenever the source falls silent, so it loops while
        // rumbleEnabled holds.
        if (rumbleEnabled && !aS.isPlaying)
            aS.PlayOneShot(rumble);
        if (movePlatform)
            newPlatform.GetComponent<Rigidbody2D>().velocity = new Vector2(0.75f, -1f) * 10f;
        if (moveCamera)
            cam.transform.position = new Vector3(cameraAnchor.transform.position.x, cameraAnchor.transform.position.y, cam.transform.position.z);
        if (!stopClock)
            timer -= Time.deltaTime;

        // The cast truncates, so each case covers a one-second band, and most cases step timer
        // down by one so they fire once. Example: at 190.4 case 190 fires, timer becomes 189.4,
        // and it has left the band. Cases 204, 101, 97 and 0 do not step, so they repeat every
        // frame within their band.
        switch ((int)timer)
        {
            case 204:
                rumbleEnabled = true;
                break;
            case 195:
                camScript.staticCamera = true;
                cam.transform.position = origCamPos;
                timer--;
                break;
            case 190: //goat
                EventManager.TriggerEvent("Goat2");
                timer--;
                break;
            case 185: //owl
                SpawnOwl();
                timer--;
                break;
            case 170: //goat
                EventManager.TriggerEvent("Goat1");
                timer--;
                break;
            case 160: //goat2
                EventManager.TriggerEvent("Goat1");
                EventManager.TriggerEvent("Goat2");
                timer--;
                break;
            case 150: //owl
                SpawnOwl();
                timer--;
                break;
            case 135: //goat, snow
                EventManager.TriggerEvent("Goat1");
                EventManager.TriggerEvent("Snow");
                timer--;
                break;
            case 127:
                SpawnOwl();
                EventManager.TriggerEvent("Snow");
                timer--;
                break;
            case 120: //goat
                EventManager.TriggerEvent("Goat1");
                EventManager.TriggerEvent("Goat2");
                timer--;
                break;
            case 101:
                // Pauses the game through GameManager each frame while timer sits between 101 and
                // 102.
                GameManager.instance.paused = true;
                break;
            case 100:
                // The clock stays stopped until SetPositions clears stopClock; in phase 3 that
                // resumes the count from 99.
                stopClock = true;
                timer--;
                // active keeps a second pan from starting while the coroutine runs.
                if (!active)
                    StartCoroutine(MoveToRunningPhase());
                break;
            case 97:
                camScript.staticCamera = true;
                // Snaps the camera back every frame while timer is in the 97 band.
                cam.transform.position = origCamPos;
                break;
            case 90://goat, snow
                EventManager.TriggerEvent("Goat1");
                EventManager.TriggerEvent("Goat2");
                EventManager.TriggerEvent("Snow");
                timer--;
                break;
            case 81: //snow
                EventManager.TriggerEvent("Snow");
                timer--;
                break;
            case 80: //owl
                SpawnOwl();
                timer--;
                break;
            case 71://goat
                EventManager.TriggerEvent("Goat1");
                timer--;
                break;
            case 65://snow
                EventManager.TriggerEvent("Snow");
                timer--;
                break;
            case 60://goat
                EventManager.TriggerEvent("Goat2");
                EventManager.TriggerEvent("Goat1");
                timer--;
                break;
            case 53:
                EventManager.TriggerEvent("Snow");
                timer--;
                break;
            case 49://snow
                EventManager.TriggerEvent("Snow");
                timer--;
                break;
            case 45://goat+snow
                EventManager.TriggerEvent("Goat1");
                EventManager.TriggerEvent("Goat2");
                EventManager.TriggerEvent("Snow");
                timer--;
                break;
            case 35://snow
                EventManager.TriggerEvent("Snow");
                timer--;
                break;
            case 30://goat
                EventManager.TriggerEvent("Goat1");
                EventManager.TriggerEvent("Goat2");
                timer--;
                break;
            case 28:
                EventManager.TriggerEvent("Snow");
                timer--;
                break;
            case 24://owl
                SpawnOwl();
                timer--;
                break;
            case 20://goat, snow
                EventManager.TriggerEvent("Snow");
                EventManager.TriggerEvent("Goat1");
                timer--;
                break;
            case 2:
                // Clears active so that case 0 can start MoveToRunningPhase, which in phase 3
                // triggers the level change.
                active = false;
                timer--;
                break;
            case 0:
                // Not stepped, and the cast truncates toward zero, so this is checked every frame
                // while timer is between -1 and 1; active, set at the coroutine's start, limits it
                // to one start.
                if (!active)
                    StartCoroutine(MoveToRunningPhase());
                break;
        }
    }

    void SpawnOwl()
    {
        EventManager.TriggerEvent("Owl");
        // Runs after the Owl event, so the mover receives whatever IObject the spawner holds once
        // that event has been handled.
        owlInstantiate.gameObject.GetComponent<TranslateObject>().MovedObject = owlInstantiate.IObject;
    }

    IEnumerator MoveToRunningPhase()
    {
        // Set first so the timer cases do not start this again while it runs.
        active = true;
        if (phase == 1)
        {
            // Phase 1: the snowball returns to its start, the screen fades, and the camera follows
            // the anchor's TranslateObject for one second before SnowBallPhase takes over; phase 2
            // matches neither branch, so nothing happens then.
            snowBall.transform.position = snowballPos;
            Fading fade = FindObjectOfType<Fading>();
            fade.BeginFade(.75f);
            camScript.staticCamera = true;
            moveCamera = true;
            cameraAnchor.GetComponent<TranslateObject>().enabled = true;

            yield return new WaitForSeconds(1f);

            moveCamera = false;
            StartCoroutine(SnowBallPhase());
            cameraAnchor.GetComponent<TranslateObject>().enabled = false;
        }
        else if (phase == 3)
            GetComponent<LevelChange>().TriggerLevelChange();

    }

    /// <summary>
    /// Scripted snowball intro with 8.75 seconds of waits (2 + 1 + 3 + 2 + 0.75). The game stays
    /// paused and the player kinematic until after the snowball appears. phase becomes 2 only at
    /// the end, so a respawn during the intro still follows the earlier phase in SetPositions.
    /// </summary>
    IEnumerator SnowBallPhase()
    {
        Fading fade = FindObjectOfType<Fading>();
        GameManager.instance.paused = true;
        player.transform.position = runningPhasePoint.position;
        player.GetComponent<DeathScript>().SpawnCheckpoint();
        cam.transform.position = new Vector3(player.transform.position.x, player.transform.position.y, cam.transform.position.z);
        cameraAnchor.transform.position = cam.transform.position;

        yield return new WaitForSeconds(2f);
        // The player is held still by a kinematic body until the release after the snowball
        // appears.
        player.GetComponent<Rigidbody2D>().isKinematic = true;
        camScript.staticCamera = false;
        camScript.StartShake(0.5f, 0.25f);
        rumbleEnabled = false;
        // Stops the looping rumble before the shake sound; with rumbleEnabled false, Update does
        // not restart it.
        aS.Stop();
        aS.PlayOneShot(snowShake);
        fade.BeginFade(-1);
        
        yield return new WaitForSeconds(1f);

        camScript.staticCamera = true;
        GetComponent<MoveCameraToPoint>().Moving = true;

        yield return new WaitForSeconds(3f);

        snowBall.SetActive(true);

        yield return new WaitForSeconds(2f);

        camScript.staticCamera = false;
        GameManager.instance.paused = false;
        player.GetComponent<Rigidbody2D>().isKinematic = false;
        fade.BeginFade(-1);

        yield return new WaitForSeconds(.75f);

        phase = 2;
    }

    /// <summary>
    /// Second-fall sequence with 8.25 seconds of waits (3 + 2 + 0.25 + 3). It sets phase 3 at once,
    /// swaps backgrounds, shakes the camera, pushes the platform, then moves the player to
    /// surfingPosition and restores the camera and anchor.
    /// </summary>
    IEnumerator MoveToNewFallPhase()
    {
        GameManager.instance.paused = true;
        Fading fade = FindObjectOfType<Fading>();
        active = true;
        phase = 3;
        cameraAnchor.GetComponent<TranslateObject>().enabled = false;

        background2.SetActive(true);
        background1.SetActive(false);
        yield return new WaitForSeconds(3f);
        // The rumble resumes through the loop in Update.
        rumbleEnabled = true;
        
        camScript.StartShake(0.5f, 0.25f);
        aS.PlayOneShot(snowShake);
        yield return new WaitForSeconds(2f);

        camScript.StartShake(0.2f, 0.1f);
        // From here Update sets the platform's velocity every frame.
        movePlatform = true;
        yield return new WaitForSeconds(0.25f);

        fade.BeginFade(.75f);
        snowBall.SetActive(false);

        yield return new WaitForSeconds(3f);

        player.transform.position = surfingPosition.position;
        player.GetComponent<DeathScript>().SpawnCheckpoint();
        cam.transform.position = origCamPos;
        camScript.staticCamera = true;
        cameraAnchor.transform.position = cam.transform.position;

        // phase is 3 here, so SetPositions restarts the clock at 99 and resets scales, backgrounds
        // and camera; the Reset call below runs it again.
        SetPositions();

        fade.BeginFade(-0.75f);
        GameManager.instance.paused = false;

        Reset();
    }

    void GetPositions()
    {
        // Records the starting positions once, from Start.
        for (int i = 0; i < scales.Length; i++)
        {
            scalePositions[i] = scales[i].transform.position;
        }
        backgroundPos = background1.transform.position;
        background2Pos = background2.transform.position;
        snowballPos = snowBall.transform.position;
    }

    void SetPositions()
    {
        // Phase 1 refills the clock to setTimer. Phase 3 uses 99, which is below the case 100
        // band, so that switch does not fire again. Phase 2 instead resets the snowball route and
        // replays SnowBallPhase.
        if (phase != 2)
        {
            if (phase == 1)
            {
                timer = setTimer;
                stopClock = false;
            }
            else
            {
                timer = 99;
                stopClock = false;
            }

            for (int i = 0; i < scales.Length; i++)
            {
                scales[i].transform.position = scalePositions[i];
            }

            background1.transform.position = backgroundPos;
            background2.transform.position = background2Pos;
            cam.transform.position = origCamPos;
            camScript.staticCamera = true;
        }
        else
        {
            snowBall.GetComponent<FigureFlyingEnemy>().ResetRoute();
            snowBall.SetActive(false);
            StartCoroutine(SnowBallPhase());
        }
    }
}
