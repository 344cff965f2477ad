using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Attached to the BAG_Fragility_Timer prefab instantiated when a grocery becomes fragile.  Manages the functionality of the fragile timer after being instantiated.
/// </summary>
public class BAG_FragilityTimer : MonoBehaviour 
{
    /// <summary>
    /// control of ring panel.
    /// </summary>
    public UIPanel ringPanel;
	public SpriteText timerLabel; // Countdown text
	
	private BAG_Fragility caller; // Reference to the calling Fragility component
	private float timerValue; // Countdown
	private bool timerStarted;
	private bool timerCancelled;
	
	private bool timerPaused = false;
	/// <summary>
	/// Shared by all timers, so a timer created while paused starts paused through Start.
	/// </summary>
	private static bool allTimersPaused = false;
    private int countdownSoundInstance = -1;
    private AudioClip timerSound;
	
	public static void PauseAllTimers()
	{
		allTimersPaused = true;
		
		BAG_FragilityTimer[] timers = FindSceneObjectsOfType(typeof(BAG_FragilityTimer)) as BAG_FragilityTimer[];
		for (int i = 0; i < timers.Length; ++i)
		{
			timers[i].Pause();
		}
	}
	public static void UnpauseAllTimers()
	{
		allTimersPaused = false;
		
		BAG_FragilityTimer[] timers = FindSceneObjectsOfType(typeof(BAG_FragilityTimer)) as BAG_FragilityTimer[];
		for (int i = 0; i < timers.Length; ++i)
		{
			timers[i].Unpause();
		}
	}
	
	
	/// <summary>
	/// Used for initialization.
	/// NOTE: This version of Awake has been changed to Start because the new mgr script dependencies.
	/// If the start causes problems set the script's execution order in
	/// Edit>Project Settings>Script Execution Order to make sure the managers load first.
	/// </summary>
	void Start () 
    {
		if (allTimersPaused)
			Pause();
	}
	
	/// <summary>
	/// Called when the instance becomes active
	/// </summary>
	void OnEnable()
	{
		EventManager.AddListener(OnBagCheckStarted, EventKind.EventBagCheckStarted);
		EventManager.AddListener(OnGamePaused, EventKind.EventGamePaused);
		EventManager.AddListener(OnGameStateChanged, EventKind.EventGameStateChanged);
	}
	
	/// <summary>
	/// Called when the instance becomes Inactive
	/// </summary>
	void OnDisable()
	{
		EventManager.RemoveListener(OnBagCheckStarted, EventKind.EventBagCheckStarted);
		EventManager.RemoveListener(OnGamePaused, EventKind.EventGamePaused);
		EventManager.RemoveListener(OnGameStateChanged, EventKind.EventGameStateChanged);
        // Also runs when the object is destroyed, so the countdown sound always stops with the
        // timer.
        Managers.Audio.StopSound(countdownSoundInstance);
	}
	
	/// <summary>
	/// Handle Event (Pause or resume)
	/// </summary>
	void OnGamePaused(EventBase evt)
	{
		bool paused = (bool)evt.userInfo;
		if (paused)
			Pause();
		else
			Unpause();
	}
	
	/// <summary>
	/// When a new bagging process has started,
	/// shorten the fragility timer
	/// </summary>
	void OnBagCheckStarted(EventBase evtBase)
    {
		// Only ever shortens the timer. If the bagging value is 5, then 10 seconds left becomes 5,
		// and 3 stays 3.
		if (timerValue > Settings.Gameplay.stressTimerValueBagging)
			timerValue = Settings.Gameplay.stressTimerValueBagging;
    }
	
	void OnGameStateChanged(EventBase evtBase)
    {
        // Stops the sound but not the countdown. The instance id is kept, so StartTimer will not
        // replay the sound on this timer.
        Managers.Audio.StopSound(countdownSoundInstance);
    }
	
