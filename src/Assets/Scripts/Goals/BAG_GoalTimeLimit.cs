using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Medal goal which requires the player to bag all requested groceries within a certain time limit.
/// </summary>
[AddComponentMenu("BagIt_Goals/Time Limit")]
public class BAG_GoalTimeLimit : BAG_Goal
{
    public float timeLimit = 30;
    public float startDelay;
    public bool showTimer;
    public bool hideTimerOnCompletion;
    private GameObject timerGO;
    private GameObject frameGO;
    private GameObject clockGO;
    private GameObject greenGO;
    private GameObject glowGO;
    private UIProgressBar timerProgressBar;
    private float timeRemaining;
    private bool paused;
    private bool canShowTimer;
    private bool timerVisible;

    /// <summary>
    /// Initialization
    /// </summary>
    void Start()
    {
        // Read once at Start, so later edits to timeLimit do not reset the remaining time.
        timeRemaining = timeLimit;
    }

    /// <summary>
    /// Per-frame update
    /// </summary>
    void Update()
    {
        if (canShowTimer && !timerVisible)
        {
            // Placed before the state check so the timer can appear outside placement mode.
            BringInTimer();
        }

        // if the player isn't in placement mode, abort the rest of 'Update'.
        if (Managers.Game.currentShift.gameplayState != GameplayState.PLACEMENT)
        {
            return;
        }

        // The field itself is consumed, so the delay only happens once per component.
        if (startDelay > 0.0f)
        {
            startDelay -= Time.deltaTime;
            return;
        }

        UpdateTimer();
        UpdateTimerUI();

        // Runs every frame after expiry. DismissTimer tolerates that and a missing timer.
        if (timeRemaining <= 0.0f && hideTimerOnCompletion)
        {
            DismissTimer();
        }
    }

