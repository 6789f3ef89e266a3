/*
 * Moves an elevator by velocity toward a geyser and back. It descends at setMovementY until its
 * collider touches the geyser's, which cuts both particle systems and switches it to rising. After
 * resetTimer seconds it rises faster the closer it is, until it is back at 99% of its starting
 * distance, then descends again. Emission rates and volume follow that distance as a percentage.
 */
using UnityEngine;

	[RequireComponent(typeof(ParticleSystemExtension))]
public class ElevatorMove : MonoBehaviour {

	[SerializeField]
	float movementY = -5f;
	[SerializeField]
	float setMovementY = -5f;
	[SerializeField]
	float speed = 3f;
	[SerializeField]
		bool descending;
	float timer;
	[SerializeField]
		float resetTimer = 3f;
	[SerializeField]
		GameObject elevator;
	[SerializeField]
		GameObject geyser;
	[SerializeField]
		float distance;
	[SerializeField]
		float riseDist;
	[SerializeField]
		float startDistance;
	[SerializeField]
		float precentage;
	Rigidbody2D rigidb;

	[SerializeField]
		ParticleSystem pS;
	
	[SerializeField]
		ParticleSystem childPS;

	[SerializeField]
		Collider2D elevatorCollider;
	[SerializeField]
		Collider2D geyserCollider;
	[SerializeField]
		AudioClip burst;
	AudioSource aS;
	[SerializeField]
		AudioSource elevatorAudio;

	// Use this for initialization
	void Start () {
		aS = GetComponent<AudioSource>();
		timer = resetTimer;
		descending = true;
		rigidb = elevator.GetComponent<Rigidbody2D>();
		startDistance = Vector2.Distance(elevator.transform.position, geyser.transform.position);
	}
	
	// Update is called once per frame
	void Update () {

		
		HandleSound();
		distance = Vector2.Distance(elevator.transform.position, geyser.transform.position);
		// Percentage of the starting distance: a start of 10 and a current distance of 2.5 give
		// 25.
		precentage = (distance/startDistance)*100;
		// Velocity uses the movementY left by the previous frame; the branches below set it for
		// the next one.
		rigidb.velocity = new Vector2(0, movementY);
		if(descending){
			movementY = setMovementY;
			ParticleSystemExtension.SetEmissionRate(pS, precentage);
			
		}else if(!descending){
			ParticleSystemExtension.SetEmissionRate(pS, 200);
			ParticleSystemExtension.SetEmissionRate(childPS, 300);
			timer -= Time.deltaTime;
			if(timer <= 0 && precentage < 99){
			if(precentage < 10 && !elevatorAudio.isPlaying){
					elevatorAudio.PlayOneShot(burst);
				}
				// At 40% with speed 3 this is 20; the clamp only sets a floor of 10, so at 80% the
				// value 6.7 becomes 10.
				movementY = (100-precentage)/speed;
				movementY = Mathf.Clamp(movementY, 10, movementY);
				
			} else if(precentage >= 99){
				descending = true;
				timer = resetTimer;
			} else {
				movementY = 0;
			}
		
		}
		if(precentage < 30){
			ParticleSystemExtension.SetEmissionRate(childPS, precentage);
		} else {
			ParticleSystemExtension.SetEmissionRate(childPS, 300);
		}
		if(elevatorCollider.IsTouching(geyserCollider)){
			ParticleSystemExtension.SetEmissionRate(pS, 0);
			ParticleSystemExtension.SetEmissionRate(childPS, 0);
			descending = false;
		}
	}

	void HandleSound(){
		// Lerp clamps its factor, so volume is 0 at the geyser and full from 25% of the start
		// distance outward.
		aS.volume = Mathf.Lerp(0f, 1f, precentage/25);
	}

	
}
