/*
 * Moves an object by Rigidbody2D velocity, horizontally or vertically when moveUp is set, and only
 * after waitTimer seconds. SpeedChanger triggers set a target speed clamped to minSpeed..maxSpeed,
 * which currentSpeed approaches by 0.1 per physics step, so going from 2 to 5 takes 30 steps.
 */
using UnityEngine;

public class ChaseSpeed : MonoBehaviour {

	[SerializeField]
	private float multiplier;

	[SerializeField]
	private float smoothing;
	public float currentSpeed;
	public float newSpeed;

	public float maxSpeed = 10f;
	public float minSpeed = 2f;

	public float waitTimer = 1.0f;
	float timer;

	[SerializeField]
	bool moveUp;

	Transform cam;
	Vector3 previousCamPos;

	// Use this for initialization
	void Start () {
		cam = Camera.main.transform;
		previousCamPos = cam.position;
		newSpeed = currentSpeed;
		
	}

	void FixedUpdate () {
		MoveObject();
	}
	
	// Update is called once per frame
	void Update () {
	
		CameraMove();

	}

	void OnTriggerEnter2D(Collider2D col){
		if(col.tag == "SpeedChanger"){
			float pv = col.GetComponent<ChangeChaseSpeed>().value;
			newSpeed = pv;
			newSpeed = Mathf.Clamp(newSpeed, minSpeed, maxSpeed);
		}
	}

	void MoveObject(){
		if(newSpeed != currentSpeed){
			currentSpeed = Mathf.MoveTowards(currentSpeed, newSpeed, 0.1f);
		}

		if(timer > waitTimer){
		if(!moveUp){
			GetComponent<Rigidbody2D>().velocity = new Vector2(currentSpeed, 0);
		} else {
			GetComponent<Rigidbody2D>().velocity = new Vector2(0, currentSpeed);
		}
		} else {
			timer += Time.deltaTime;
		}
	}

	void CameraMove(){
		// Counters vertical camera motion: if the camera rises 1 with multiplier 0.5, t_y is -0.5
		// and the goal y is raised by 0.5, approached by a smoothed lerp.
		float t_y = (previousCamPos.y - cam.position.y) * multiplier;
		float d_y = transform.position.y - t_y;

		
		Vector3 t_p = new Vector3(transform.position.x, d_y, transform.position.z);
		transform.position = Vector3.Lerp(transform.position, t_p, smoothing*Time.deltaTime);
		
		previousCamPos = cam.position;
	}
}
