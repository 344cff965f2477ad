// Stand-in for the EZ GUI plug-in's EZAnimation: the base of its tweens (AnimatePosition, FadeSprite, ...), with
// the modes, the easing curves the game names and the delegates. A running animation is ticked every frame by
// EZAnimator (a hidden MonoBehaviour), in unscaled time unless UpdateWhenPaused is false; at its end it leaves its
// target at the end value and calls its completion delegate. A negative duration repeats forever.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class EZAnimation
{
	public enum ANIM_MODE { To, By, FromTo, From }
	public enum ANIM_TYPE { Translate, Scale, Rotate, FadeSprite }

	/// <summary>Maps the elapsed fraction (0..1) of an animation to its eased progress.</summary>
	public delegate float Interpolator(float t);
	public delegate void CompletionDelegate(EZAnimation anim);

	public object Data;
	public bool pingPong;
	public bool repeatDelay;
	public bool UpdateWhenPaused = true;

	protected Interpolator interpolator;
	float duration, delay, elapsed;
	bool loop, moving, forward = true, done;
	int startFrame;
	CompletionDelegate startDelegate, endDelegate;

	protected void Begin(float dur, float del, Interpolator interp, CompletionDelegate onStart, CompletionDelegate onEnd)
	{
		loop = dur < 0f;
		duration = Math.Abs(dur);
		delay = del;
		interpolator = interp ?? linear;
		startDelegate = onStart;
		endDelegate = onEnd;
		startFrame = Time.frameCount;
		// A tween of no length and no delay ends at once.
		if (duration == 0f && delay <= 0f && !loop)
			Tick();
		else
			EZAnimator.Add(this);
	}

	/// <summary>The target is gone (destroyed): the animation is dropped.</summary>
	protected abstract bool TargetGone { get; }
	/// <summary>Reads the target's current value when the animation starts moving.</summary>
	protected abstract void Capture();
	/// <summary>Puts the target at the given eased progress (0 = start value, 1 = end value).</summary>
	protected abstract void Apply(float progress);

	// Advances by one frame; false once the animation is over.
	internal bool Tick()
	{
		if (done)
			return false;
		if (TargetGone)
		{
			done = true;
			return false;
		}
		if (Time.frameCount != startFrame)
			elapsed += UpdateWhenPaused ? Time.unscaledDeltaTime : Time.deltaTime;
		if (elapsed < delay)
			return true;
		if (!moving)
		{
			moving = true;
			Capture();
			if (startDelegate != null)
				startDelegate(this);
		}
		float t = duration <= 0f ? 1f : Math.Min(1f, (elapsed - delay) / duration);
		Apply(interpolator(forward ? t : 1f - t));
		if (t < 1f)
			return true;
		if (loop)
		{
			elapsed = repeatDelay ? 0f : delay;
			if (pingPong)
				forward = !forward;
			return true;
		}
		Finish();
		return false;
	}

	void Finish()
	{
		done = true;
		if (endDelegate != null)
			endDelegate(this);
	}

	/// <summary>Jumps to the end value and completes (the completion delegate is called).</summary>
	public void End()
	{
		if (done)
			return;
		if (!TargetGone)
		{
			if (!moving)
				Capture();
			Apply(interpolator(forward ? 1f : 0f));
		}
		Finish();
	}

	/// <summary>Stops where it is, without completing.</summary>
	public void Stop() { done = true; }

	#region Easing curves
	const float Back = 1.70158f;

	public static float linear(float t) { return t; }
	public static float quadraticIn(float t) { return t * t; }
	public static float quadraticOut(float t) { return t * (2f - t); }
	public static float cubicIn(float t) { return t * t * t; }
	public static float quarticIn(float t) { return t * t * t * t; }
	public static float quarticOut(float t) { return 1f - quarticIn(1f - t); }
	public static float quinticIn(float t) { return t * t * t * t * t; }
	public static float sinusIn(float t) { return 1f - Mathf.Cos(t * Mathf.PI / 2f); }
	public static float sinusInOut(float t) { return 0.5f * (1f - Mathf.Cos(t * Mathf.PI)); }
	public static float expOut(float t) { return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t); }
	public static float circIn(float t) { return 1f - Mathf.Sqrt(1f - t * t); }
	public static float circOut(float t) { return Mathf.Sqrt(1f - (t - 1f) * (t - 1f)); }
	public static float circInOut(float t) { return t < 0.5f ? circIn(t * 2f) / 2f : 0.5f + circOut(t * 2f - 1f) / 2f; }
	public static float backIn(float t) { return t * t * ((Back + 1f) * t - Back); }
	public static float backOut(float t) { return 1f - backIn(1f - t); }
	public static float bounceIn(float t) { return 1f - bounceOut(1f - t); }
	public static float bounceOut(float t)
	{
		if (t < 1f / 2.75f)
			return 7.5625f * t * t;
		if (t < 2f / 2.75f)
			return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
		if (t < 2.5f / 2.75f)
			return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
		return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
	}
	// A damped spring: overshoots, settles, and is exactly 1 at t = 1.
	public static float spring(float t) { return 1f - Mathf.Cos(t * 4.5f * Mathf.PI) * Mathf.Exp(-6f * t); }
	#endregion
}

