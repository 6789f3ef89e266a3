/*
 * Extension methods that switch emission on or off and read or set its constant maximum rate.
 */
using UnityEngine;

public static class ParticleSystemExtension  {

	public static void EnableEmission (this ParticleSystem particleSystem, bool enabled) {
		var pem  = particleSystem.emission;
		pem.enabled = enabled;
	}

	public static float GetEmissionRate (this ParticleSystem particleSystem) {
		return particleSystem.emission.rate.constantMax;
	}

	public static void SetEmissionRate (this ParticleSystem particleSystem, float emissionRate) {
		var pem = particleSystem.emission;
		// The rate curve is a struct copy, so the edit only takes effect once it is assigned back
		// to pem.rate.
		var rate = pem.rate;
		rate.constantMax = emissionRate;
		pem.rate = rate;
	}
}
