// Stand-in for the EZ GUI plug-in's tweens, each started with .Do(...): AnimatePosition, AnimateScale and
// AnimateRotation (a GameObject's local position, scale, euler angles), FadeSprite and FadeSpriteAlpha (a sprite's
// colour, or only its alpha), FadeText (a SpriteText's colour), FadeMaterial (a material's colour), and the
// shakes Crash, CrashRotation, ShakeRotation and PunchScale, which end where they began.
using UnityEngine;

public class AnimatePosition : EZVectorAnimation
{
	protected override Vector3 Value { get { return target.transform.localPosition; } set { target.transform.localPosition = value; } }

	public static AnimatePosition Do(GameObject go, ANIM_MODE mode, Vector3 dest, Interpolator interp, float dur, float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate endDel = null)
	{
		AnimatePosition a = new AnimatePosition();
		a.Setup(go, mode, false, Vector3.zero, dest, interp, dur, delay, startDel, endDel);
		return a;
	}
	public static AnimatePosition Do(GameObject go, ANIM_MODE mode, Vector3 start, Vector3 dest, Interpolator interp, float dur, float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate endDel = null)
	{
		AnimatePosition a = new AnimatePosition();
		a.Setup(go, mode, true, start, dest, interp, dur, delay, startDel, endDel);
		return a;
	}
}

public class AnimateScale : EZVectorAnimation
{
	protected override Vector3 Value { get { return target.transform.localScale; } set { target.transform.localScale = value; } }

	public static AnimateScale Do(GameObject go, ANIM_MODE mode, Vector3 dest, Interpolator interp, float dur, float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate endDel = null)
	{
		AnimateScale a = new AnimateScale();
		a.Setup(go, mode, false, Vector3.zero, dest, interp, dur, delay, startDel, endDel);
		return a;
	}
	public static AnimateScale Do(GameObject go, ANIM_MODE mode, Vector3 start, Vector3 dest, Interpolator interp, float dur, float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate endDel = null)
	{
		AnimateScale a = new AnimateScale();
		a.Setup(go, mode, true, start, dest, interp, dur, delay, startDel, endDel);
		return a;
	}
}

public class AnimateRotation : EZVectorAnimation
{
	protected override Vector3 Value { get { return target.transform.localEulerAngles; } set { target.transform.localEulerAngles = value; } }

	public static AnimateRotation Do(GameObject go, ANIM_MODE mode, Vector3 dest, Interpolator interp, float dur, float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate endDel = null)
	{
		AnimateRotation a = new AnimateRotation();
		a.Setup(go, mode, false, Vector3.zero, dest, interp, dur, delay, startDel, endDel);
		return a;
	}
	public static AnimateRotation Do(GameObject go, ANIM_MODE mode, Vector3 start, Vector3 dest, Interpolator interp, float dur, float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate endDel = null)
	{
		AnimateRotation a = new AnimateRotation();
		a.Setup(go, mode, true, start, dest, interp, dur, delay, startDel, endDel);
		return a;
	}
}

public class FadeSprite : EZColorAnimation
{
	protected SpriteRoot sprite;
	protected override bool TargetGone { get { return sprite == null; } }
	protected override Color Value { get { return sprite.Color; } set { sprite.SetColor(value); } }

	public static FadeSprite Do(SpriteRoot s, ANIM_MODE mode, Color dest, Interpolator interp, float dur, float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate endDel = null)
	{
		FadeSprite a = new FadeSprite { sprite = s };
		a.Setup(mode, false, Color.clear, dest, interp, dur, delay, startDel, endDel);
		return a;
	}
	public static FadeSprite Do(SpriteRoot s, ANIM_MODE mode, Color start, Color dest, Interpolator interp, float dur, float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate endDel = null)
	{
		FadeSprite a = new FadeSprite { sprite = s };
		a.Setup(mode, true, start, dest, interp, dur, delay, startDel, endDel);
		return a;
	}
}

public class FadeSpriteAlpha : FadeSprite
{
	protected override Color Value
	{
		get { return sprite.Color; }
		set { Color c = sprite.Color; c.a = value.a; sprite.SetColor(c); }
	}

