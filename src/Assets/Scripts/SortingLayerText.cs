using UnityEngine;

public class SortingLayerText : MonoBehaviour {
	//Different sorting layers:
	public int sortingLayerOrder;

	// Use this for initialization
	void Start () {
		// The inspector value is used directly as a sorting layer ID.
		GetComponent<Renderer>().sortingLayerID = sortingLayerOrder;
	}
}
