/*
 * Checks the sound scripts against the clips the host records as played. It covers level music
 * picked by build index and the mixer values, armadillo footsteps, slips and rolls, a voice that
 * holds later clips back while one plays, and geyser and mole sounds. The constructor builds the
 * managers and a duo level and runs two frames before each test.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;
using static Program;

public class SoundTests : Play
{
    readonly PlayerC player;

    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets its own managers and level.
    /// </summary>
    public SoundTests()
    {
        Managers();
        player = DuoLevel();
        Host.Frame(2);
    }

    [Fact]
    public void TheLevelMusicComesFromTheGameManagerByBuildIndexAndTheMixerIsSet()
    {
        // Of three clips, the test expects index 2 to be chosen.
        GameManager.instance.levelMusic = Clips(3);
        AudioMixer mixer = new AudioMixer();
        // The mixer starts with fade at -80. Loading music must raise fade to 0 and set sendReverb
        // to -80.
        mixer.SetFloat("fade", -80);
        GameObject music = Make("Music", 0, 0, "Untagged", 0, typeof(AudioSource), typeof(LoadMusic), typeof(PlayLoop));
        music.GetComponent<LoadMusic>().mixer = mixer;
        Host.Frame();
        Assert.Same(GameManager.instance.levelMusic[2], music.GetComponent<AudioSource>().clip);
        Assert.True(music.GetComponent<AudioSource>().isPlaying);
        mixer.GetFloat("fade", out float fade);
        mixer.GetFloat("sendReverb", out float reverb);
        Assert.Equal(new[] { 0f, -80f }, new[] { fade, reverb });
    }

    [Fact]
    public void FootstepsSlipsAndRollsSoundAsTheArmadilloMovesAndStopInTheAir()
    {
        AudioClip[] clips = Clips(13);
        GameObject feet = Make("Feet", 0, 0.5f, "Untagged", 0, typeof(AudioSource), typeof(WalkSoundScript));
        feet.transform.parent = player.transform;
        feet.GetComponent<WalkSoundScript>().audioClips = clips;
        // With WalkingSound on the player, normal steps come from the first six clips. On the
        // slippery layer they come from clips 7 to 9, and rolling loops clip 10.
        player.gameObject.AddComponent<WalkingSound>();
        Host.Frame();
        Host.Send(player.gameObject, "WalkSound");
        Assert.Contains(Host.Sounds.Last(), clips.Take(6));
        Make("Ice", 0, 0, "Untagged", Layer.Slippery).Box<BoxCollider2D>(3, 1, true);
        Seconds(1.1f);
        Host.Send(player.gameObject, "WalkSound");
        Assert.Contains(Host.Sounds.Last(), clips.Skip(7).Take(3));
        // After 60 frames the roll sound starts; lifting the player to y 8 must then stop it
        // within 0.4 seconds.
        Host.Frame(60);
        Host.Send(player.gameObject, "RollSound");
        AudioSource source = feet.GetComponent<AudioSource>();
        Assert.True(source.isPlaying && source.loop);
        Assert.Same(clips[10], source.clip);
        player.transform.position = new Vector3(0, 8);
        Seconds(0.4f);
        Assert.False(source.isPlaying);
    }

    [Fact]
    public void ACharacterSoundWaitsForTheLastToEndAndFootstepsWaitForItToo()
    {
        CharacterSoundScript voice = Make("Voice", 0, 0, "Untagged", 0, typeof(AudioSource), typeof(CharacterSoundScript)).GetComponent<CharacterSoundScript>();
        voice.walkingClips = Clips(1);
        AudioClip roar = new AudioClip("roar", 1), growl = new AudioClip("growl", 1);
        Host.Frame();
        voice.WalkingClip();
        Assert.Same(voice.walkingClips[0], Host.Sounds.Last());
        // While the one-second roar plays, neither growl nor a footstep becomes the last recorded
        // sound.
        voice.PlaySound(roar);
        voice.PlaySound(growl);
        voice.WalkingClip();
        Assert.Same(roar, Host.Sounds.Last());
        // Once the roar has ended, footsteps play again.
        Seconds(1.1f);
        voice.WalkingClip();
        voice.WalkingClip();
        Assert.Same(voice.walkingClips[0], Host.Sounds.Last());
    }

    [Fact]
    public void TheGeyserBurstsAndFadesItsSoundAndTheMolePlaysItsAppearance()
    {
        AudioClip background = new AudioClip("bubbling", 30), burst = new AudioClip("burst");
        GameObject geyser = Make("Geyser", 0, 0, "Untagged", 0, typeof(AudioSource), typeof(CaveBossGeysirSound));
        CaveBossGeysirSound sound = geyser.GetComponent<CaveBossGeysirSound>().Set("aS", geyser.GetComponent<AudioSource>()).Set("background", background).Set("burst", burst);
        AudioClip[] squeaks = Clips(3);
        GameObject mole = Make("Mole", 0, 0, "Untagged", 0, typeof(AudioSource), typeof(MoleAudio));
        mole.GetComponent<MoleAudio>().Set("clips", squeaks);
        Host.Frame();
        // PlayFade starts the background clip close to silence and must fade it up to at least 0.3
        // within one second.
        sound.PlayFade();
        Assert.Same(background, Host.Sounds.Last());
        Assert.True(geyser.GetComponent<AudioSource>().volume < 0.05f);
        Seconds(1);
        Assert.True(geyser.GetComponent<AudioSource>().volume >= 0.3f);
        sound.PlayBurst();
        Assert.Same(burst, Host.Sounds.Last());
        Host.Send(mole, "PlayAppear");
        Assert.Contains(Host.Sounds.Last(), squeaks);
    }
}