	/// <summary>
	/// The timer countdown
	/// </summary>
	IEnumerator TimerCountdown()
	{
		// The first frame shows the raw value; later frames show whole numbers.
		timerLabel.Text = timerValue.ToString();
		
		// If the timer is cancelled (grocery removed from scale), calling script is destroyed,
		// or shift results are shown, then the timer is destroyed
		while (timerValue > 0 && !timerCancelled && caller != null &&
               Managers.Game.currentShift.gameplayState != GameplayState.RESULTS)
		{
			if (timerPaused == false)
			{
				timerValue -= Time.deltaTime; // Subtract time
				
				// Only show full numbers on the timer
				float timerValueCeil = Mathf.Ceil(timerValue);
				// With 0.4 left the label reads 1. Once the value reaches 0 or less, the label
				// keeps its last whole number.
				if (timerValueCeil > 0)
				{
					timerLabel.Text = timerValueCeil.ToString();
				}
			}
			
			// Makes the timer follow the grocery item it's attached to
			if (caller.grocery.groceryData.orientation == Orientation.UP || caller.grocery.groceryData.orientation == Orientation.DOWN)
				transform.position = caller.transform.TransformPoint(caller.fragilityTimerOffset) + Vector3.back * 4;
			else if (caller.grocery.groceryData.orientation == Orientation.RIGHT)
				transform.position = caller.transform.TransformPoint(caller.fragilityTimerSidewaysOffset) + Vector3.back * 4;
			else if (caller.grocery.groceryData.orientation == Orientation.LEFT)
			{
				// LEFT mirrors the sideways offset's x and drops its z.
				Vector3 offset = new Vector3(-caller.fragilityTimerSidewaysOffset.x, caller.fragilityTimerSidewaysOffset.y, 0);
				transform.position = caller.transform.TransformPoint(offset) + Vector3.back * 4;
			}
			
			yield return null;
		} // End while
		
		// If the grocery is removed from the scale the timer ends and the caller destroys the timer.
		// If the timer is zero, the caller is notified that it has ended so the grocery breaks
		if (Managers.Game.currentShift.gameplayState == GameplayState.RESULTS)
			timerCancelled = true;
		
		if (timerCancelled == false && caller != null)
		{
			// The grocery breaks only if it is still over the stress threshold at zero. Otherwise
			// the remaining time counts toward the last-minute-save achievement.
			if (caller.weightFromAbove >= caller.stressThreshold)
			{
				caller.grocery.Break();
			}
			else
			{
				AchievementManager.instance.achGameLastMinuteSave.Validate(timerValue);
			}
		}
		if (caller != null)
			caller.grocery.groceryAnim.StopFaceAnim(ReactionType.LookUp);
        Managers.Audio.StopSound(countdownSoundInstance);
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Starts the timer.
	/// </summary>
	/// <param name="time">The amount of time displayed in the fragile timer</param>
	/// <param name="callingScript">The BAG_Fragility component instantiating and controlling the timer</param>
	public void StartTimer(float time, BAG_Fragility callingScript)
	{
        caller = callingScript;
        timerCancelled = false;
        timerSound = ResourceManager.gameplayBundle.RetrieveAsset("sfx_fragilityTimer_countdown") as AudioClip;
        // The sound starts at most once per timer instance.
        if (timerSound != null && countdownSoundInstance == -1)
        {
            countdownSoundInstance = Managers.Audio.PlaySound(timerSound);
        }
		// A repeated StartTimer only refreshes the caller and clears the cancel flag. The running
		// time is kept and the time argument is ignored.
		if (timerStarted == false)
		{
			timerValue = time;
			timerStarted = true;
            ringPanel.BringIn();
			StartCoroutine(TimerCountdown());
		}
	}
	
	/// <summary>
	/// Cancels the timer.  Called by the calling script when a fragile grocery is removed from the scale
	/// before the timer runs out.
	/// </summary>
	public void CancelTimer()
	{
		timerCancelled = true;
		// The coroutine sees the flag on its next step and destroys this object. Until then it
		// keeps counting, but it cannot break the grocery.
		AchievementManager.instance.achGameLastMinuteSave.Validate(timerValue);
	}
	
	/// <summary>
	/// Pauses the timer.
	/// </summary>
	public void Pause()
	{
		timerPaused = true;
        Managers.Audio.PauseSound(countdownSoundInstance);
	}
	
	/// <summary>
	/// Unpauses the timer.
	/// </summary>
	public void Unpause()
	{
		timerPaused = false;
        Managers.Audio.ResumeSound(countdownSoundInstance);
	}
}
