// Stand-in of the Unity runtime: UnityEngine.ParticleSystem. No simulation or drawing: it holds whether it is
// playing and emitting, and the particles emitted (which stay until cleared, or set with no lifetime left).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		[SerializeField] private int m_MaxParticles = 1000;
		[SerializeField] private bool m_EmissionEnabled = true;
		[SerializeField] private float m_StartLifetime = 5f;
		private readonly List<Particle> particles = new List<Particle>();
		private bool playing;

		public EmissionModule emission => new EmissionModule(this);
		public int maxParticles { get => m_MaxParticles; set => m_MaxParticles = Math.Max(0, value); }
		public int particleCount => particles.Count;
		public bool isPlaying => playing;

		/// <summary>Play, Stop and Clear act on the particle systems under this one too, as Unity's default.</summary>
		public void Play() { foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>()) system.playing = true; }
		public void Stop() { foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>()) system.playing = false; }
		public void Clear() { foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>()) system.particles.Clear(); }

		/// <summary>Adds count particles at once, up to maxParticles.</summary>
		public void Emit(int count)
		{
			for (int i = 0; i < count && particles.Count < m_MaxParticles; ++i)
				particles.Add(new Particle { lifetime = m_StartLifetime });
		}

		public int GetParticles(Particle[] particles)
		{
			int count = Math.Min(particles.Length, this.particles.Count);
			this.particles.CopyTo(0, particles, 0, count);
			return count;
		}

		/// <summary>Replaces the particles by the first size given; those with no lifetime left die at once.</summary>
		public void SetParticles(Particle[] particles, int size)
		{
			this.particles.Clear();
			for (int i = 0; i < size && i < particles.Length; ++i)
			{
				if (particles[i].lifetime > 0f)
					this.particles.Add(particles[i]);
			}
		}

		public struct EmissionModule
		{
			private readonly ParticleSystem system;

			internal EmissionModule(ParticleSystem system) { this.system = system; }

			public bool enabled { get => system.m_EmissionEnabled; set => system.m_EmissionEnabled = value; }
		}

		public struct Particle
		{
			/// <summary>Seconds left to live (Unity's old name for remainingLifetime).</summary>
			public float lifetime { get; set; }
		}
	}
}