    /// <summary>
    /// Updates the time accumulator.
    /// </summary>
    private void UpdateTimer()
    {
        if (!paused)
        {
            // Unclamped, so timeRemaining can go below 0 here, unlike in AddTime.
            timeRemaining -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Updates the UI elements.
    /// </summary>
    private void UpdateTimerUI()
    {
        if (timerProgressBar != null)
        {
            // timeLimit must be nonzero. With 15 of 30 seconds left, the bar shows 0.5. Values
            // below 0 pass through after expiry.
            timerProgressBar.Value = (timeRemaining / timeLimit);
        }
    }

    /// <summary>
    /// Animates the timer kit being revealed.
    /// </summary>
    private void BringInTimer()
    {
        // The anchor is positioned first so its world position is current. The timer then spawns 1
        // unit left and 2 units below it.
        BAG_HUD.instance.midRight.GetComponent<EZScreenPlacement>().PositionOnScreenRecursively();
        Vector3 rootPos = BAG_HUD.instance.midRight.transform.position;
        rootPos.x -= 1.0f;
        rootPos.y -= 2.0f;
        rootPos.z = 0;

        timerGO = Instantiate(Settings.Gui.timerBarPrefab, rootPos, Settings.Gui.timerBarPrefab.transform.rotation) as GameObject;
        timerProgressBar = timerGO.GetComponentInChildren<UIProgressBar>();

        // Find matches any active object with these names, so only one timer kit may exist in the
        // scene.
        clockGO = GameObject.Find("TimerBar_Clock");
        frameGO = GameObject.Find("TimerBar_Frame");
        greenGO = GameObject.Find("BonusGreen");
        glowGO = GameObject.Find("BonusGlow");

        // Kept hidden until TimeBonusVFX shows them.
        greenGO.active = false;
        glowGO.active = false;

        AnimateScale.Do(clockGO, EZAnimation.ANIM_MODE.FromTo, Vector3.zero, Vector3.one, EZAnimation.spring, 0.6f, 0.0f, null, null);
        // Zero scale keeps the frame invisible during the 0.4 s before its scale animation starts.
        frameGO.transform.localScale = Vector3.zero;
        AnimateScale.Do(frameGO, EZAnimation.ANIM_MODE.FromTo, new Vector3(0, 1, 1), new Vector3(1, 1, 1), EZAnimation.spring, 0.6f, 0.4f, null, null);

        timerProgressBar.Value = 1.0f;
        // Clear color keeps the bar invisible during the 0.6 s before the fade starts.
        timerProgressBar.SetColor(Color.clear);
        FadeSprite.Do(timerProgressBar, EZAnimation.ANIM_MODE.FromTo, Color.clear, Color.white, EZAnimation.linear, 0.5f, 0.6f, null, null);

        // Set here so Update does not spawn a second timer.
        timerVisible = true;

        // restore the currentFrame back to 0 due to unknown 2dtk behaviour.
        ((AutoSpriteBase)timerProgressBar).PlayAnim("Filled", 0);
        ((SpriteBase)timerProgressBar).PauseAnim();
        ((AutoSpriteBase)timerProgressBar).SetCurFrame(0);
    }

    /// <summary>
    /// Disables the timer UI, but does not destroy them.
    /// </summary>
    private void DismissTimer()
    {
        // Hide can run before BringInTimer has created the timer.
        if (timerGO != null)
        {
            timerGO.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Coroutine responsible for playing the timerBonus VFX.
    /// Stops the timer temporarily, then resumes it.
    /// </summary>
    /// <param name="pAddedTime">The amount of time successfully bagging items should add to the countdown.</param>
    /// <param name="pDuration">The amount of time the additional time should take to add to the timer.</param>
    /// <param name="pDelay">The amount of time to wait before playing the timerBonus VFX.</param>
    /// <returns></returns>
    public IEnumerator TimeBonusVFX(float pAddedTime, float pDuration, float pDelay)
    {
        // The countdown stays frozen for the whole effect, including the delay, and resumes at the
        // end.
        Pause();

        yield return new WaitForSeconds(pDelay);

        glowGO.active = true;
        greenGO.active = true;

        AnimateScale.Do(clockGO, EZAnimation.ANIM_MODE.To, Vector3.one * 1.4f, EZAnimation.linear, 0.5f, 0.0f, null, null);
        ShakeRotation.Do(clockGO, Vector3.one, 4f, 0.8f, 0.4f, null, null);
        AnimateScale.Do(glowGO, EZAnimation.ANIM_MODE.FromTo, Vector3.zero, Vector3.one * 0.8f, EZAnimation.linear, 0.8f, 0.0f, null, null);

        ((AutoSpriteBase)timerProgressBar).SetCurFrame(1);

        float addedTime = 0.0f;
        // pDuration must be nonzero. Adding 5 s over 0.5 s gives 10 s per second. The loop counts
        // requested time rather than time actually added, so clamping in AddTime cannot stall it.
        // The last step may overshoot slightly.
        float speed = pAddedTime / pDuration;
        while (addedTime < pAddedTime)
        {
            float timeToAdd = speed * Time.deltaTime;
            AddTime(timeToAdd);
            addedTime += timeToAdd;
            yield return null;
        }

        ((AutoSpriteBase)timerProgressBar).SetCurFrame(0);

        AnimateScale.Do(clockGO, EZAnimation.ANIM_MODE.To, Vector3.one, EZAnimation.linear, 0.2f, 0.0f, null, null);
        AnimateScale.Do(glowGO, EZAnimation.ANIM_MODE.To, Vector3.zero, EZAnimation.linear, 0.4f, 0.0f, null, null);
        FadeSprite.Do(greenGO.GetComponent<SpriteBase>(), EZAnimation.ANIM_MODE.To, new Color(1.0f, 1.0f, 1.0f, 0.0f), EZAnimation.linear, 0.4f, 0.0f,
            null,
            delegate(EZAnimation anim)
            {
                // greenGO is deactivated only after its fade finishes.
                greenGO.active = false;
            });

        Unpause();
    }

    /// <summary>
    /// Sets a flag so the UI can be displayed as soon as possible.
    /// </summary>
    public override void Show()
    {
        if (showTimer)
        {
            // Only sets a flag. Update creates the timer on its next frame.
            canShowTimer = true;
        }
    }

    /// <summary>
    /// Disables the timer UI.
    /// </summary>
    public override void Hide()
    {
        DismissTimer();
    }

    /// <summary>
    /// Pauses the timer.
    /// </summary>
    public void Pause()
    {
        paused = true;
    }

    /// <summary>
    /// Unpauses the timer.
    /// </summary>
    public void Unpause()
    {
        paused = false;
    }

    /// <summary>
    /// Adds time to the accumulator, clamping between a [0, timeLimit] as defined in the level file.
    /// </summary>
    /// <param name="seconds">The amount of time to add (positive value), or take away (negative value)</param>
    public void AddTime(float seconds)
    {
        // This is the only path that clamps. A negative amount cannot push the time below 0.
        timeRemaining = Mathf.Clamp(timeRemaining + seconds, 0, timeLimit);
        UpdateTimerUI();
    }

    /// <summary>
    /// Returns the current amount of time left on the counter.
    /// </summary>
    /// <returns></returns>
    public float GetTime()
    {
        return timeRemaining;
    }

    public string GetFormattedTimeLimit()
    {
        return Util.FormatMinSec(timeLimit);
    }

    /// <summary>
    /// Checks to see if the player has finished bagging all of the groceries before the timer ran out.
    /// </summary>
    /// <returns>True if the player has won the medal. False if otherwise.</returns>
    public override bool MedalConditionsMet()
    {
        // is the ceiling approximation of the time remaining at or above 0.0f?
        if (Mathf.Ceil(timeRemaining) >= 0.0f)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Check to see if the game has insufficient time left, and if so... end the combo and therefore the game.
    /// </summary>
    /// <returns></returns>
    public override bool EndConditionsMet()
    {
        bool fail = false;

        // insufficient time ...
        if(timeRemaining <= 0.0f)
        {
            // The time is read again after EndCombo, so the result reflects any change made while
            // ending the combo.
            Managers.Game.currentShift.scoringRules.EndCombo();

            // double check :)
            if(timeRemaining <= 0.0f)
            {
                fail = true;
            }
        }

        return fail;
    }

    public override GameObject GetMedalIcon()
    {
        return Settings.Gui.timeLimitMedalPrefab;
    }

    public override string GetFailMessage()
    {
        // if failMessage hasn't been set yet
        if (failMessage == string.Empty)
        {
            failMessage = "GamePlay.Goals.Time.Fail";
        }

        // convert into from text id to actual language
        string message = LanguageManager.String_TryGetValue(failMessage);

        return message;
    }
}
