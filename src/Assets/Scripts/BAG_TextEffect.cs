/*
 * Plays a one-shot animated text on the attached SpriteText. PlaySelectedEffect stores text, start
 * position, movement, delay, end scale, hold duration, rotation direction and anchor in fields,
 * then effectToPlay picks one Do routine. Each routine reads those fields, resets position and
 * zero scale, and schedules EZAnimation tweens of scale, position, rotation and colour by start
 * delay. The routines end by destroying the GameObject from a tween's completion callback, so an
 * instance plays once. Awake caches spriteText, which every other method uses.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteText))]
public class BAG_TextEffect : MonoBehaviour {
	/// <summary>
	/// Selects the routine PlaySelectedEffect runs; a value without a case reaches default and
	/// nothing animates.
	/// </summary>
	public TextEffect effectToPlay;
	
	private string 					text;
	private Vector3 				startPosition;
	private Vector3 				moveBy;
	private float 					delay;
	private float 					scale;
	private float 					duration;
	private bool					clockwise;
	private SpriteText.Anchor_Pos 	anchor;
	
	private SpriteText		spriteText;
	
	/// <summary>
	/// These hold DoPopinTranslateFade's tweens so a later call can stop them before starting new
	/// ones.
	/// </summary>
	AnimateScale			ptfScaleIn;
	AnimatePosition			ptfTranslate;
	FadeText				ptfFadeOut;
	
	void Awake()
	{
		spriteText = GetComponent<SpriteText>();
	}
	
	public void Hide(bool shouldHide)
	{
		spriteText.Hide( shouldHide );
	}
	
	/// <summary>
	/// Arguments are copied into fields because the Do routines read only fields; endScale is the
	/// peak uniform scale and duration the hold time between entry and exit.
	/// </summary>
	public void PlaySelectedEffect(string text, Vector3 startPos, Vector3 moveBy, float delay, float endScale, float duration, bool clockwise, SpriteText.Anchor_Pos anchor)
	{
		SetText(text);
		this.startPosition = startPos;
		this.moveBy = moveBy;
		this.delay = delay;
		this.scale = endScale;
		this.duration = duration;
		this.clockwise = clockwise;
		this.anchor = anchor;
		spriteText.SetAnchor(anchor);
		
		switch (effectToPlay)
		{
			case TextEffect.PopIn:
				DoPopin();
				break;
			
			case TextEffect.PopInPunch:
				DoPopinPunch();
				break;
				
			case TextEffect.PopInTranslate:
				DoPopinTranslate();
				break;
				
			case TextEffect.PopInTranslateFade:
				DoPopinTranslateFade();
				break;
				
			case TextEffect.RotateScaleIn:
				DoRotateScaleIn();
				break;
				
			default:
				break;
		}
	}
	
	public void SetText(string text)
	{
		this.text = text;
		spriteText.Text = text;
	}
	
	public void SetTextColor(Color color)
	{
		spriteText.SetColor(color);
	}
	
	public void DoPopin()
	{
		spriteText.Text = text;
		transform.position = startPosition;
		transform.localScale = Vector3.zero;
		
		Color fadeColor = spriteText.Color;
		fadeColor.a = 0.0f;
		
		// Entry scales up over 0.4 s after delay; shrink and fade start at delay + 0.4 + duration,
		// e.g. delay 0.5 and duration 1 start them at 1.9 s, and the object is destroyed when the
		// 0.2 s fade ends at 2.1 s.
		AnimateScale.Do(gameObject, EZAnimation.ANIM_MODE.FromTo, Vector3.zero, Vector3.one * scale, 
						EZAnimation.quarticOut, 0.4f, delay, null, null);
	
		AnimateScale.Do(gameObject, EZAnimation.ANIM_MODE.FromTo, Vector3.one*scale, Vector3.zero, 
						EZAnimation.quarticOut, 0.4f, delay + 0.4f + duration, null, null);
		
		FadeText.Do(spriteText, EZAnimation.ANIM_MODE.FromTo, spriteText.Color, fadeColor, EZAnimation.linear, 0.2f, 
					delay + 0.4f + duration, null, delegate(EZAnimation anim) {
				Destroy(gameObject);
		});
	}
	
	public void DoPopinPunch()
	{
		spriteText.Text = text;
		transform.position = startPosition;
		transform.localScale = Vector3.zero;
		
		Color fadeColor = spriteText.Color;
		fadeColor.a = 0.0f;
		
		FadeText.Do(spriteText, EZAnimation.ANIM_MODE.FromTo, fadeColor, spriteText.Color, EZAnimation.linear, 0.2f, 
					delay, null, null);
		
		AnimateScale.Do(gameObject, EZAnimation.ANIM_MODE.FromTo, Vector3.zero, Vector3.one * scale, 
						EZAnimation.linear, 0.2f, delay, null, delegate(EZAnimation anim) {
				// The punch starts only once the 0.2 s scale-in completes; its callback checks
				// this and gameObject against null because Unity reports a destroyed object as
				// null and the object may be gone by then.
				PunchScale.Do(gameObject, Vector3.one * 0.5f, 1f, 0f, null, delegate(EZAnimation anim2) {
					if(this != null)
					{
						if(gameObject != null)
						{
							AnimateScale.Do(gameObject, EZAnimation.ANIM_MODE.To, Vector3.zero, 
								EZAnimation.quarticOut, 1f, duration, null, null);
						}
						if(spriteText != null)
						{
							FadeText.Do(spriteText, EZAnimation.ANIM_MODE.To, fadeColor, 
								EZAnimation.linear, 0.2f, duration, null, delegate(EZAnimation anim3) {
									if(this != null && gameObject != null)
									{
										Destroy(gameObject);
									}
								});
						}
					}
				});
		});
	}
	
	public void DoPopinTranslate()
	{
		spriteText.Text = text;
		transform.position = startPosition;
		transform.localScale = Vector3.zero;
		
		Color fadeColor = spriteText.Color;
		fadeColor.a = 0.0f;
			
		AnimateScale.Do(gameObject, EZAnimation.ANIM_MODE.FromTo, Vector3.zero, Vector3.one * scale, 
						EZAnimation.quarticOut, 0.4f, delay, null, null);
	
		// By mode moves relative to startPosition, so the shrink and fade below start at delay +
		// duration, when the move ends.
		AnimatePosition.Do(gameObject, EZAnimation.ANIM_MODE.By, moveBy, 
						EZAnimation.linear, duration, delay, null, null);
	
		AnimateScale.Do(gameObject, EZAnimation.ANIM_MODE.FromTo, Vector3.one*scale, Vector3.zero, 
						EZAnimation.quarticOut, 0.4f, delay + duration, null, null);
		
		FadeText.Do(spriteText, EZAnimation.ANIM_MODE.FromTo, spriteText.Color, fadeColor, EZAnimation.linear, 0.2f, 
					delay + duration, null, delegate(EZAnimation anim) {
			if(this != null && gameObject != null)
			{
				Destroy(gameObject);
			}
		});
	}
	
	public void DoPopinTranslateFade()
	{
		// Stopping earlier tweens keeps two sets from driving the same transform and colour at
		// once.
		if(ptfScaleIn != null)
		{
			ptfScaleIn.Stop();
		}
		if(ptfTranslate != null)
		{
			ptfTranslate.Stop();
		}
		if(ptfFadeOut != null)
		{
			ptfFadeOut.Stop();
		}

		spriteText.Text = text;
		transform.position = startPosition;
		transform.localScale = Vector3.zero;
		
		Color fadeColor = spriteText.Color;
		fadeColor.a = 0.0f;
			
		ptfScaleIn = AnimateScale.Do(gameObject, EZAnimation.ANIM_MODE.FromTo, Vector3.zero, Vector3.one * scale, 
				EZAnimation.quarticOut, 0.4f, delay, null, null);
	
		ptfTranslate = AnimatePosition.Do(gameObject, EZAnimation.ANIM_MODE.By, moveBy, EZAnimation.linear, duration, 
			delay, null, null);
	
		// The fade starts 0.5 s after delay and lasts duration − 0.5, so it ends with the move;
		// e.g. duration 2 fades from delay + 0.5 for 1.5 s, ending at delay + 2.
		ptfFadeOut = FadeText.Do(spriteText, EZAnimation.ANIM_MODE.FromTo, spriteText.Color, fadeColor, EZAnimation.linear, duration - 0.5f, 
			delay + 0.5f, null, delegate(EZAnimation anim) {
				Destroy(gameObject);
		});
	}
	
	public void DoRotateScaleIn()
	{
		spriteText.Text = text;
		spriteText.Anchor = anchor;
		transform.position = startPosition;
		transform.localScale = Vector3.zero;
		
		Color fadeColor = spriteText.Color;
		fadeColor.a = 0.0f;
		
		float offScreenScaleMod;
		
		// The sign sets the side of the 90° z offset: entry swings from ±90° to 0 and exit from 0
		// back to the same ±90°.
		if (clockwise)
		{
			offScreenScaleMod = 1;
		}
		else
		{
			offScreenScaleMod = -1;
		}

		AnimateScale.Do(gameObject, EZAnimation.ANIM_MODE.FromTo, Vector3.zero, Vector3.one * scale, EZAnimation.quarticOut, 0.4f, delay, null, null);
		
		FadeText.Do(spriteText, EZAnimation.ANIM_MODE.FromTo, fadeColor, spriteText.Color, EZAnimation.linear, 0.2f, delay, 
			null, null);
		
		AnimateRotation.Do(gameObject, EZAnimation.ANIM_MODE.FromTo, new Vector3(0f, 0f, 90f * offScreenScaleMod), Vector3.zero, 
			EZAnimation.backOut, 0.6f, delay, null, null);
		
		// Exit waits for the 0.6 s rotate-in plus duration; destruction is tied to the rotate-out,
		// finishing at delay + 1.2 + duration.
		AnimateScale.Do(gameObject, EZAnimation.ANIM_MODE.FromTo, (Vector3.one)*scale, Vector3.zero, 
						EZAnimation.quarticOut, 0.4f, delay + 0.6f + duration, null, null);
		
		FadeText.Do(spriteText, EZAnimation.ANIM_MODE.FromTo, spriteText.Color, fadeColor, EZAnimation.linear, 0.2f, delay + 
			0.6f + duration, null, null);
		
		AnimateRotation.Do(gameObject, EZAnimation.ANIM_MODE.FromTo, Vector3.zero, new Vector3(0f, 0f, 90f * offScreenScaleMod),
			EZAnimation.backOut, 0.6f, delay + 0.6f + duration, null, delegate(EZAnimation anim) {
				Destroy(gameObject);
		});
	}
}
