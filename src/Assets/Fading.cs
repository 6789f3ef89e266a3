using UnityEngine;

public class Fading : MonoBehaviour {

	public Texture2D fadeOutTexture;		// Texture that will be overlaid on screen
	public float fadeSpeed = 0.8f;

	private int drawDepth = -1000; 			// Texture's order in the draw hierarchy: a low number means it renders on top
	private float alpha = 1.0f; 			// Texture's alpha value between 0 and 1
	private float fadeDir = -1; 			// Direction to fade: in = -1 or out = 1

	void OnGUI()
	{
		// Unscaled time keeps fades moving while Time.timeScale is 0.
		alpha += fadeDir * fadeSpeed * Time.unscaledDeltaTime;
		alpha = Mathf.Clamp01(alpha);

		GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, alpha);
		GUI.depth = drawDepth;
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeOutTexture);
	}

	/// <summary>
	/// A full sweep takes 1 / (fadeSpeed * |direction|) seconds: 1.25 s at 0.8 with direction 1.
	/// </summary>
	public float BeginFade(float direction)
	{
		fadeDir = direction;
		return(fadeSpeed);
	}
}
