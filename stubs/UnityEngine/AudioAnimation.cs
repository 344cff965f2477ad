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
		public static float volume = 1f;
		public static bool pause;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop, mute, playOnAwake = true;
		public int priority = 128;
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
		public void Play(ulong delay) { Play(); }
		public void PlayOneShot(AudioClip oneShot) { }
		public void PlayOneShot(AudioClip oneShot, float volumeScale) { }
		public void Stop() { startedAt = -1f; pausedAt = -1f; }
		public void Pause() { if (startedAt >= 0f && pausedAt < 0f) pausedAt = Time.time; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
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
		internal Animation owner;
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
		internal bool Playing
		{
			get
			{
				if (!enabled)
					return false;
				WrapMode w = wrapMode == WrapMode.Default ? owner.wrapMode : wrapMode;
				return w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever || time < length;
			}
		}
	}

	/// <summary>Legacy animation: clips play for their length; nothing moves.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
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
				s = new AnimationState { owner = this, name = n };
				states.Add(s);
			}
			s.clip = c;
			s.wrapMode = c.wrapMode;
			return s;
		}

		public AnimationState this[string name] { get { return States.FirstOrDefault(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return States.ToList().GetEnumerator(); }

		public void AddClip(AnimationClip c, string newName) { if (c != null) Add(c, newName); }
		public void RemoveClip(string name) { States.RemoveAll(s => s.name == name); }
		public void RemoveClip(AnimationClip c) { States.RemoveAll(s => s.clip == c); }

		public bool isPlaying { get { return States.Any(s => s.Playing); } }

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(PlayMode mode) { return Play(); }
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
		public void CrossFade(string name) { Play(name); }
		public void CrossFade(string name, float fadeLength) { Play(name); }
		public void Blend(string name) { Blend(name, 1f, 0.3f); }
		public void Blend(string name, float targetWeight) { Blend(name, targetWeight, 0.3f); }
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
		public void Rewind() { foreach (AnimationState s in States) s.time = 0f; }
		public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0f; }
		public void Sample() { }
	}

	public class ParticleSystem : Component
	{
		public bool loop = true, playOnAwake = true;
		public float duration = 5f, startDelay, startLifetime = 5f, startSpeed = 5f, startSize = 1f, emissionRate = 10f, gravityModifier;
		public Color startColor = Color.white;
		public int maxParticles = 1000;
		[NonSerialized] float startedAt = -1f;
		[NonSerialized] bool paused;
		[NonSerialized] Particle[] particles = new Particle[0];

		public struct Particle
		{
			public Vector3 position, velocity;
			public float lifetime, startLifetime, size, rotation, angularVelocity;
			public Color32 color;
		}

		public bool isPlaying { get { return startedAt >= 0f && !paused && (loop || Time.time - startedAt < duration + startLifetime); } }
		public bool isPaused { get { return paused; } }
		public int particleCount { get { return particles.Length; } }
		public float time { get { return startedAt < 0f ? 0f : Time.time - startedAt; } }

		public void Play() { Play(true); }
		public void Play(bool withChildren) { startedAt = Time.time; paused = false; }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { startedAt = -1f; }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { paused = true; }
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { particles = new Particle[0]; }
		public void Emit(int count)
		{
			particles = particles.Concat(Enumerable.Range(0, Math.Min(count, Math.Max(0, maxParticles - particles.Length))).Select(i =>
				new Particle { position = transform.position, lifetime = startLifetime, startLifetime = startLifetime, size = startSize, color = startColor })).ToArray();
		}
		public int GetParticles(Particle[] dest)
		{
			int n = Math.Min(dest.Length, particles.Length);
			Array.Copy(particles, dest, n);
			return n;
		}
		public void SetParticles(Particle[] src, int size) { particles = src.Take(size).ToArray(); }
	}
}
