using UnityEngine;

public class TranslateObject : MonoBehaviour {

	[SerializeField] 
	private float speed;

	[Tooltip("Is object destroyed when it travels certain distance from origin?")]
	[SerializeField]
	private bool destroy; // Used for Ember / smoke / etc. so objects don't pile up

	[Tooltip ("Is this the moved object?")]
	[SerializeField]
	private bool thisObject;

	[Tooltip("Distance traveled before destruction")]
	[SerializeField]
	private float distance;  // Distance traveled before destruction

	private float destDistance; // Used to determine distance

	[SerializeField]
	private Vector3 translationV; // Direction of travel

	private GameObject movedObject; // This is just used for the component object specifier

	private Vector3 origin; // Where this object started

	void Start () {
		origin = transform.position;
	}

	void Update () {

		// This overrides any MovedObject assigned from outside, every frame.
		if (thisObject == true) {
			movedObject = this.gameObject;
		}
		// With neither thisObject nor an assigned MovedObject, nothing moves.
		if (movedObject != null) {
			movedObject.transform.Translate (translationV * speed * Time.deltaTime);

			// This code is used to destroy an object if it travels a certain distance away from origin. This is mainly used for smoke and 
			// embers, but is also handy for cleanup.
			if (destroy == true) {
				// For itself, distance is measured from its start position. Otherwise it is
				// measured from this object's current position to the moved one.
				destDistance = Vector3.Distance (thisObject ? origin : this.transform.position, movedObject.transform.position);
				if (distance < destDistance) {
					Destroy (movedObject);
				}
			

			}
					
		}
	}

	public GameObject MovedObject {
		get { 
			return movedObject;
		}

		set { 
			movedObject = value;
		}
	}

	public float Speed {
		get { 
			return speed;
		}

		set { 
			speed = value;
		}
	}
}
