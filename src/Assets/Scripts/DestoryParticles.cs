using UnityEngine;

public class DestoryParticles : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Needs a ParticleSystem on this object. The object is removed after one system duration.
        Destroy(gameObject, GetComponent<ParticleSystem>().duration);
	}
}
