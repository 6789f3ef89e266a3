/*
 * Each frame this shows the name of the selected UI object in this object's Text, and keeps the
 * last name when nothing is selected.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DisplayWorldName : MonoBehaviour {

	private EventSystem eventSystem;

	private void Awake() {
		eventSystem = FindObjectOfType<EventSystem> ();
	}

	void Update () {
		if (eventSystem.currentSelectedGameObject != null)
			GetComponent<Text> ().text = eventSystem.currentSelectedGameObject.name;
	}
}
