/*
 * Drives three full-screen tint overlays (fade, panel, popup), a spinning "processing" indicator,
 * floating text effects and UI click sounds. Awake clones the three overlays from one prefab, and
 * Update measures elapsed time and advances each overlay toward its target colour. Each overlay
 * has a start colour, target, duration and timer: the Set methods apply a colour at once, while
 * the Show, Hide and Fade coroutines only set up a timed transition that Update carries out.
 * ShowProcessing and HideProcessing share the processing flag, which decides whether the spinner
 * rotates and whether its labels can be changed.
 */
using UnityEngine;
using System;
using System.Collections;

public class GUIManager : MonoBehaviour
{
	private const float PROCESSING_SPEED = -100f;
	
	/// <summary>
	/// One prefab is cloned for all three overlays.
	/// </summary>
	public GameObject fadeOverlayPrefab;
	public Material spriteMaterial;
	public Material textureMaterial;

	
	private SimpleSprite		fadeOverlay;
	private SimpleSprite		panelOverlay;
	private SimpleSprite		popupOverlay;

	private float 				popupOverlayQueuedDuration;
	private Color 				popupOverlayQueuedColor;

	private GameObject 			anchorGO;

	private Color	fadeOverlayStartColor;
	private Color	fadeOverlayTargetColor;
	private float	fadeOverlayFadeDuration;
	private float	fadeOverlayFadeTimer;

	private Color	panelOverlayStartColor;
	private Color	panelOverlayTargetColor;
	private float	panelOverlayFadeDuration;
	private float	panelOverlayFadeTimer;

	private Color	popupOverlayStartColor;
	private Color	popupOverlayTargetColor;
	private float	popupOverlayFadeDuration;
	private float	popupOverlayFadeTimer;


	/// <summary>
	/// Static, so every GUIManager instance shares the last frame's timestamp.
	/// </summary>
	private static DateTime prevTime;


	private bool processing;
	private GameObject processingGO;
	private GameObject processingIcon;
	private SpriteText[] processingLabels;
	/// <summary>
	/// Reused each frame; only z is written, so the icon spins about z alone.
	/// </summary>
	private Vector3 processingIconRotateSpeed = new Vector3();


	private void Awake()
	{
		// Fade overlay.
		fadeOverlay = ((GameObject) Instantiate(fadeOverlayPrefab)).GetComponent<SimpleSprite>();
		fadeOverlay.name = "Fade_Overlay";
		fadeOverlay.transform.parent = this.transform;
		fadeOverlay.renderer.material = spriteMaterial;

		// Panel overlay.
		panelOverlay = ((GameObject) Instantiate(fadeOverlayPrefab)).GetComponent<SimpleSprite>();
		panelOverlay.name = "Panel_Overlay";
		panelOverlay.transform.parent = this.transform;
		panelOverlay.transform.position = new Vector3(0f, 0f, -14f);

		panelOverlay.renderer.material = spriteMaterial;

		// Popup overlay.
		popupOverlay = ((GameObject) Instantiate(fadeOverlayPrefab)).GetComponent<SimpleSprite>();
		popupOverlay.name = "Popup_Overlay";
		popupOverlay.transform.parent = this.transform;
		popupOverlay.transform.position = new Vector3(0f, 0f, -19f);

		// Only the popup overlay gets its own copy of the material; the fade and panel overlays
		// share spriteMaterial.
		popupOverlay.renderer.material = new Material(spriteMaterial);


		// Anchors.
		anchorGO = Instantiate(Settings.Gui.anchorPrefab) as GameObject;
		anchorGO.transform.parent = this.transform;
		// The game starts fully black, so something must later clear or fade the overlay to show
		// the scene.
		SetFadeOverlay(Color.black);
		prevTime = DateTime.Now;
	}

	private void Start()
	{
		// The panel and popup overlays start clear, but the fade overlay stays black.
		SetPanelOverlay(Color.clear);
		SetPopupOverlay(Color.clear);

		PositionScreenAnchors();
	}

	private void OnLevelWasLoaded()
	{
		// A level load clears the panel and popup overlays but keeps the fade overlay's colour.
		SetPanelOverlay(Color.clear);
		SetPopupOverlay(Color.clear);
	}

	/// <summary>
	/// Update is called every frame, if the MonoBehaviour is enabled.
	/// </summary>
	private void Update()
	{
		// Elapsed time comes from the system clock, so Unity's time scale does not affect overlay
		// fades or the spinner.
		float elapsedTime = (float)(DateTime.Now.Subtract(prevTime).TotalSeconds);
		prevTime = DateTime.Now;

		UpdateFadeOverlay(elapsedTime);
		UpdatePanelOverlay(elapsedTime);
		UpdatePopupOverlay(elapsedTime);
		UpdateProcessing(elapsedTime);
	}


