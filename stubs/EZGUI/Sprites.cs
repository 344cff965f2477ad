// Stand-in for the EZ GUI / SpriteManager 2 plug-in's sprites: SpriteRoot (colour, size, anchor, hidden state,
// material; a texture or frame it is given is not kept), SpriteBase (a frame animation that plays for its length), AutoSpriteBase (states),
// and the concrete AutoSprite, PackedSprite, Sprite (pixel rectangle of its texture) and SimpleSprite. Nothing is
// drawn: hiding disables the renderer, and the renderer's bounds follow the sprite's size and anchor.
using System;
using UnityEngine;

/// <summary>Where a sprite's texture rectangle lies and how it is offset and scaled (set from the language data).</summary>
public struct SPRITE_FRAME
{
	public Rect uvs;
	public Vector2 bottomRightOffset, topLeftOffset, scaleFactor;
}

/// <summary>One frame animation of a sprite: a name, a frame count, a frame rate and how often it loops (-1: forever).</summary>
[Serializable]
public class SpriteAnim
{
	public string name = "";
	public int frames = 1;
	public float framerate = 15f;
	public int loopCycles;
}

[RequireComponent(typeof(MeshRenderer))]
public class SpriteRoot : MonoBehaviour
{
	public enum ANCHOR_METHOD { UPPER_LEFT, UPPER_CENTER, UPPER_RIGHT, MIDDLE_LEFT, MIDDLE_CENTER, MIDDLE_RIGHT, BOTTOM_LEFT, BOTTOM_CENTER, BOTTOM_RIGHT }

	public Color color = Color.white;
	public float width = 1f, height = 1f;
	public ANCHOR_METHOD anchor = ANCHOR_METHOD.MIDDLE_CENTER;
	[SerializeField] bool hidden;

	public Color Color { get { return color; } set { SetColor(value); } }
	public virtual void SetColor(Color c) { color = c; }

	public virtual void Hide(bool hide)
	{
		hidden = hide;
		if (renderer != null)
			renderer.enabled = !hide;
	}
	public bool IsHidden() { return hidden; }

	public void SetSize(float w, float h)
	{
		width = w;
		height = h;
		UpdateBounds();
	}

	public void SetAnchor(ANCHOR_METHOD a)
	{
		anchor = a;
		UpdateBounds();
	}

	public void SetMaterial(Material m)
	{
		if (renderer != null)
			renderer.sharedMaterial = m;
	}

	/// <summary>
	/// The texture is ignored here, while SpriteManager 2 puts it on the sprite's material.
	/// </summary>
	public void SetTexture(Texture t) { }

	/// <summary>
	/// The frame is ignored here, while the plug-in sets the sprite's UVs and offsets from it.
	/// </summary>
	public void SetFrameInfo(SPRITE_FRAME frame) { }

	protected virtual void Awake()
	{
		if (hidden && renderer != null)
			renderer.enabled = false;
		UpdateBounds();
	}

	// The renderer covers width x height around the anchor point (the object's origin).
	protected virtual void UpdateBounds()
	{
		if (renderer == null)
			return;
		int a = (int)anchor;
		Vector3 centre = new Vector3((1 - a % 3) * width / 2f, (a / 3 - 1) * height / 2f, 0f);
		renderer.localBounds = new Bounds(centre, new Vector3(width, height, 0f));
	}
}

public class SpriteBase : SpriteRoot
{
	public SpriteAnim[] animations = new SpriteAnim[0];
	[NonSerialized] protected int curAnim, curFrame, cyclesDone;
	[NonSerialized] protected bool playing;
	[NonSerialized] float frameTime;

	protected void StartAnim(int index, int frame)
	{
		curAnim = index;
		curFrame = frame;
		cyclesDone = 0;
		frameTime = 0f;
		playing = index >= 0 && index < animations.Length && animations[index].frames > 1;
	}

	public void PauseAnim() { playing = false; }

	protected virtual void Update()
	{
		if (!playing)
			return;
		SpriteAnim anim = animations[curAnim];
		frameTime += Time.deltaTime;
		while (playing && frameTime >= 1f / anim.framerate)
		{
			frameTime -= 1f / anim.framerate;
			if (++curFrame < anim.frames)
				continue;
			if (anim.loopCycles < 0 || ++cyclesDone <= anim.loopCycles)
				curFrame = 0;
			else
			{
				curFrame = anim.frames - 1;
				playing = false;
			}
		}
	}
}

public class AutoSpriteBase : SpriteBase
{
	/// <summary>The index of the current state (animation); SetState changes it.</summary>
	public int CurAnimIndex { get { return curAnim; } }

	public void SetState(int index) { StartAnim(index, 0); }

	public void PlayAnim(string name, int frame)
	{
		int index = Array.FindIndex(animations, a => a.name == name);
		if (index >= 0)
			StartAnim(index, frame);
	}

	public void SetCurFrame(int frame) { curFrame = frame; }
}

public class AutoSprite : AutoSpriteBase { }

public class PackedSprite : AutoSpriteBase { }

public class SimpleSprite : SpriteRoot { }

/// <summary>A sprite that shows a rectangle of its texture, given in pixels.</summary>
public class Sprite : SpriteBase
{
	public Vector2 lowerLeftPixel;
	public Vector2 pixelDimensions = new Vector2(64f, 64f);

	public void SetLowerLeftPixel(Vector2 pixel) { lowerLeftPixel = pixel; }
}
