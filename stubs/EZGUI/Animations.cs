// Stand-in for the EZ GUI plug-in's tweens, each started with .Do(...): AnimatePosition, AnimateScale and
// AnimateRotation (a GameObject's local position, scale, euler angles), FadeSprite and FadeSpriteAlpha (a sprite's
// colour, or only its alpha), FadeText (a SpriteText's colour), FadeMaterial (a material's colour), and the
// shakes Crash, CrashRotation, ShakeRotation and PunchScale, which end where they began.
using UnityEngine;

public class AnimatePosition : EZVectorAnimation<AnimatePosition>
{
	protected override Vector3 Value { get { return target.transform.localPosition; } set { target.transform.localPosition = value; } }
}

public class AnimateScale : EZVectorAnimation<AnimateScale>
{
	protected override Vector3 Value { get { return target.transform.localScale; } set { target.transform.localScale = value; } }
}

public class AnimateRotation : EZVectorAnimation<AnimateRotation>
{
	protected override Vector3 Value { get { return target.transform.localEulerAngles; } set { target.transform.localEulerAngles = value; } }
}

public class FadeSprite : EZColorAnimation<FadeSprite, SpriteRoot>
{
	protected override Color Value { get { return target.Color; } set { target.SetColor(value); } }
}

public class FadeSpriteAlpha : EZColorAnimation<FadeSpriteAlpha, SpriteRoot>
{
	protected override Color Value
	{
		get { return target.Color; }
		set { Color c = target.Color; c.a = value.a; target.SetColor(c); }
	}
}

public class FadeText : EZColorAnimation<FadeText, SpriteText>
{
	protected override Color Value { get { return target.Color; } set { target.SetColor(value); } }
}

public class FadeMaterial : EZColorAnimation<FadeMaterial, Material>
{
	protected override Color Value { get { return target.color; } set { target.color = value; } }
}

/// <summary>Shakes the position by up to magnitude, dying down over the duration.</summary>
public class Crash : EZShakeAnimation
{
	protected override Vector3 Value { get { return target.transform.localPosition; } set { target.transform.localPosition = value; } }
	protected override Vector3 Offset(float p) { return Vector3.Scale(magnitude, Wobble(p, new Vector3(61f, 47f, 53f))) * (1f - p); }

	public static Crash Do(GameObject go, Vector3 mag, float dur, float delay, CompletionDelegate startDel = null, CompletionDelegate endDel = null)
	{
		return Start(new Crash(), go, mag, dur, delay, startDel, endDel);
	}
}

/// <summary>Shakes the rotation by up to magnitude degrees, with the given oscillations per axis.</summary>
public class CrashRotation : EZShakeAnimation
{
	Vector3 oscillations;
	protected override Vector3 Value { get { return target.transform.localEulerAngles; } set { target.transform.localEulerAngles = value; } }
	protected override Vector3 Offset(float p) { return Vector3.Scale(magnitude, Wobble(p, oscillations * 2f * Mathf.PI)) * (1f - p); }

	public static CrashRotation Do(GameObject go, Vector3 mag, Vector3 oscillations, float dur, float delay, CompletionDelegate startDel = null, CompletionDelegate endDel = null)
	{
		return Start(new CrashRotation { oscillations = oscillations }, go, mag, dur, delay, startDel, endDel);
	}
}

/// <summary>Swings the rotation back and forth the given number of times, dying down.</summary>
public class ShakeRotation : EZShakeAnimation
{
	float oscillations;
	protected override Vector3 Value { get { return target.transform.localEulerAngles; } set { target.transform.localEulerAngles = value; } }
	protected override Vector3 Offset(float p) { return magnitude * Mathf.Sin(p * oscillations * 2f * Mathf.PI) * (1f - p); }

	public static ShakeRotation Do(GameObject go, Vector3 mag, float oscillations, float dur, float delay, CompletionDelegate startDel = null, CompletionDelegate endDel = null)
	{
		return Start(new ShakeRotation { oscillations = oscillations }, go, mag, dur, delay, startDel, endDel);
	}
}

/// <summary>Swells the scale by magnitude and brings it back, with a small rebound.</summary>
public class PunchScale : EZShakeAnimation
{
	protected override Vector3 Value { get { return target.transform.localScale; } set { target.transform.localScale = value; } }
	protected override Vector3 Offset(float p) { return magnitude * Mathf.Sin(p * 2f * Mathf.PI) * (1f - p); }

	public static PunchScale Do(GameObject go, Vector3 mag, float dur, float delay, CompletionDelegate startDel = null, CompletionDelegate endDel = null)
	{
		return Start(new PunchScale(), go, mag, dur, delay, startDel, endDel);
	}
}
