/*
 * Shows a highlight made of two circle sprites that each grow from nothing to 1.75 times their
 * size while fading from white to transparent. The second circle starts one second after the
 * first, so the two pulses are staggered.
 */
using UnityEngine;

public class BAG_Highlight : MonoBehaviour
{
	public PackedSprite circle1;
	public PackedSprite circle2;
	
	void Awake()
	{
		// Both circles start at zero scale so nothing shows before Start begins their animations.
		circle1.transform.localScale = Vector3.zero;
		circle2.transform.localScale = Vector3.zero;
	}
	
	void Start()
	{
		// First Circle
		AnimateScale expand = AnimateScale.Do(circle1.gameObject, EZAnimation.ANIM_MODE.FromTo, Vector3.zero, Vector3.one*1.75f, EZAnimation.circOut, -2, 0, null, null);
		expand.UpdateWhenPaused = false;
		expand.pingPong = false;
		
		FadeSprite fade = FadeSprite.Do(circle1, EZAnimation.ANIM_MODE.FromTo, Color.white, new Color(1,1,1,0), EZAnimation.circInOut, -2, 0, null, null);
		fade.UpdateWhenPaused = false;
		fade.pingPong = false;
		
		// Second circle
		expand = AnimateScale.Do(circle2.gameObject, EZAnimation.ANIM_MODE.FromTo, Vector3.zero, Vector3.one*1.75f, EZAnimation.circOut, -2, 1, null, null);
		expand.UpdateWhenPaused = false;
		expand.pingPong = false;
		// Only the second circle sets repeatDelay off, so its one-second delay applies only to its
		// first run.
		expand.repeatDelay = false;
		
		fade = FadeSprite.Do(circle2, EZAnimation.ANIM_MODE.FromTo, Color.white, new Color(1,1,1,0), EZAnimation.circInOut, -2, 1, null, null);
		fade.UpdateWhenPaused = false;
		fade.pingPong = false;
		fade.repeatDelay = false;
	}
}
