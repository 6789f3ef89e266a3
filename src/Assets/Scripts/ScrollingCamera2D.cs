/*
 * Drives a 2D follow camera from LateUpdate unless staticCamera is set. desiredPosition is an
 * anchor kept near the Target: it leads the Target horizontally by DeadZone.x in the direction
 * given by the sign of its localScale.x, and follows vertically only when the Target leaves a band
 * of ±DeadZone.y. orig is that anchor minus the offsets and is where the camera settles through
 * SmoothDamp. Camera axis input peeks around orig; a GameManager.instance.magnitude above 10 zooms
 * out and blocks peeking, and Shake jitters the position when started by StartShake or the
 * "cameraShake" event.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class ScrollingCamera2D : MonoBehaviour {

	public bool shaking;
	bool moved;
	[SerializeField] private float movingSpeed = 10f;
	[SerializeField] Camera backP;
	[SerializeField] Camera frontP;

	public bool leftSide;
	 public bool switching;

	float moveX;
	float moveY;
	float dist;

	public float damping;
	public float normalDamping;
	public float switchDamping;

	[Tooltip(" Good for bossfights, when camera is not supposed to move")]
	[SerializeField]
		bool dontMoveUntilResume;
	public bool staticCamera;

	[SerializeField]
		private float offsetX;
	[SerializeField]
		private float offsetY;

    [Tooltip("The target that is followed by the camera.")]
        public Transform Target;
	
	[Tooltip("The area where the target can move freely on X- and Y-axis without camera following the target.")]
        public Vector2 DeadZone;
	
        public float peekingDistance = 4f;
	
        public Vector3 desiredPosition;
        public Vector3 currentVelocity;
	public Vector3 orig;
	/// <summary>
	/// Holds offsetX as set in the inspector; CenterOnTarget restores offsetX from it.
	/// </summary>
	float origOffset;

	public float minSize = 9.0f;
	float zoomValue;
	float p;
	float currentValue;

	void Awake(){
		desiredPosition = transform.position;
		 
		shaking = false;
		moved = false;

		origOffset = offsetX;

		// Target must be assigned by Awake unless staticCamera is set, because this reads
		// Target.position.
		CenterOnTarget();
		leftSide=true;

		zoomValue = 0;
	}

	void LateUpdate () {

		if(!staticCamera){

			// Handle Zooming
			ZoomCamera();

			// Move camera back to normal when at max zoom
			if(GameManager.instance.magnitude > 10){
				moveX = moveY = 0;
			}
			else{
				moveX = Input.GetAxisRaw("CameraHorizontal");
				moveY = Input.GetAxisRaw("CameraVertical");			
			}
			dist = Vector3.Distance(transform.position, orig);
			
		// Only update position if Target has been assigned
		if(Target)
		{
			
			// Calculate new target position so Target Transform is within the dead zone area
			if(Target.transform.localScale.x < 0 && leftSide){
				leftSide = false;
				switching = true;
				damping = switchDamping;
			}
			if(Target.transform.localScale.x > 0 && !leftSide){
				leftSide = true;
				switching = true;
				damping = switchDamping;
			}
			
			if(leftSide){
				desiredPosition.x = Target.position.x + DeadZone.x;
			} else {
				desiredPosition.x = Target.position.x - DeadZone.x;
			}
			
			// Dead band: with DeadZone.y 2 and desired y 0, a target at y 3 moves desired y to 1,
			// while anything between -2 and 2 leaves it alone.
			if(Target.position.y > desiredPosition.y + DeadZone.y){
				desiredPosition.y = Target.position.y - DeadZone.y;
			}
			if(Target.position.y < desiredPosition.y - DeadZone.y) {
				desiredPosition.y = Target.position.y + DeadZone.y;
			}

			orig = new Vector3(desiredPosition.x - offsetX, desiredPosition.y - offsetY, desiredPosition.z);
			
			if(moveX != 0 || moveY != 0){
				moved = true;
				// Peeking aims peekingDistance ahead per unit of axis input, so with the default,
				// full input shifts the goal 4 units.
				Vector3 newPos = Vector3.SmoothDamp(transform.position, new Vector3(orig.x+peekingDistance*moveX, orig.y+peekingDistance*moveY, orig.z), ref currentVelocity, normalDamping);
				transform.position = newPos;		
			}
			// Smoothly move camera to the new target position
			else {
				moved = false;
				float origDist = Vector3.Distance(orig, new Vector3(transform.position.x, orig.y, transform.position.z));
				if(switching){
					// MoveTowards lands exactly on normalDamping, so this equality check ends the
					// switch; the easing only runs while the player is not peeking.
					if(damping != normalDamping){
						damping = Mathf.MoveTowards(damping, normalDamping, 0.7f*Time.deltaTime);
					} else {
						switching = false;
					}
				} else {
					damping = normalDamping;
				}

				// Horizontal movement uses the eased damping, but vertical always uses
				// normalDamping; both cap speed at 100.
				float posx = Mathf.SmoothDamp(transform.position.x, orig.x, ref currentVelocity.x, damping, 100f, Time.smoothDeltaTime);
				float posy = Mathf.SmoothDamp(transform.position.y, orig.y, ref currentVelocity.y, normalDamping, 100f, Time.smoothDeltaTime);
				Vector3 mattip = new Vector3(posx, posy, transform.position.z);
				transform.position = mattip;
			}
		} // target
		}
	} // late update

	// Reposition camera to the new target position
	public void CenterOnTarget(){
		if(staticCamera){
			transform.position = desiredPosition;
		} else {
			offsetX = origOffset;
			
		// desiredPosition is put on the target, while the camera itself is placed at that point
		// minus the offsets, which matches orig.
		transform.position = desiredPosition = new Vector3(Target.position.x, Target.position.y, transform.position.z);
		transform.position = new Vector3(desiredPosition.x-origOffset, desiredPosition.y - offsetY, desiredPosition.z);
		}
	}
	
	// Draw camera deadzone gizmos
        //Just some visualisation of the deadzone max values.
    	void OnDrawGizmos()
    	{
            Gizmos.color = new Color(255, 255, 255, 0.5f);

	    // Draw deadzone
	    Vector3 topLeft = new Vector3(transform.position.x-DeadZone.x+offsetX, transform.position.y + DeadZone.y + offsetY, 0);
	    Vector3 topRight = new Vector3(transform.position.x+DeadZone.x+offsetX, transform.position.y + DeadZone.y + offsetY, 0);
	    Vector3 bottomLeft = new Vector3(transform.position.x-DeadZone.x+offsetX, transform.position.y - DeadZone.y + offsetY, 0);
	    Vector3 bottomRight = new Vector3(transform.position.x+DeadZone.x+offsetX, transform.position.y - DeadZone.y + offsetY, 0);
		
            Gizmos.DrawLine(topLeft, topRight);
	    Gizmos.DrawLine(topRight, bottomRight);
	    Gizmos.DrawLine(bottomRight, bottomLeft);
	    Gizmos.DrawLine(bottomLeft, topLeft);

	    // Draw lookahead
	    if (Target == null) return;
        float d = 0.2f;
	    Vector3 goUp = new Vector3(Target.position.x, Target.position.y + d, 0);
	    Vector3 goDown = new Vector3(Target.position.x, Target.position.y - d, 0);
	    Vector3 goLeft = new Vector3(Target.position.x - d, Target.position.y, 0);
	    Vector3 goRight = new Vector3(Target.position.x + d, Target.position.y, 0);

	    Gizmos.color = new Color(0, 255, 0, 0.5f);
	    Gizmos.DrawLine(goLeft, goRight);
	    Gizmos.DrawLine(goUp, goDown);
    	}

	public void StartShake(float sTime, float sMagnitude){
		if(this.enabled){
		shaking = true;
		StartCoroutine(Shake(sTime, sMagnitude));
		}
	}
	
	IEnumerator Shake (float duration, float magnitude) {
		print("SHAKING");
		 float elapsed = 0.0f; 
        Vector3 originalCamPos = desiredPosition;
         while (elapsed < duration) {
             elapsed += Time.deltaTime;          
             float percentComplete = elapsed / duration;         
              // Full strength for the first 75% of the duration, then falling linearly to zero: at
              // 87.5% the clamp gives 4*0.875-3 = 0.5, so damper is 0.5.
              float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);
			// map value to [-1, 1]
			
			float x = Random.value * 2.0f - 1.0f;
			float y = Random.value * 2.0f - 1.0f;
			x *= magnitude * damper;
			y *= magnitude * damper;

	       // Each frame's random offset is added to the current position, so the jitter builds on
	       // whatever LateUpdate set.
	       transform.position = new Vector3(transform.position.x+x, transform.position.y + y, transform.position.z);
             yield return null;
         }
		 shaking = false;
		 
		 // desiredPosition is restored from its value when the shake began, and a static camera is
		 // then snapped back with CenterOnTarget.
		 desiredPosition = originalCamPos;
		 
		  if(staticCamera){
		 	CenterOnTarget();
		 }
         
     }

	 public void ResetPosition(Vector3 pos){
			 desiredPosition = pos;

	 }

	void ZoomCamera(){
		float maxZoom = 40;
		// Magnitudes up to 10 give no zoom; above that the value is clamped to 40 and zoomValue
		// moves toward it at 20 per second. At magnitude 20, p is 0.5, giving orthographic size 12
		// with minSize 9, front view 110 and back view 50.
		if(GameManager.instance.magnitude > 10){
		currentValue = Mathf.Clamp(GameManager.instance.magnitude, 0, maxZoom);
		} else {
		currentValue = 0;
		}
		zoomValue = Mathf.MoveTowards(zoomValue, currentValue, 20*Time.deltaTime);
		
	 	p = zoomValue/maxZoom;

		GetComponent<Camera>().orthographicSize = Mathf.Lerp(minSize, 15, p); 
		frontP.GetComponent<Camera>().fieldOfView = Mathf.Lerp(100, 120, p);
		backP.GetComponent<Camera>().fieldOfView = Mathf.Lerp(40, 60, p);
	}

		void EventShake(){
		StartCoroutine(Shake(0.3f, 0.3f));
	}

	private void OnEnable(){
		// Re-enabling starts from no zoom and clears the shared magnitude; the subscription here
		// is paired with the removal in OnDisable.
		zoomValue = p = currentValue = 0;
		GameManager.instance.magnitude = 0;
		EventManager.StartListening("cameraShake", EventShake);
	}
	private void OnDisable(){
		EventManager.StopListening("cameraShake", EventShake);
	}

} // class scrolling camera
