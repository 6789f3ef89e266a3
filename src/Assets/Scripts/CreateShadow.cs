/*
 * Keeps a shadow under this object: FixedUpdate raycasts down up to 100 units against whatIsGround
 * and places the shadow at the hit plus offset, and Update shrinks it with height.
 */
using UnityEngine;

public class CreateShadow : MonoBehaviour {

	[SerializeField]
		LayerMask whatIsGround;
	RaycastHit2D raycast;
	[SerializeField]
		GameObject shadow;
	[SerializeField]
		Vector2 offset;
	[SerializeField]
		float scale;
	Collider2D col;
	[SerializeField]
		float distance = 3.0f;
	
	[SerializeField]
		bool destroyOnDistance = true;


	// Use this for initialization
	void Start () {
		col = GetComponent<Collider2D>();
	}
	
	void FixedUpdate(){
		raycast = Physics2D.Raycast(transform.position, -Vector2.up, 100, whatIsGround);
		if(raycast){

		shadow.transform.position = new Vector3(raycast.point.x + offset.x, raycast.point.y + offset.y);

		}
	}

	// Update is called once per frame
	void Update () {

		if(raycast){
			distance = Mathf.Abs(raycast.point.y - (transform.position.y-col.bounds.extents.y));
		
		if(distance < 30){
			// Height is measured from the collider's bottom; at 15 units the scale is 0.5, giving
			// (0.5, 0.167, 1), and at 30 or more the size stays as it was.
			scale = 1-distance/30;
			shadow.transform.localScale = new Vector3(scale, scale/3, 1);
		} 
		if(distance <= 1.5 && destroyOnDistance){
			Destroy(shadow);
			Destroy(this);
		}
		
		} // Raycast
	}
}
