// Stand-in for the Unity engine's audio, legacy animation and particles. Nothing is heard or drawn: a clip that
// plays is playing for its length (in game time), an animation state keeps its time, weight and speed, and a
// particle system keeps its settings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum AudioVelocityUpdateMode { Auto, Fixed, Dynamic }

	public class AudioListener : Behaviour
	{
		public AudioVelocityUpdateMode velocityUpdateMode;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop, mute;
		[NonSerialized] float startedAt = -1f;
		[NonSerialized] float pausedAt = -1f;

		public bool isPlaying
		{
			get
			{
				if (startedAt < 0f || pausedAt >= 0f || clip == null)
					return false;
				return loop || Time.time - startedAt < clip.length;
			}
		}
		public float time
		{
			get { if (startedAt < 0f || clip == null) return 0f; float t = (pausedAt >= 0f ? pausedAt : Time.time) - startedAt; return loop ? t % clip.length : Math.Min(t, clip.length); }
			set { startedAt = Time.time - value; }
		}
		public int timeSamples
		{
			get { return clip == null ? 0 : (int)(time * clip.frequency); }
			set { if (clip != null) time = value / (float)clip.frequency; }
		}

		public void Play() { startedAt = Time.time; pausedAt = -1f; }
		public void Stop() { startedAt = -1f; pausedAt = -1f; }
		public void Pause() { if (startedAt >= 0f && pausedAt < 0f) pausedAt = Time.time; }
	}

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum AnimationBlendMode { Blend, Additive }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		internal float startedAt = -1f;
		public AnimationClip clip;
		public string name;
		public float speed = 1f, weight;
		public int layer;
		public bool enabled;
		public WrapMode wrapMode;
		public AnimationBlendMode blendMode;

		public float length { get { return clip == null ? 0f : clip.length; } }
		public float time
		{
			get { return enabled && startedAt >= 0f ? (Time.time - startedAt) * speed : 0f; }
			set { startedAt = Time.time - (speed == 0f ? 0f : value / speed); }
		}
		public float normalizedTime
		{
			get { return length == 0f ? 0f : time / length; }
			set { time = value * length; }
		}
	}

	/// <summary>Legacy animation: clips play for their length; nothing moves.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		public AnimationClip[] clips = new AnimationClip[0];
		[NonSerialized] List<AnimationState> states;

		List<AnimationState> States
		{
			get
			{
				if (states == null)
				{
					states = new List<AnimationState>();
					foreach (AnimationClip c in clips.Concat(new[] { clip }).Where(c => c != null).Distinct())
						Add(c, c.name);
				}
				return states;
			}
		}

		AnimationState Add(AnimationClip c, string n)
		{
			AnimationState s = States.FirstOrDefault(x => x.name == n);
			if (s == null)
			{
				s = new AnimationState { name = n };
				states.Add(s);
			}
			s.clip = c;
			s.wrapMode = c.wrapMode;
			return s;
		}

		public AnimationState this[string name] { get { return States.FirstOrDefault(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return States.ToList().GetEnumerator(); }

		public void AddClip(AnimationClip c, string newName) { if (c != null) Add(c, newName); }

		public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }
		public bool Play(string name, PlayMode mode)
		{
			AnimationState s = this[name];
			if (s == null)
				return false;
			foreach (AnimationState o in States)
				if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer))
					o.enabled = false;
			s.enabled = true;
			s.weight = 1f;
			s.startedAt = Time.time;
			return true;
		}
		public void Blend(string name) { Blend(name, 1f, 0.3f); }
		/// <summary>
		/// fadeLength is ignored. The weight jumps to targetWeight at once, unlike Unity, which
		/// fades it over fadeLength seconds.
		/// </summary>
		public void Blend(string name, float targetWeight, float fadeLength)
		{
			AnimationState s = this[name];
			if (s == null)
				return;
			if (!s.enabled)
			{
				s.enabled = true;
				s.startedAt = Time.time;
			}
			s.weight = targetWeight;
		}
		public void Stop() { foreach (AnimationState s in States) s.enabled = false; }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) s.enabled = false; }
		/// <summary>
		/// Does nothing in this stub. Unity applies the enabled states to the object at their
		/// current times.
		/// </summary>
		public void Sample() { }
	}

	public class ParticleSystem : Component
	{
		public float startLifetime = 5f, startSpeed = 5f, startSize = 1f, emissionRate = 10f, gravityModifier;
		public int maxParticles = 1000;
		[NonSerialized] Particle[] particles = new Particle[0];

		public struct Particle
		{
			public Vector3 velocity;
		}

		public int particleCount { get { return particles.Length; } }

		/// <summary>
		/// Play and Stop do nothing here, unlike Unity, which starts and stops emission.
		/// </summary>
		public void Play() { }
		public void Stop() { }
		/// <summary>
		/// New particles all have zero velocity, and the start speed, size and lifetime settings
		/// are not used. Unity gives emitted particles their start values.
		/// </summary>
		public void Emit(int count) { particles = particles.Concat(new Particle[Math.Min(count, Math.Max(0, maxParticles - particles.Length))]).ToArray(); }
		public int GetParticles(Particle[] dest)
		{
			int n = Math.Min(dest.Length, particles.Length);
			Array.Copy(particles, dest, n);
			return n;
		}
		public void SetParticles(Particle[] src, int size) { particles = src.Take(size).ToArray(); }
	}
}
