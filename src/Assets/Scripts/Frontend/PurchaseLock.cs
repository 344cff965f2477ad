/*
 * Animates a padlock badge. On Start it hooks the optional IAP button, scales the padlock and glow
 * in when scaleIn is set, then starts endless ping-pong pulses on the glow, on each sparkle and on
 * any keyhole beams, with timings randomized per sprite. A tap on the button opens the IAP upsell
 * popup. scaleIn must be set before Start runs, and PackSelectIcon clears it for its IAP badge.
 */
using UnityEngine;

public class PurchaseLock : MonoBehaviour
{
	public SpriteRoot		padlock;
	public SpriteRoot 		glow;
	public GameObject 		sparkles;
	public GameObject		keyholeBeams;
	public UIButton3D		iapButton;
	
	/// <summary>
	/// Read only in PlayAnimation, which runs once from Start, so a later change has no effect.
	/// </summary>
	public bool				scaleIn = true;
	
	void Start()
	{
		if(iapButton != null)
		{
			iapButton.SetInputDelegate(IAPButtonDelegate);
		}
		
		PlayAnimation();
	}
	
	void PlayAnimation()
	{		
		if(scaleIn)
		{
			padlock.transform.localScale = Vector3.zero;			
			glow.transform.localScale = Vector3.zero;
		}

		// Sparkles start fully transparent; every child of sparkles must carry a SpriteRoot.
		foreach(Transform t in sparkles.transform)
		{
			t.GetComponent<SpriteRoot>().SetColor(new Color(1,1,1,0));
		}		
		
		glow.transform.Rotate(0,0, Random.Range(0f, 360f));
		
		if(scaleIn)
		{
			AnimateScale.Do(padlock.gameObject, EZAnimation.ANIM_MODE.FromTo, Vector3.zero,	Vector3.one * 1, EZAnimation.quarticIn, 	0.6f, 0.5f ); 
			FadeSpriteAlpha.Do(padlock, 	EZAnimation.ANIM_MODE.FromTo, new Color(1,1,1,0), new Color(1,1,1,1),	EZAnimation.linear, 	0.5f, 0.0f );
			AnimateScale.Do(glow.gameObject, EZAnimation.ANIM_MODE.FromTo, Vector3.zero,	Vector3.one, 		EZAnimation.quarticOut, 	0.5f, 0.9f );
		}

		// The glow pulses back and forth between full size and 0.9 scale, using a negative timing
		// value randomized between 0.6 and 1 for each instance.
		AnimateScale scaleAnim = AnimateScale.Do(glow.gameObject, EZAnimation.ANIM_MODE.FromTo, Vector3.one, Vector3.one * 0.9f, EZAnimation.quadraticIn, -1 * Random.Range(0.6f, 1f), 1.9f);
		scaleAnim.pingPong = true;
		
		foreach(Transform t in sparkles.transform)
		{
			float durTime 	 = Random.Range(0.6f, 1.1f);
			float delayTime  = -1 * Random.Range(0.6f, 1.4f);

			scaleAnim = AnimateScale.Do(t.gameObject, EZAnimation.ANIM_MODE.FromTo, Vector3.one * 0.4f, Vector3.one, 	EZAnimation.linear, 	delayTime, durTime);		
			scaleAnim.pingPong = true;
			
			FadeSpriteAlpha fadeAnim = FadeSpriteAlpha.Do(t.GetComponent<SpriteRoot>(), EZAnimation.ANIM_MODE.FromTo, new Color(1,1,1,0.2f), new Color(1,1,1,1),	EZAnimation.linear, 	delayTime, durTime );
			fadeAnim.pingPong = true;
		}
		
		if(keyholeBeams != null)
		{
			// Beam timing is drawn once, outside the loop, so all beams pulse together between
			// alpha 0.2 and 0.4.
			float durTime 	 = Random.Range(0.3f, 0.8f);
			float delayTime  = -1 * Random.Range(0.6f, 1.4f);
			
			foreach(Transform t in keyholeBeams.transform)
			{
				FadeSpriteAlpha fadeAnim = FadeSpriteAlpha.Do(t.GetComponent<SpriteRoot>(), EZAnimation.ANIM_MODE.FromTo, new Color(1,1,1,0.2f), new Color(1,1,1,0.4f),	EZAnimation.linear, 	delayTime, durTime );
				fadeAnim.pingPong = true;
			}
		}
	}
	
	void IAPButtonDelegate(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			PopupCatalog.Popup_IAP_Upsell();
		}
	}
}