	#region Screen Utilities

	/// <summary>
	/// Public so it can be run again; it calls SetCamera on every EZScreenPlacement under the
	/// anchor clone.
	/// </summary>
	public void PositionScreenAnchors()
	{
		// Sprites and Labels
		EZScreenPlacement[] placements = anchorGO.GetComponentsInChildren<EZScreenPlacement>();
		for(int i = 0; i < placements.Length; ++i)
		{
			placements[i].SetCamera();
		}
	}

	#endregion


	#region Fading

	private void UpdateFadeOverlay(float elapsedTime)
	{
		Color color = fadeOverlay.Color;
		// The colour is interpolated before the timer advances, so the first frame uses t = 0.
		// With duration 0.5 and 0.2 s frames, t goes 0, 0.4, 0.8, and then the timer (0.6) reaches
		// the duration and the target is applied.
		if(fadeOverlayFadeTimer < fadeOverlayFadeDuration && fadeOverlayFadeDuration > 0.0f)
		{
			color = Color.Lerp(fadeOverlayStartColor, fadeOverlayTargetColor, fadeOverlayFadeTimer / fadeOverlayFadeDuration);
			fadeOverlay.SetColor(color);
			fadeOverlayFadeTimer += elapsedTime;
		}
		else
		{
			{
				// Once no fade is running, the target colour is written again every frame.
				fadeOverlay.SetColor(fadeOverlayTargetColor);
			}
		}

		// Hide overlay if fully transparent, for efficiency.
		if(color == Color.clear)
		{
			fadeOverlay.renderer.enabled = false;
		}
		else
		{
			fadeOverlay.renderer.enabled = true;
		}
	}

	public void SetFadeOverlay(Color color)
	{
		// A duration of 0 keeps UpdateFadeOverlay out of its interpolation branch, so the colour
		// set below is final.
		fadeOverlayStartColor = fadeOverlay.Color;
		fadeOverlayTargetColor = color;
		fadeOverlayFadeDuration = 0f;
		fadeOverlayFadeTimer = 0f;

		fadeOverlay.SetColor(color);

		// The collider is on whenever the overlay shows any colour and off only when it is exactly
		// clear.
		if(color == Color.clear)
		{
			fadeOverlay.collider.enabled = false;
		}
		else
		{
			fadeOverlay.collider.enabled = true;
		}
	}

	/// <summary>
	/// As an iterator, nothing runs until the caller enumerates it, for example with
	/// StartCoroutine. The fade is then set up and UpdateFadeOverlay animates it, while the wait
	/// lets the caller yield until it should be done.
	/// </summary>
	public IEnumerator FadeOut(float duration, Color targetColor)
	{
		fadeOverlayStartColor = fadeOverlay.Color;
		fadeOverlayTargetColor = targetColor;
		fadeOverlayFadeDuration = duration;
		fadeOverlayFadeTimer = 0f;

		// The collider turns on at the start of the fade-out; FadeIn turns it off at the start of
		// the fade-in.
		fadeOverlay.collider.enabled = true;

		yield return new WaitForSeconds(duration);
	}

	public IEnumerator FadeIn(float duration)
	{
		fadeOverlayStartColor = fadeOverlay.Color;
		fadeOverlayTargetColor = Color.clear;
		fadeOverlayFadeDuration = duration;
		fadeOverlayFadeTimer = 0f;

		fadeOverlay.collider.enabled = false;

		yield return new WaitForSeconds(duration);
	}

	public void FadeToBlack(EZAnimation.CompletionDelegate pCompleted)
	{
		// The overlay object, renderer and collider are all switched on before animating, in case
		// they were turned off.
		fadeOverlay.gameObject.SetActiveRecursively(true);
		fadeOverlay.renderer.enabled = true;
		fadeOverlay.collider.enabled = true;

		// These fields match the FadeSprite call below (transparent to black over 0.5 s), so
		// UpdateFadeOverlay follows the same path alongside it.
		fadeOverlayStartColor = new Color32(0, 0, 0, 0);
		fadeOverlayTargetColor = Color.black;
		fadeOverlayFadeDuration = 0.5f;
		fadeOverlayFadeTimer = 0f;
		// FadeSprite runs a linear 0.5 s animation and is given pCompleted as its completion
		// callback.
		FadeSprite.Do(fadeOverlay, EZAnimation.ANIM_MODE.FromTo, (Color) new Color32(0, 0, 0, 0), Color.black, new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, pCompleted);
	}

	#endregion


	#region Panel Overlay

