/*
 * Each frame while the system plays, copies the live particles into a buffer, moves each one by
 * Perlin noise and writes them back. The noise is sampled at the particle's position plus an
 * offset that grows with time. The buffer is sized to maxParticles and rebuilt when that setting
 * changes.
 */
using UnityEngine;

namespace VelnoLia {
	// Applies procedural turbulence to particles over the particle's lifetime
	[RequireComponent(typeof(ParticleSystem))]
	[ExecuteInEditMode()]
	public class ParticleTurbulence : MonoBehaviour {
		
		ParticleSystem system;
		ParticleSystem.Particle[] particles;
		
		[Tooltip("Frequency of the turbulence field")]
		public float frequency = 0.5f;
		[Tooltip("Amount particles are affected by turbulence")]
		public float amplitude = 10f;
		[Tooltip("Speed at which the turbulence field changes over time")]
		public float evolutionSpeed = 1f;
		
		void Start () {
			system = GetComponent<ParticleSystem>();
			particles = new ParticleSystem.Particle[system.maxParticles];
		}
		
		void Update () {
			
			// Looked up again here in case Start has not run.
			if (system == null)system = GetComponent<ParticleSystem>();
			if (particles == null || system.maxParticles != particles.Length) {
				particles = new ParticleSystem.Particle[system.maxParticles];
			}
			
			if ( system.isPlaying ) {
				
				// Returns how many live particles were copied; only that many leading entries hold
				// valid data.
				int numParticlesAlive = system.GetParticles(particles);
				
				// Change only the particles that are alive
				UpdateParticles(particles, numParticlesAlive);
				
				// Writes back only the live count, so unused buffer entries are ignored.
				system.SetParticles(particles,numParticlesAlive);
			}
		}
		
		protected virtual void UpdateParticles(ParticleSystem.Particle[] particles, int particleCount) {
			
			float delta = Time.deltaTime;
			float time = Time.time;
			
			// An equal offset on every axis that grows with time, so the noise field drifts along
			// the diagonal.
			Vector3 evo = evolutionSpeed * time * Vector3.one;
			
			//Do per particle stuff here
			float amp =amplitude * delta;
			for ( int i = 0; i < particleCount; ++i ) {
				ParticleSystem.Particle particle = particles[i];
				
				Vector3 pos = particle.position;
				
				Vector3 p = (pos+evo) * frequency;
				
				// Perlin noise lies roughly in 0 to 1, so subtracting 0.5 centres it on zero; each
				// axis then moves by about amp/2 at most, here ±0.1.
				pos.x += amp * (Mathf.PerlinNoise(p.y, p.z)-0.5f);
				pos.y += amp * (Mathf.PerlinNoise(p.z, p.x)-0.5f);
				pos.z += amp * (Mathf.PerlinNoise(p.x, p.y)-0.5f);
				
				particles[i].position = pos;
			}
		}
	}
}
