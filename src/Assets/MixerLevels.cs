using UnityEngine;
using UnityEngine.Audio;

public class MixerLevels : MonoBehaviour {

	public AudioMixer mixer;

	// Called by the options page's master slider
	public void SetMaster (float value) {
		mixer.SetFloat ("masterVolume", value);
		GameManager.instance.master = value;
	}

	// Called by the options page's sound effects slider
	public void SetSfx (float value) {
		mixer.SetFloat ("sfxVolume", value);
		GameManager.instance.sfx = value;
	}

	// Called by the options page's music slider
	public void SetMusic (float value) {
		mixer.SetFloat ("musicVolume", value);
		GameManager.instance.music = value;
	}
}
