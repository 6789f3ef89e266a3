/*
 * Tracks a heat value between 0 and 1 that rises slowly on its own, rises faster on each
 * "increase_heat" event and falls on each "in_shadow" event. Update positions the leaf along the
 * vine from this value and swaps the leaf sprite at the thresholds. It also drives the audio, its
 * distortion and the player's "scared" flag. At full heat Update fires "burn_death" every frame
 * until "playerDeath" sets dead, and "playerRespawn" clears heat and dead.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeatMeter : MonoBehaviour {

	private float fill;
	private float origSmoke;
	private float timer;
	private bool fillMeter;
	private bool inShadow;
	private bool dead;

	[SerializeField]
	private Image leaf;
	[SerializeField]
	private Image heatVine;
	[SerializeField]
	private Sprite normalLeaf;
	[SerializeField]
	private Sprite mediumLeaf;
	[SerializeField]
	private Sprite roastedLeaf;
	[SerializeField]
	private Animator playerAnimator;
	private float heatVineWidthMax;
	private float heatVineWidthMin;
	private AudioSource aS;

	void Start() {
		aS = GetComponent<AudioSource> ();
		timer = 0;
		fillMeter = true;


		fill = 0f;
		// The bounds are inset 5 units from each edge of the vine rect, and CalculatePercent lerps
		// between them.
		heatVineWidthMax = heatVine.rectTransform.rect.xMax - 5f;
		heatVineWidthMin = heatVine.rectTransform.rect.xMin + 5f;



	}
	private void OnEnable() {
		EventManager.StartListening("increase_heat", IncreaseHeat);
		EventManager.StartListening("in_shadow", DecreaseHeat);
		EventManager.StartListening ("playerDeath", StopMeter);
		EventManager.StartListening ("playerRespawn", ResetMeter);
	}

	private void OnDisable() {
		EventManager.StopListening("increase_heat", IncreaseHeat);
		EventManager.StopListening("in_shadow", DecreaseHeat);
		EventManager.StopListening ("playerDeath", StopMeter);
		EventManager.StopListening ("playerRespawn", ResetMeter);
	}

	void Update () {
		leaf.rectTransform.localPosition = new Vector3 (CalculatePercent (fill), leaf.rectTransform.localPosition.y, leaf.rectTransform.localPosition.z);
		// The sprite checks run each switch once instead of every frame. A fill of 0.405 or 0.805
		// matches no branch, so the current sprite stays.
		if (fill <= .4f && leaf.sprite != normalLeaf) {
			playerAnimator.SetBool("scared", false);
			leaf.sprite = normalLeaf;
			aS.Stop ();
		} else if (fill >= .41f && fill <= .8f && leaf.sprite != mediumLeaf) {
			aS.Play ();
			GetComponent<AudioDistortionFilter> ().distortionLevel = 0.5f;
			playerAnimator.SetBool("scared", true);
			leaf.sprite = mediumLeaf;
		} else if (fill >= .81f && leaf.sprite != roastedLeaf) {
			GetComponent<AudioDistortionFilter> ().distortionLevel = 0.8f;
			leaf.sprite = roastedLeaf;
		}

		if (dead == false) {
			SlowIncreaseHeat ();
		}

		// Exact equality works because MoveTowards lands exactly on 1.
		if (fill == 1f && dead == false) {
			EventManager.TriggerEvent ("burn_death");
		}
	}

	private void SlowIncreaseHeat() {

		if (fillMeter == true) {
			timer += Time.deltaTime;
			// Only DecreaseHeat resets the timer, so after leaving shadow the slow rise waits
			// another 0.5 seconds.
			if (timer > 0.5) { // This is used to create a slight delay before starting meter to begin filling up
				fillMeter = true;
				leaf.fillAmount = fill;
				// A step of deltaTime/100 takes 100 seconds to go from 0 to 1. By comparison,
				// IncreaseHeat at one event per frame takes 10 seconds and DecreaseHeat takes 6
				// seconds to go from full to empty.
				fill = Mathf.MoveTowards (fill, 1f, Time.deltaTime / 100);
				if (fill >= 1f) {
					fillMeter = false;
				}
			}
		}
	}

	private void IncreaseHeat() {
		leaf.fillAmount = fill;
		if (dead == false) {
			fill = Mathf.MoveTowards (fill, 1f, Time.deltaTime / 10);
			if (fill >= 1f) {
				fillMeter = false;
			}
		}
	}

	private void DecreaseHeat() {
		if (dead == false) {
			timer = 0f;
			fillMeter = false;
			fill = Mathf.MoveTowards (fill, 0f, Time.deltaTime / 6);
			leaf.fillAmount = fill;
			fillMeter = true;
		}
	}

	private void StopMeter() {
		dead = true;
	}

	private void ResetMeter() {
		fill = 0f;
		dead = false;
		fillMeter = true;

	}

	private float CalculatePercent(float fill) {
		// For example, a fill of 0.5 places the leaf midway between the inset vine edges.
		float value = Mathf.Lerp (heatVineWidthMin, heatVineWidthMax, fill);
		return value;
	}
}
