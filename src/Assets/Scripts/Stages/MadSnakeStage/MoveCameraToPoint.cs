/*
 * Pans the main camera toward a fixed point once the Armadillo-tagged object enters this trigger,
 * after disabling its scrolling camera component. Movement stops on arrival, when playerRespawn
 * fires, or when Moving is set to false.
 */
using UnityEngine;

public class MoveCameraToPoint : MonoBehaviour {
	private bool moving;
	[SerializeField]
	private float speed; 
	[SerializeField]
	private Vector3 point = new Vector3(0, 0, -10);
	void OnEnable(){
		EventManager.StartListening ("playerRespawn", MovingOff);
	}

	void OnDisable(){
		EventManager.StopListening ("playerRespawn", MovingOff);
	}
	void OnTriggerEnter2D(Collider2D col){
		if (col.gameObject.tag == "Armadillo") {
			Camera.main.GetComponent<ScrollingCamera2D>().enabled = false;
			moving = true;
		}
	}

	void Update(){
		if (moving) {
			Camera.main.transform.position = Vector3.MoveTowards (Camera.main.transform.position, point, speed * Time.deltaTime);
		}
		// The exact comparison works because MoveTowards lands exactly on point.
		if (Camera.main.transform.position == point) {
			moving = false;
		}
	}

	void MovingOff(){
		moving = false;
	}

	public bool Moving{
		get{ return moving;}
		set{ moving = value;}
	}
}