	private void UpdatePanelOverlay(float elapsedTime)
	{
		Color color = panelOverlay.Color;
		if(panelOverlayFadeTimer < panelOverlayFadeDuration && panelOverlayFadeDuration > 0.0f)
		{
			color = Color.Lerp(panelOverlayStartColor, panelOverlayTargetColor, panelOverlayFadeTimer / panelOverlayFadeDuration);
			panelOverlay.SetColor(color);
			panelOverlayFadeTimer += elapsedTime;
		}
		else
		{
			// Unlike the fade overlay, the target is rewritten only when the colour differs from
			// it.
			if(color != panelOverlayTargetColor)
			{
				panelOverlay.SetColor(panelOverlayTargetColor);
			}
		}

		// Hide overlay if fully transparent, for efficiency.
		if(color == Color.clear)
		{
			panelOverlay.renderer.enabled = false;
		}
		else
		{
			panelOverlay.renderer.enabled = true;
		}
	}

	/// <summary>
	/// Applies the colour at once, with the same duration-0 and collider rules as SetFadeOverlay.
	/// </summary>
	public void SetPanelOverlay(Color color)
	{
		panelOverlayStartColor = panelOverlay.Color;
		panelOverlayTargetColor = color;
		panelOverlayFadeDuration = 0f;
		panelOverlayFadeTimer = 0f;

		panelOverlay.SetColor(color);

		if(color == Color.clear)
		{
			panelOverlay.collider.enabled = false;
		}
		else
		{
			panelOverlay.collider.enabled = true;
		}
	}

	/// <summary>
	/// Like FadeOut, this must be enumerated before anything changes; UpdatePanelOverlay performs
	/// the transition.
	/// </summary>
	public IEnumerator ShowPanelOverlay(float duration, Color targetColor)
	{
		panelOverlayStartColor = panelOverlay.Color;
		panelOverlayTargetColor = targetColor;
		panelOverlayFadeDuration = duration;
		panelOverlayFadeTimer = 0f;

		panelOverlay.collider.enabled = true;

		yield return new WaitForSeconds(duration);
	}

	public IEnumerator HidePanelOverlay(float duration)
	{
		panelOverlayStartColor = panelOverlay.Color;
		panelOverlayTargetColor = Color.clear;
		panelOverlayFadeDuration = duration;
		panelOverlayFadeTimer = 0f;

		panelOverlay.collider.enabled = false;

		yield return new WaitForSeconds(duration);
	}

	#endregion


	#region Popup Overlay

	private void UpdatePopupOverlay(float elapsedTime)
	{
		Color color = popupOverlay.Color;
		if(popupOverlayFadeTimer < popupOverlayFadeDuration && popupOverlayFadeDuration > 0.0f)
		{
			color = Color.Lerp(popupOverlayStartColor, popupOverlayTargetColor, popupOverlayFadeTimer / popupOverlayFadeDuration);
			popupOverlay.SetColor(color);
			popupOverlayFadeTimer += elapsedTime;
		}
		else
		{
			if(color != popupOverlayTargetColor)
			{
				popupOverlay.SetColor(popupOverlayTargetColor);
			}
		}

		// Hide overlay if fully transparent, for efficiency.
		if(color == Color.clear)
		{
			popupOverlay.renderer.enabled = false;
		}
		else
		{
			popupOverlay.renderer.enabled = true;
		}
	}

	/// <summary>
	/// Applies the colour at once, with the same duration-0 and collider rules as SetFadeOverlay.
	/// </summary>
	public void SetPopupOverlay(Color color)
	{
		popupOverlayStartColor = popupOverlay.Color;
		popupOverlayTargetColor = color;
		popupOverlayFadeDuration = 0f;
		popupOverlayFadeTimer = 0f;

		popupOverlay.SetColor(color);

		if(color == Color.clear)
		{
			popupOverlay.collider.enabled = false;
		}
		else
		{
			popupOverlay.collider.enabled = true;
		}
	}

	/// <summary>
	/// Like FadeOut, this must be enumerated before anything changes; UpdatePopupOverlay performs
	/// the transition.
	/// </summary>
	public IEnumerator ShowPopupOverlay(float duration, Color toColor)
	{
		popupOverlayStartColor = popupOverlay.Color;
		popupOverlayTargetColor = toColor;
		popupOverlayFadeDuration = duration;
		popupOverlayFadeTimer = 0f;

		popupOverlay.collider.enabled = true;

		yield return new WaitForSeconds(duration);
	}

