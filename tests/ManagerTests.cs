/*
 * Tests the pause menu, the audio options and the control prompts in fresh scenes from Play.
 * PauseMenu builds the managers, a main camera with Fading and a pause canvas. The canvas's
 * PauseScript gets a MixerLevels, three sliders and two snapshots. Mixer seeds three distinct
 * volumes so the options test can tell which slider read which parameter. Each test drives the
 * scripts with Host frames and button taps, then asserts on PauseScript.menuIndex, Time.timeScale,
 * GameManager and the mixer.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ManagerTests : Play
{
    static PauseScript PauseMenu(MixerLevels levels)
    {
        Program.Managers();
        Program.Make("Main Camera", 0, 0, "MainCamera", 0, typeof(Camera), typeof(Fading));
        GameObject canvas = Program.Make("PauseCanvas", 0, 0, "Untagged", 0, typeof(Animator), typeof(PauseScript));
        Slider[] sliders = new Slider[3];
        // The sliders are indexed master 0, sfx 1 and music 2. Each slider's onValueChanged calls
        // the matching MixerLevels setter, so setting a slider's value reaches the mixer without
        // any frame being run.
        for (int i = 0; i < 3; i++) sliders[i] = new GameObject("Slider" + i, typeof(Slider)).GetComponent<Slider>();
        sliders[0].onValueChanged.AddListener(levels.SetMaster);
        sliders[1].onValueChanged.AddListener(levels.SetSfx);
        sliders[2].onValueChanged.AddListener(levels.SetMusic);
        return canvas.GetComponent<PauseScript>().Set("mixer", levels).Set("master", sliders[0]).Set("sfx", sliders[1]).Set("music", sliders[2])
            .Set("pause", new AudioMixerSnapshot()).Set("resume", new AudioMixerSnapshot());
    }

    static MixerLevels Mixer()
    {
        MixerLevels levels = new GameObject("Mixer", typeof(MixerLevels)).GetComponent<MixerLevels>();
        levels.mixer = new AudioMixer();
        // -5, -10 and -20 differ, so a slider reading the wrong parameter would fail the options
        // assertion.
        levels.mixer.SetFloat("masterVolume", -5);
        levels.mixer.SetFloat("sfxVolume", -10);
        levels.mixer.SetFloat("musicVolume", -20);
        return levels;
    }

    [Fact]
    public void StartPausesTheMenuPagesGoBackAndResumeOrReturnToTheMap()
    {
        PauseScript pause = PauseMenu(Mixer());
        // One frame lets the new scripts start before any input arrives.
        Host.Frame();
        // Tapping Start opens the first page (menuIndex 1), stops time and marks the game paused.
        Tap("Start");
        Assert.Equal(1, pause.menuIndex);
        Assert.Equal(0, Time.timeScale);
        Assert.True(GameManager.instance.paused);
        pause.DisplayOptions();
        pause.ToControlOptions();
        // From the control options page, Start steps back one page at a time: the index reads 2,
        // then 0 after two more taps. The game stays paused the whole time, so backing out of
        // pages does not unpause.
        Tap("Start");
        Assert.Equal(2, pause.menuIndex);
        Tap("Start");
        Tap("Start");
        Assert.Equal(0, pause.menuIndex);
        Assert.True(GameManager.instance.paused);
        // Only UnfreezeGame restores timeScale 1 and clears paused.
        pause.UnfreezeGame();
        Assert.Equal(1, Time.timeScale);
        Assert.False(GameManager.instance.paused);
        // The game is paused again before ReturnToMenu. After 50 frames the world map is active
        // and paused has been cleared.
        Tap("Start");
        pause.ReturnToMenu();
        Seconds(1);
        Assert.Equal("worldMap", SceneManager.GetActiveScene().name);
        Assert.False(GameManager.instance.paused);
    }

    /// <summary>
    /// Opening the options copies the seeded mixer values into the sliders. Moving the music slider
    /// updates the mixer and GameManager.music, while GameManager.sfx stays at -10.
    /// </summary>
    [Fact]
    public void OptionsShowTheMixerVolumesAndASliderSetsItsVolume()
    {
        MixerLevels levels = Mixer();
        PauseScript pause = PauseMenu(levels);
        Host.Frame();
        pause.DisplayOptions();
        Assert.Equal(new[] { -5f, -10f, -20f }, new[] { pause.master.value, pause.sfx.value, pause.music.value });
        pause.music.value = -30;
        levels.mixer.GetFloat("musicVolume", out float music);
        Assert.Equal(-30, music);
        Assert.Equal(-30, GameManager.instance.music);
        Assert.Equal(-10, GameManager.instance.sfx);
    }

    [Fact]
    public void ControlPromptsFollowTheDeviceUsedLast()
    {
        Program.Managers();
        // The six prompts form three controller/keyboard pairs: PauseControls uses 0 and 1,
        // KeyboardPage uses 2 and 3, and HudControls uses 4 and 5. KeyboardPage is parented under
        // prompt 1, PauseControls' keyboard prompt.
        GameObject[] prompts = new GameObject[6];
        for (int i = 0; i < prompts.Length; i++) prompts[i] = new GameObject("Prompt" + i);
        ControlMappingPause pauseControls = new GameObject("PauseControls", typeof(ControlMappingPause)).GetComponent<ControlMappingPause>()
            .Set("controller", new[] { prompts[0] }).Set("keyboard", new[] { prompts[1] });
        GameObject keyboardPage = new GameObject("KeyboardPage", typeof(ControlMappingPause));
        keyboardPage.transform.parent = prompts[1].transform;
        keyboardPage.GetComponent<ControlMappingPause>().Set("controller", new[] { prompts[2] }).Set("keyboard", new[] { prompts[3] });
        new GameObject("HudControls", typeof(ControlMappingPause)).GetComponent<ControlMappingPause>().Set("controller", new[] { prompts[4] }).Set("keyboard", new[] { prompts[5] });
        Host.Frame();
        // With no pad input yet, every keyboard prompt (odd index) is shown and every controller
        // prompt is hidden.
        Assert.Equal(new[] { false, true, false, true, false, true }, System.Array.ConvertAll(prompts, p => p.activeSelf));
        Host.Press("joystick button 0");
        Host.Frame();
        Assert.Equal(InputDetectionManager.eInputState.Controller, InputDetectionManager.instance.m_State);
        // A pad button switches the state to Controller and flips PauseControls and HudControls.
        // KeyboardPage's own pair stays false, true while its parent prompt 1 is hidden.
        Assert.Equal(new[] { true, false, false, true, true, false }, System.Array.ConvertAll(prompts, p => p.activeSelf));
        Host.Release("joystick button 0");
        // A keyboard button (Jump) switches back to MouseKeyboard and restores the keyboard layout
        // on every visible pair.
        Tap("Jump");
        Assert.Equal(InputDetectionManager.eInputState.MouseKeyboard, InputDetectionManager.instance.m_State);
        Assert.Equal(new[] { false, true, false, true, false, true }, System.Array.ConvertAll(prompts, p => p.activeSelf));
    }
}
