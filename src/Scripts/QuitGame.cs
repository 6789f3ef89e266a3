/*
 * Public wrapper around Application.Quit, which the Editor ignores.
 */
using UnityEngine;

public class QuitGame : MonoBehaviour {

	public void Quit () {
		Application.Quit ();
	}
	

}
