/*
 * Fades a tutorial element's child sprite and text in when a shift starts, and out again later or
 * when a bag check starts. OnEnable and OnDisable subscribe to and unsubscribe from these
 * EventManager events. Start caches the first SpriteBase and SpriteText found in the children and
 * applies initialColor. When the fade-in finishes, FadeOut is scheduled after the remaining time;
 * a bag check runs a half-length fade-out at once. The fadingOut flag lets only the first FadeOut
 * run, and once it ends the visuals are hidden.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("BagIt_Tutorial VFX/Fade InOut")]	
public class BAG_TutorialFadeInOut : MonoBehaviour {
	public Color	initialColor = new Color(1f, 1f, 1f, 0f);
	public float	fadeInDelay = 0f;
	public float	fadeInTime = 1f;
	public Color	fadeInColor = new Color(1f, 1f, 1f, 0.5f);
	public float	fadeOutDelay = 4f;
	public float	fadeOutTime = 1f;
	public Color	fadeOutColor = new Color(1f, 1f, 1f, 0f);
	
	private SpriteBase	spriteBase;
	private SpriteText	spriteText;
	/// <summary>
	/// Set by the first FadeOut; any later calls, from a bag check or from a second fade-in
	/// completion, do nothing.
	/// </summary>
	private bool		fadingOut = false;
	
	void OnEnable()
	{
		EventManager.AddListener(OnShiftStarted, EventKind.EventShiftStarted);
		EventManager.AddListener(OnBagCheckStarted, EventKind.EventBagCheckStarted);
	}
	
	void OnDisable()
	{
		EventManager.RemoveListener(OnShiftStarted, EventKind.EventShiftStarted);
		EventManager.RemoveListener(OnBagCheckStarted, EventKind.EventBagCheckStarted);
	}
	
	// Use this for initialization
	void Start () {
		spriteBase = GetComponentInChildren<SpriteBase>();
		spriteText = GetComponentInChildren<SpriteText>();
		
		if (spriteBase != null)
		{
			spriteBase.SetColor(initialColor);
		}
		if (spriteText != null)
		{
			spriteText.SetColor(initialColor);
		}
	}

    void OnShiftStarted(EventBase evt)
    {
        if (spriteBase != null)
        {
            FadeSprite fadeIn = FadeSprite.Do( spriteBase, EZAnimation.ANIM_MODE.To, fadeInColor, EZAnimation.linear, 
                fadeInTime, fadeInDelay, null, delegate(EZAnimation anim)
                {
                    // The sprite fade and the text fade each trigger this, so two waits can start;
                    // fadingOut keeps it to one fade-out.
                    FadeInCompleteDelegate(anim);
                });

            // The fade-in halts while the game is paused.
            fadeIn.UpdateWhenPaused = false;
        }
        if (spriteText != null)
        {
            FadeText fadeIn = FadeText.Do( spriteText, EZAnimation.ANIM_MODE.To, fadeInColor, EZAnimation.linear, 
                fadeInTime, fadeInDelay, null, delegate(EZAnimation anim)
                {
                    FadeInCompleteDelegate(anim);
                });

            fadeIn.UpdateWhenPaused = false;
        }
	}
	
	private void FadeInCompleteDelegate(EZAnimation anim)
	{
		// The tween can finish after the object has been destroyed or deactivated, and
		// StartCoroutine needs a live, active object.
		if (this != null &&  gameObject != null && gameObject.active == true)
		{
			// fadeOutDelay counts from the start of the shift, so the fade-in time is subtracted;
			// with the defaults, 4 − 1 − 0 gives a 3-second wait, clamped at zero.
			float newFadeoutDelay = Mathf.Clamp(fadeOutDelay - fadeInTime - fadeInDelay, 0f, Mathf.Infinity);
			StartCoroutine(WaitToFadeOut(newFadeoutDelay));
		}
	}
	
	private IEnumerator WaitToFadeOut(float fadeOutWaitTime)
	{
		yield return new WaitForSeconds(fadeOutWaitTime);
		
		StartCoroutine(FadeOut(fadeOutTime));
	}
	
    void OnBagCheckStarted(EventBase evt)
    {
        // A bag check fades out at half speed; with the defaults, this takes 0.5 s.
        StartCoroutine(FadeOut(fadeOutTime*0.5f));
    }
	
	IEnumerator FadeOut( float fadeTime )
	{
        if (!fadingOut)
        {
            fadingOut = true;
            if (spriteBase != null)
            {
                FadeSprite.Do(spriteBase, EZAnimation.ANIM_MODE.To, fadeOutColor,
                              EZAnimation.linear, fadeTime, 0f, null, null);
            }
            if (spriteText != null)
            {
                FadeText.Do(spriteText, EZAnimation.ANIM_MODE.To, fadeOutColor,
                            EZAnimation.linear, fadeTime, 0f, null, null);
            }

            // The wait matches the tween length, so the visuals are hidden only once they are
            // fully faded.
            yield return new WaitForSeconds(fadeTime);

            if (spriteBase != null)
            {
                spriteBase.Hide(true);
            }
            if (spriteText != null)
            {
                spriteText.Hide(true);
            }
        }
	}
}