/// <summary>Ticks the running EZ GUI animations once per frame (one hidden object kept across level loads).</summary>
class EZAnimator : MonoBehaviour
{
	static EZAnimator instance;
	static readonly List<EZAnimation> running = new List<EZAnimation>();

	internal static void Add(EZAnimation anim)
	{
		if (instance == null)
		{
			running.Clear();
			GameObject go = new GameObject("EZAnimator");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<EZAnimator>();
		}
		running.Add(anim);
	}

	void Update()
	{
		foreach (EZAnimation anim in running.ToArray())
		{
			bool more;
			try { more = anim.Tick(); }
			catch (Exception e)
			{
				Debug.LogError("Exception in an EZAnimation: " + e);
				more = false;
			}
			if (!more)
				running.Remove(anim);
		}
	}
}

/// <summary>A tween A of a value T of its target O (a Vector3 of a GameObject, a Color of a sprite, text or
/// material) from a start to an end value, started with A.Do.</summary>
public abstract class EZTween<A, O, T> : EZAnimation where A : EZTween<A, O, T>, new() where O : UnityEngine.Object where T : struct
{
	protected O target;
	ANIM_MODE mode;
	T? from;
	T start, end;

	protected abstract T Value { get; set; }
	protected abstract T Plus(T a, T b);
	protected abstract T Lerp(T a, T b, float p);
	protected override bool TargetGone { get { return (UnityEngine.Object)target == null; } }

	/// <summary>Without a start value the tween starts from the target's value when it starts moving.</summary>
	public static A Do(O o, ANIM_MODE mode, T dest, Interpolator interp, float dur, float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate endDel = null)
	{
		return Start(o, mode, null, dest, interp, dur, delay, startDel, endDel);
	}
	public static A Do(O o, ANIM_MODE mode, T start, T dest, Interpolator interp, float dur, float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate endDel = null)
	{
		return Start(o, mode, start, dest, interp, dur, delay, startDel, endDel);
	}

	static A Start(O o, ANIM_MODE m, T? from, T to, Interpolator interp, float dur, float del, CompletionDelegate s, CompletionDelegate e)
	{
		A anim = new A();
		anim.target = o;
		anim.mode = m;
		anim.from = from;
		anim.end = to;
		anim.Begin(dur, del, interp, s, e);
		return anim;
	}

	protected override void Capture()
	{
		T current = Value;
		if (from == null && mode == ANIM_MODE.From)
		{
			start = end;
			end = current;
			return;
		}
		start = from ?? current;
		end = mode == ANIM_MODE.By ? Plus(start, end) : end;
	}

	protected override void Apply(float p) { Value = Lerp(start, end, p); }
}

public abstract class EZVectorAnimation<A> : EZTween<A, GameObject, Vector3> where A : EZVectorAnimation<A>, new()
{
	protected override Vector3 Plus(Vector3 a, Vector3 b) { return a + b; }
	protected override Vector3 Lerp(Vector3 a, Vector3 b, float p) { return a + (b - a) * p; }
}

public abstract class EZColorAnimation<A, O> : EZTween<A, O, Color> where A : EZColorAnimation<A, O>, new() where O : UnityEngine.Object
{
	protected override Color Plus(Color a, Color b) { return a + b; }
	protected override Color Lerp(Color a, Color b, float p) { return a + (b - a) * p; }
}

/// <summary>A shake or punch of a Vector3 around its value at the start; it ends back at that value.</summary>
public abstract class EZShakeAnimation : EZAnimation
{
	protected GameObject target;
	protected Vector3 magnitude, baseValue;

	protected abstract Vector3 Value { get; set; }
	protected override bool TargetGone { get { return target == null; } }
	/// <summary>The offset from the base value at progress p (zero at p = 1).</summary>
	protected abstract Vector3 Offset(float p);

	protected static A Start<A>(A anim, GameObject go, Vector3 mag, float dur, float del, CompletionDelegate s, CompletionDelegate e) where A : EZShakeAnimation
	{
		anim.target = go;
		anim.magnitude = mag;
		anim.Begin(dur, del, linear, s, e);
		return anim;
	}

	protected override void Capture() { baseValue = Value; }
	protected override void Apply(float p) { Value = baseValue + (p >= 1f ? Vector3.zero : Offset(p)); }

	// A fixed, irregular wobble per axis (no random numbers, so a run repeats exactly).
	protected static Vector3 Wobble(float p, Vector3 rate)
	{
		return new Vector3(Mathf.Sin(p * rate.x), Mathf.Sin(p * rate.y + 1f), Mathf.Sin(p * rate.z + 2f));
	}
}
