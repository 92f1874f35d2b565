using UnityEngine;

/// <summary>
/// Particle system helpers.
/// </summary>
public static class ParticleSystemExtension
{
	/// <summary>
	/// Sets how many particles the system emits per second.
	/// </summary>
	public static void SetEmissionRate(this ParticleSystem particleSystem, float rate)
	{
		// The emission module is a handle onto the system, so setting through a copy applies.
		ParticleSystem.EmissionModule emission = particleSystem.emission;
		emission.rate = rate;
	}
}
