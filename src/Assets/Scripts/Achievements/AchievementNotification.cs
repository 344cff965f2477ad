/*
 * Moves the achievement popup between a point above the top of the main camera view and a point
 * below it. ShowAndHide slides it in and starts a timer in Update, then slides it out. When a move
 * ends while hidden, the registered hidden delegate is called, and AchievementManager uses that
 * call to advance its queue.
 */
using UnityEngine;

[RequireComponent(typeof(MoveAnim))]
public class AchievementNotification : MonoBehaviour {
	
	public delegate void NotificationDelegate(AchievementNotification notification);
	/// <summary>
	/// Called from Event_Move_Finished only after a move that ends while visible is false.
	/// </summary>
	NotificationDelegate _hidden;
	
	
	public SpriteText header;
	public SpriteText achievementTitle;
	public Transform iconPosition;
	public Material iconMaterial;
	
	Vector3 hiddenPos;
	Vector3 visiblePos;
	
	float visibleTimer;
	float visibleDuration;
	bool hideAfterDuration;
	float hideDuration;
	
	bool visible;
	
	float lastTime;
	float elapsedTime;

	// Use this for initialization
	void Awake () {
		if(!AchievementManager.SILENT)
		{
			// Top centre of the viewport at the object's own depth. The hidden spot is 1 unit
			// above it and the visible spot 1.5 units below it.
			Vector3 referencePos = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 1f,0f));
			referencePos.z = transform.position.z;
			hiddenPos = referencePos + Vector3.up * 1f;
			visiblePos = referencePos + Vector3.down * 1.5f;
			
			Hide(0f);
		}
		else
		{
			// In silent mode the object removes itself.
			gameObject.SetActiveRecursively(false);
			Destroy(this.gameObject);
		}
	}
	
	void Update()
	{
		if(hideAfterDuration)
		{
			// The timer starts when ShowAndHide is called, so it also covers the slide-in time.
			visibleTimer += Time.deltaTime;
			if(visibleTimer >= visibleDuration)
			{
				Hide(hideDuration);
				hideAfterDuration = false;
			}
		}
	}
	
	void OnLevelWasLoaded()
	{
		if(!visible)
		{
			// After a scene load, a hidden popup snaps back to hiddenPos.
			Hide(0f);
		}
	}
	
	void Event_Move_Finished(EZAnimation anim)
	{
		if(!visible && _hidden != null)
		{
			_hidden(this);
			// Snaps to hiddenPos after the callback, so the popup rests at the hidden spot.
			transform.position = hiddenPos;
		}
		if(!visible)
		{
			// Clears the icon once hidden. If the next achievement has no icon resource, SetUI
			// leaves this null.
			iconMaterial.mainTexture = null;
		}
	}
	
	public void SetHiddenDelegate(NotificationDelegate pHidden)
	{
		_hidden = pHidden;
	}
	
	public void SetUI(string pTitle, string pIconResourceName)
	{
		achievementTitle.Text = LanguageManager.String_TryGetValue(pTitle);
		Texture2D icon = Resources.Load(AchievementManager.ACHIEVEMENT_ICON_PATH + pIconResourceName) as Texture2D;
		if(icon != null)
		{
			iconMaterial.mainTexture = icon;
		}
	}
	
	public void ShowAndHide(float pShowDuration, float pVisibleDuration, float pHideDuration)
	{
		Show(pShowDuration);
		// The slide-in time is added because visibleTimer counts from the start of Show, so 0.5 +
		// 3 starts the hide 3.5 s after the call.
		visibleDuration = pVisibleDuration + pShowDuration;
		visibleTimer = 0f;
		hideAfterDuration = true;
		hideDuration = pHideDuration;
	}
	
	public void Show(float pDuration)
	{
		// Cancels any pending auto-hide; ShowAndHide turns it back on after this call.
		hideAfterDuration = false;
		AnimatePosition.Do(
			gameObject,
			EZAnimation.ANIM_MODE.To,
			visiblePos,
			new EZAnimation.Interpolator(EZAnimation.spring),
			pDuration,
			0f,
			null,
			Event_Move_Finished
		);
		// Set when the move starts, not when it ends; Event_Move_Finished reads it to tell a show
		// from a hide.
		visible = true;
	}
	
	public void Hide(float pDuration)
	{
		AnimatePosition.Do(
			gameObject,
			EZAnimation.ANIM_MODE.To,
			hiddenPos,
			new EZAnimation.Interpolator(EZAnimation.circIn),
			pDuration,
			0f,
			null,
			Event_Move_Finished
		);
		// Set at the start of the hide, so the finish callback treats this move as a hide.
		visible = false;
	}
}
