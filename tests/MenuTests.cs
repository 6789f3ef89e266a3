/*
 * Tests the level's menus and screens on a two-character level. Covered are the comic cutscenes,
 * comic camera, level loader, quit, gallery, world names, solo level selection, checkpoint
 * restart, game over, tutorials, and HUD and screen fades. The constructor builds the managers and
 * the level, runs two frames and names the save Save1.xml. Tests then read that save from the
 * per-test saves folder to check what was written. Comic builds an inactive comic with its
 * CutsceneHandler and a LevelMusic source whose clip the comic replaces.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Program;

public class MenuTests : Play
{
    /// <summary>
    /// The pair built by DuoLevel; the restart test moves it and checks where it comes back.
    /// </summary>
    readonly PlayerC player;

    public MenuTests()
    {
        Managers();
        player = DuoLevel();
        Host.Frame(2);
        // Tests load Path.Combine(saves, "Save1.xml"), so this name must match the file they read
        // back.
        GameManager.instance.saveGame = "Save1.xml";
    }

    /// <summary>
    /// The comic starts inactive so a test controls when it opens, either by an event or by
    /// activating it directly. It carries GalleryUnlockNumber 3, and a Page image is parented under
    /// it.
    /// </summary>
    static CutsceneHandler Comic(AudioClip music, bool solo)
    {
        Make("LevelMusic", 0, 0, "Untagged", 0, typeof(AudioSource), typeof(LoadMusic)).GetComponent<LoadMusic>().mixer = new AudioMixer();
        GameObject comic = Make("Comic", 0, 0, "Untagged", 0, typeof(Animator));
        comic.SetActive(false);
        comic.AddComponent<CutsceneHandler>().Set("cutSceneMusic", music).Set("soloSelection", solo).Set("GalleryUnlockNumber", 3);
        new GameObject("Page", typeof(Image)).transform.parent = comic.transform;
        return comic.GetComponent<CutsceneHandler>();
    }

    /// <summary>
    /// ChangeCutscene is given four pages and gallery number 2, while the handler carries 3. The
    /// "cutscene" event opens the comic within 80 frames: time stops, the override controller and
    /// page count reach the animator, the level music swaps to the comic clip, and Fading is
    /// switched off.
    /// </summary>
    [Fact]
    public void ABeatenBossOpensTheComicWhosePagesTurnAndWhichResumesTheGame()
    {
        AudioClip music = new AudioClip("comic", 60);
        CutsceneHandler comic = Comic(music, false);
        AnimatorOverrideController pages = new AnimatorOverrideController();
        Make("Cutscene", 0, 0, "Untagged", 0, typeof(ChangeCutscene)).GetComponent<ChangeCutscene>().Set("cH", comic).Set("controller", pages).Set("pageNumbers", 4).Set("galleryUnlockNumber", 2);
        Host.Frame();
        EventManager.TriggerEvent("cutscene");
        Seconds(1.6f);
        Animator animator = comic.GetComponent<Animator>();
        Assert.True(comic.gameObject.activeSelf && GameManager.instance.paused);
        Assert.Equal(0, Time.timeScale);
        Assert.Same(pages, animator.runtimeAnimatorController);
        Assert.Equal(4, animator.GetInteger("pageAmount"));
        Assert.Same(music, GameObject.Find("LevelMusic").GetComponent<AudioSource>().clip);
        Assert.False(Object.FindObjectOfType<Fading>().enabled);
        // One more frame is needed before galleryUnlocks reads 3, the handler's number rather than
        // ChangeCutscene's 2.
        Host.Frame();
        Assert.Equal(3, GameManager.instance.galleryUnlocks);
        // Jump turns a page, Fire2 skips, and ResumeGame hides the comic and restarts time.
        Tap("Jump");
        Assert.True(animator.GetBool("turnPage"));
        Tap("Fire2");
        Assert.True(animator.GetBool("skip"));
        comic.ResumeGame();
        Assert.False(comic.gameObject.activeSelf || GameManager.instance.paused);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TheComicsEndEndsTheLevelSavedOrOpensTheSoloSelection()
    {
        CutsceneHandler comic = Comic(null, false);
        // The comic's ChangeLevel message, without solo selection, returns to the world map. It
        // saves this level index, 8, as levelProgress.
        LevelManager.instance.thisLevelIndex = 8;
        comic.gameObject.SetActive(true);
        Host.Frame();
        Host.Send(comic.gameObject, "ChangeLevel");
        Host.Frame();
        Assert.Equal("worldMap", SceneManager.GetActiveScene().name);
        Assert.Equal(8, GameDataHandler.Load(System.IO.Path.Combine(saves, "Save1.xml")).levelProgress);
        // Resetting to jungle3 empties the scene, so the managers and the level are rebuilt before
        // the solo case.
        Host.Reset("jungle3");
        Managers();
        DuoLevel();
        CutsceneHandler solo = Comic(null, true);
        GameObject canvas = new GameObject("SoloCanvas");
        canvas.SetActive(false);
        // With soloSelection set, ChangeLevel opens the solo canvas and hides the comic instead of
        // loading a scene, so jungle3 stays active.
        solo.Set("soloCanvas", canvas).gameObject.SetActive(true);
        Host.Frame();
        Host.Send(solo.gameObject, "ChangeLevel");
        Assert.True(canvas.activeSelf && !solo.gameObject.activeSelf);
        Assert.Equal("jungle3", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheComicCameraMovesPanelToPanelAndLoadsTheNextLevelAfterTheLast()
    {
        Transform[] panels = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            // The panels sit at x 0, 30 and 60 with sizes 40, 50 and 60.
            panels[i] = Make("Panel" + i, 30 * i, 0, "Untagged", 0, typeof(ComicWindowSize)).transform;
            panels[i].GetComponent<ComicWindowSize>().Set("size", 40f + 10 * i);
        }
        // ScrollingCamera2D is disabled so that only ComicCamera moves the main camera during the
        // checks.
        Object.FindObjectOfType<ScrollingCamera2D>().enabled = false;
        Make("Comic", 0, 0, "Untagged", 0, typeof(ComicCamera)).GetComponent<ComicCamera>().Set("levelName", "jungle3").screens = panels;
        Host.Frame();
        Camera main = Camera.main;
        // A one-frame push on the axis advances one panel. After 50 frames the camera is centred
        // on panel 1 (x 30) and zoomed past size 5.
        Host.SetAxis("Horizontal", 1);
        Host.Frame();
        Host.SetAxis("Horizontal", 0);
        Seconds(1);
        Assert.Equal(30, main.transform.position.x);
        Assert.True(main.orthographicSize > 5);
        Host.SetAxis("Horizontal", 1);
        Host.Frame();
        Host.SetAxis("Horizontal", 0);
        Seconds(1);
        // The third push comes after the last panel, and holding it loads levelName, jungle3.
        Host.SetAxis("Horizontal", 1);
        Seconds(1);
        Assert.Equal("jungle3", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheLevelLoaderFadesSavesAndLoadsAndQuitQuits()
    {
        bool quit = false;
        Application.quitting += () => quit = true;
        GameManager.instance.collectibles = 7;
        GameObject menu = Make("Menu", 0, 0, "Untagged", 0, typeof(LevelLoader), typeof(QuitGame));
        // LoadLevel resets timeScale to 1 at once. This matters because a loader is often reached
        // from a paused menu.
        Time.timeScale = 0;
        menu.GetComponent<LevelLoader>().LoadLevel("jungle2");
        Assert.Equal(1, Time.timeScale);
        // The scene is still jungle1 after 25 frames but jungle2 after 55, so the load waits on a
        // fade. The save written on the way keeps the 7 collectibles.
        Seconds(0.5f);
        Assert.Equal("jungle1", SceneManager.GetActiveScene().name);
        Seconds(0.6f);
        Assert.Equal("jungle2", SceneManager.GetActiveScene().name);
        Assert.Equal(7, GameDataHandler.Load(System.IO.Path.Combine(saves, "Save1.xml")).collectibles);
        // Quit raises Application.quitting, which the handler registered above records.
        new GameObject("Quit", typeof(QuitGame)).GetComponent<QuitGame>().Quit();
        Assert.True(quit);
    }

    [Fact]
    public void TheGalleryLocksWhatIsNotUnlockedAndTheMapNamesTheSelectedWorld()
    {
        Sprite locked = new Sprite();
        GameObject[] buttons = new GameObject[4];
        for (int i = 0; i < 4; i++) buttons[i] = new GameObject("World" + i, typeof(Image), typeof(Button));
        // With galleryUnlocks 1, only the first of the four buttons stays interactable. Locked
        // buttons take the sprite passed as "unlocked".
        GameManager.instance.galleryUnlocks = 1;
        Make("Gallery", 0, 0, "Untagged", 0, typeof(UnlockGallery)).GetComponent<UnlockGallery>().Set("gButton", buttons).Set("unlocked", locked);
        EventSystem events = new GameObject("EventSystem", typeof(EventSystem)).GetComponent<EventSystem>();
        Text name = Make("WorldName", 0, 0, "Untagged", 0, typeof(Text), typeof(DisplayWorldName)).GetComponent<Text>();
        // DisplayWorldName shows the selected button's name. Clearing the selection leaves the
        // last name in place rather than blanking it.
        events.SetSelectedGameObject(buttons[2]);
        Host.Frame();
        Assert.Equal(new[] { true, false, false, false }, System.Array.ConvertAll(buttons, b => b.GetComponent<Button>().interactable));
        Assert.Same(locked, buttons[3].GetComponent<Image>().sprite);
        Assert.Equal("World2", name.text);
        events.SetSelectedGameObject(null);
        Host.Frame();
        Assert.Equal("World2", name.text);
    }

    [Fact]
    public void TheSoloSelectionOpensWhenTheArmadilloArrivesAndLoadsTheChosenLevel()
    {
        GameObject selector = Make("SoloSelector", 0, 0, "Untagged", 0, typeof(SelectSoloLevel));
        GameObject canvas = new GameObject("SoloCanvas");
        Button choice = new GameObject("Choice", typeof(Button)).GetComponent<Button>();
        choice.transform.parent = selector.transform;
        selector.GetComponent<SelectSoloLevel>().selectionCanvas = canvas;
        // The door is parented under the selector and sits at x 3, in the pair's path to the
        // right.
        GameObject door = Make("Door", 3, 1, "Untagged", 0, typeof(TriggerSoloSelection));
        door.Box<BoxCollider2D>(1, 2, true);
        door.transform.parent = selector.transform;
        Host.Frame();
        Assert.False(canvas.activeSelf);
        Host.SetAxis("Horizontal", 1);
        // Walking into the door sets paused first. timeScale reaches 0 only later, which is why
        // the two conditions are awaited separately.
        Assert.True(Until(() => GameManager.instance.paused, 2));
        Host.SetAxis("Horizontal", 0);
        Assert.True(Until(() => Time.timeScale == 0, 3));
        Assert.True(canvas.activeSelf);
        // Choosing a level disables the choice buttons at once. One second later jungle3 is loaded
        // and the pause is cleared.
        selector.GetComponent<SelectSoloLevel>().ChangeLevel("jungle3");
        Assert.False(choice.interactable);
        Seconds(1);
        Assert.Equal("jungle3", SceneManager.GetActiveScene().name);
        Assert.False(GameManager.instance.paused);
    }

    /// <summary>
    /// Checkpoint(3) sets up the checkpoint the final assertion expects, x near 3. The pause menu
    /// starts on page 1, and the pair walks right for 50 frames before being lifted to (9, 5).
    /// </summary>
    [Fact]
    public void ThePauseMenusRestartPutsThePairBackAtTheCheckpointOnlyWhenItStands()
    {
        Checkpoint(3);
        MixerLevels levels = new GameObject("Mixer", typeof(MixerLevels)).GetComponent<MixerLevels>();
        levels.mixer = new AudioMixer();
        Button restart = new GameObject("Restart", typeof(Button)).GetComponent<Button>();
        GameObject pause = Make("Pause", 0, 0, "Untagged", 0, typeof(Animator), typeof(PauseScript), typeof(ResetToCheckpoint));
        pause.GetComponent<PauseScript>().Set("mixer", levels).Set("pause", new AudioMixerSnapshot()).Set("resume", new AudioMixerSnapshot()).menuIndex = 1;
        pause.GetComponent<ResetToCheckpoint>().button = restart.gameObject;
        Host.SetAxis("Horizontal", 1);
        Seconds(1);
        Host.SetAxis("Horizontal", 0);
        player.transform.position = new Vector3(9, 5);
        Host.Frame();
        // In the air the restart button is not interactable. Once the pair has landed and stands,
        // it is.
        Assert.False(restart.interactable);
        Seconds(1);
        Assert.True(restart.interactable);
        pause.GetComponent<PauseScript>().menuIndex = 1;
        // Reset returns the menu to index 0. After 80 frames the pair is back at x 3 to one
        // decimal place with a non-kinematic body.
        pause.GetComponent<ResetToCheckpoint>().Reset();
        Assert.Equal(0, pause.GetComponent<PauseScript>().menuIndex);
        Seconds(1.6f);
        Assert.Equal(3, player.transform.position.x, 1);
        Assert.False(player.rigi.isKinematic);
    }

    [Fact]
    public void TheGameOverScreenGivesBackTheLivesAndReturnsToTheMapOnAnyKey()
    {
        // The screen waits for input: after 50 frames the scene is still jungle1. A Jump tap
        // restores 5 lives and unpauses, and the world map follows within 250 frames while the
        // music fades to 0.
        GameManager.instance.lives = 0;
        Time.timeScale = 0;
        GameManager.instance.paused = true;
        AudioSource music = new GameObject("Music", typeof(AudioSource)).GetComponent<AudioSource>();
        Make("GameOver", 0, 0, "Untagged", 0, typeof(ResetToWorldMap)).GetComponent<ResetToWorldMap>().Set("aS", music);
        Seconds(1);
        Assert.Equal("jungle1", SceneManager.GetActiveScene().name);
        Tap("Jump");
        Assert.Equal(5, GameManager.instance.lives);
        Assert.False(GameManager.instance.paused);
        Assert.True(Until(() => SceneManager.GetActiveScene().name == "worldMap", 5));
        Assert.Equal(0, music.volume, 2);
    }

    [Fact]
    public void ATutorialShowsOnItsEventWithTheDevicesArtAndClosesOnJump()
    {
        RuntimeAnimatorController keyboard = new RuntimeAnimatorController();
        AnimatorOverrideController pad = new AnimatorOverrideController();
        GameObject tutorial = Make("Tutorial", 0, 0, "Untagged", 0, typeof(Animator), typeof(DisplayTutorial));
        tutorial.GetComponent<DisplayTutorial>().Set("aKeyboard", keyboard).Set("aController", pad);
        Animator animator = tutorial.GetComponent<Animator>();
        Host.Frame();
        // Before any tutorial event the animator holds -2.
        Assert.Equal(-2, animator.GetInteger("tutorialInt"));
        // "climb" selects tutorial 3, shows it and pauses. Since the last device was the keyboard,
        // the plain keyboard controller is used.
        EventManager.TriggerEvent("climb");
        Host.Frame();
        Assert.Equal(3, animator.GetInteger("tutorialInt"));
        Assert.True(animator.GetBool("OnScreen") && GameManager.instance.paused);
        Assert.Same(keyboard, animator.runtimeAnimatorController);
        // The first Jump only skips, and the game stays paused. The second Jump closes the
        // tutorial and restores time.
        Tap("Jump");
        Assert.True(animator.GetBool("skip") && GameManager.instance.paused);
        Tap("Jump");
        Assert.False(animator.GetBool("OnScreen") || GameManager.instance.paused);
        Assert.Equal(1, Time.timeScale);
        // A pad press switches the device, so the "swing" tutorial uses the pad override. Its
        // number 0 and controller are set during TriggerEvent itself, with no frame in between.
        Host.Press("joystick button 1");
        Host.Frame();
        EventManager.TriggerEvent("swing");
        Assert.Equal(0, animator.GetInteger("tutorialInt"));
        Assert.Same(pad, animator.runtimeAnimatorController);
    }

    [Fact]
    public void TheHudFadesInOnStatsAndTheScreenFadesOutAndIn()
    {
        Animator hud = GameObject.Find("HUD").GetComponent<Animator>();
        Assert.False(hud.GetBool("FadeIn"));
        // Tapping Stats sets FadeIn on the HUD animator.
        Tap("Stats");
        Assert.True(hud.GetBool("FadeIn"));
        Seconds(2);
        Assert.Equal(0, GUI.color.a);
        // BeginFade(1) returns 0.8, and alpha climbs 0.8 per second. After 25 frames 0.5 × 0.8 =
        // 0.4, and 1 is reached after 1.25 s, before the 75-frame check.
        Assert.Equal(0.8f, Object.FindObjectOfType<Fading>().BeginFade(1));
        Seconds(0.5f);
        Assert.Equal(0.4f, GUI.color.a, 1);
        Seconds(1);
        Assert.Equal(1, GUI.color.a);
        // Fading out from 1 at the same rate takes 1.25 s, so alpha is 0 at the 65-frame check.
        Object.FindObjectOfType<Fading>().BeginFade(-1);
        Seconds(1.3f);
        Assert.Equal(0, GUI.color.a);
    }
}