	public IEnumerator HidePopupOverlay(float duration)
	{
		popupOverlayStartColor = popupOverlay.Color;
		popupOverlayTargetColor = Color.clear;
		popupOverlayFadeDuration = duration;
		popupOverlayFadeTimer = 0f;

		popupOverlay.collider.enabled = false;

		yield return new WaitForSeconds(duration);
	}

	#endregion


	#region Processing

	public void ShowProcessing()
	{
		// The flag guard stops repeated calls from creating more than one indicator.
		if(!processing)
		{
			processing = true;
			DeviceManager.androidButtonsLocked = true;

			// Alpha 158 of 255 gives a partly transparent black, about 62 percent opacity.
			Managers.Gui.SetFadeOverlay(new Color32(0, 0, 0, 158));

			processingGO = Instantiate(Settings.Gui.processingIcon) as GameObject;
			// The spinning part is the GameObject of the first PackedSprite found under the clone.
			processingIcon = processingGO.GetComponentInChildren<PackedSprite>().gameObject;
			processingLabels = processingGO.GetComponentsInChildren<SpriteText>();

			// This must come after processing is set, because SetProcessingText does nothing while
			// the flag is false.
			SetProcessingText(string.Empty);
		}
	}

	public void HideProcessing()
	{
		if(processing)
		{
			processing = false;
			DeviceManager.androidButtonsLocked = false;

			Managers.Gui.SetFadeOverlay(Color.clear);

			// The icon and label references are not cleared, but both users check the processing
			// flag first.
			Destroy(processingGO);
		}	
	}

	public void HideProcessing(float pDelay)
	{
		// Invoke looks the method up by name and calls it after pDelay seconds.
		Invoke("HideProcessing", pDelay);
	}

	public bool IsProcessing()
	{
		return processing;
	}

	public void SetProcessingText(string pText)
	{
		if(processing && processingLabels != null)
		{
			for(int i = 0; i < processingLabels.Length; i++)
			{
				processingLabels[i].Text = pText;
			}
		}
	}

	private void UpdateProcessing(float elapsedTime)
	{
		// Processing Icon rotation.
		if(processing && processingIcon != null)
		{
			// PROCESSING_SPEED is in degrees per second; a 0.02 s frame turns the icon by -2
			// degrees.
			processingIconRotateSpeed.z = PROCESSING_SPEED * elapsedTime;
			processingIcon.transform.Rotate(processingIconRotateSpeed);
		}
	}

	#endregion

	public BAG_TextEffect CreateTextVFX(Vector3 position, string text, Color textColor, float delay)
	{
		// Uses default settings: pop-in effect, no movement, end scale 1, duration 1 and centred
		// anchor.
		return CreateTextVFX(TextEffect.PopIn, textColor, text, position, Vector3.zero, delay, 1.0f, 1.0f, SpriteText.Anchor_Pos.Middle_Center);
	}

	public BAG_TextEffect CreateTextVFX(TextEffect effectToPlay, Color textColor, string text, Vector3 position, Vector3 moveBy, float delay, float endScale, float duration, SpriteText.Anchor_Pos anchor)
	{
		// The clone is created at the unclamped position; only the position passed to
		// PlaySelectedEffect is clamped.
		GameObject textEffectGO = Instantiate(Settings.Gameplay.textEffectPrefab, position, Quaternion.identity) as GameObject;
		BAG_TextEffect textEffect = textEffectGO.GetComponent<BAG_TextEffect>();
		// x and y are clamped to the inner 80 percent of the main camera's view. If the view spans
		// x -5 to 5, the bounds are -4 to 4 and x = 4.7 becomes 4.
		position.x = Mathf.Clamp(position.x, Camera.main.ViewportToWorldPoint(Vector3.one * 0.1f).x, Camera.main.ViewportToWorldPoint(Vector3.one * 0.9f).x);
		position.y = Mathf.Clamp(position.y, Camera.main.ViewportToWorldPoint(Vector3.one * 0.1f).y, Camera.main.ViewportToWorldPoint(Vector3.one * 0.9f).y);
		textEffect.SetTextColor(textColor);
		textEffect.effectToPlay = effectToPlay;
		textEffect.PlaySelectedEffect(text, position, moveBy, delay, endScale, duration, true, anchor);

		return textEffect;
	}

	public void PlayForwardButtonPress()
	{
		// The clip is looked up by name in the common bundle; the as cast gives null if the asset
		// is not an AudioClip.
		Managers.Audio.PlaySound(ResourceManager.commonBundle.RetrieveAsset("sfx_ui_click_forward") as AudioClip);
	}

	public void PlayBackwardButtonPress()
	{
		Managers.Audio.PlaySound(ResourceManager.commonBundle.RetrieveAsset("sfx_ui_click_backward") as AudioClip);
	}
}