	public static new FadeSpriteAlpha Do(SpriteRoot s, ANIM_MODE mode, Color dest, Interpolator interp, float dur, float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate endDel = null)
	{
		FadeSpriteAlpha a = new FadeSpriteAlpha { sprite = s };
		a.Setup(mode, false, Color.clear, dest, interp, dur, delay, startDel, endDel);
		return a;
	}
	public static new FadeSpriteAlpha Do(SpriteRoot s, ANIM_MODE mode, Color start, Color dest, Interpolator interp, float dur, float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate endDel = null)
	{
		FadeSpriteAlpha a = new FadeSpriteAlpha { sprite = s };
		a.Setup(mode, true, start, dest, interp, dur, delay, startDel, endDel);
		return a;
	}
}

public class FadeText : EZColorAnimation
{
	SpriteText text;
	protected override bool TargetGone { get { return text == null; } }
	protected override Color Value { get { return text.Color; } set { text.SetColor(value); } }

	public static FadeText Do(SpriteText t, ANIM_MODE mode, Color dest, Interpolator interp, float dur, float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate endDel = null)
	{
		FadeText a = new FadeText { text = t };
		a.Setup(mode, false, Color.clear, dest, interp, dur, delay, startDel, endDel);
		return a;
	}
	public static FadeText Do(SpriteText t, ANIM_MODE mode, Color start, Color dest, Interpolator interp, float dur, float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate endDel = null)
	{
		FadeText a = new FadeText { text = t };
		a.Setup(mode, true, start, dest, interp, dur, delay, startDel, endDel);
		return a;
	}
}

public class FadeMaterial : EZColorAnimation
{
	Material material;
	protected override bool TargetGone { get { return material == null; } }
	protected override Color Value { get { return material.color; } set { material.color = value; } }

	public static FadeMaterial Do(Material m, ANIM_MODE mode, Color dest, Interpolator interp, float dur, float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate endDel = null)
	{
		FadeMaterial a = new FadeMaterial { material = m };
		a.Setup(mode, false, Color.clear, dest, interp, dur, delay, startDel, endDel);
		return a;
	}
	public static FadeMaterial Do(Material m, ANIM_MODE mode, Color start, Color dest, Interpolator interp, float dur, float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate endDel = null)
	{
		FadeMaterial a = new FadeMaterial { material = m };
		a.Setup(mode, true, start, dest, interp, dur, delay, startDel, endDel);
		return a;
	}
}

/// <summary>Shakes the position by up to magnitude, dying down over the duration.</summary>
public class Crash : EZShakeAnimation
{
	protected override Vector3 Value { get { return target.transform.localPosition; } set { target.transform.localPosition = value; } }
	protected override Vector3 Offset(float p) { return Vector3.Scale(magnitude, Wobble(p, new Vector3(61f, 47f, 53f))) * (1f - p); }

	public static Crash Do(GameObject go, Vector3 mag, float dur, float delay, CompletionDelegate startDel = null, CompletionDelegate endDel = null)
	{
		Crash a = new Crash();
		a.Setup(go, mag, dur, delay, startDel, endDel);
		return a;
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
		CrashRotation a = new CrashRotation { oscillations = oscillations };
		a.Setup(go, mag, dur, delay, startDel, endDel);
		return a;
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
		ShakeRotation a = new ShakeRotation { oscillations = oscillations };
		a.Setup(go, mag, dur, delay, startDel, endDel);
		return a;
	}
}

/// <summary>Swells the scale by magnitude and brings it back, with a small rebound.</summary>
public class PunchScale : EZShakeAnimation
{
	protected override Vector3 Value { get { return target.transform.localScale; } set { target.transform.localScale = value; } }
	protected override Vector3 Offset(float p) { return magnitude * Mathf.Sin(p * 2f * Mathf.PI) * (1f - p); }

	public static PunchScale Do(GameObject go, Vector3 mag, float dur, float delay, CompletionDelegate startDel = null, CompletionDelegate endDel = null)
	{
		PunchScale a = new PunchScale();
		a.Setup(go, mag, dur, delay, startDel, endDel);
		return a;
	}
}
