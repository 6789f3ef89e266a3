/*
 * At start, each button from index galleryUnlocks to the end gets the unlocked sprite on its first
 * child Image and has its first child Button disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockGallery : MonoBehaviour {

	[SerializeField]
	private GameObject[] gButton;
	[SerializeField]
	private Sprite unlocked;
	private int i;
	private int u;

	void Start () {
		u = GameManager.instance.galleryUnlocks;
		print (u);
		i = u;
		while (i < gButton.Length) {
			
			gButton [i].GetComponentInChildren<Image> ().sprite = unlocked;
			gButton [i].GetComponentInChildren<Button> ().interactable = false;
			i++;

		}

	}

}
