/*
 * Base scoring component. While enabled, it listens for grocery, bag, customer and shift events
 * and forwards them to virtual hooks that subclasses override with their own rules. Bagged
 * groceries broken within ComboTimeoutInterval of each other form a combo. The event handler
 * buffers these breaks, and Update resolves them once per frame, reporting combo growth and combo
 * end through hooks. The score lives in the current shift's starGoal.goalValue. This class changes
 * it only through AddToScore, which applies the multiplier and stops once the shift finishes.
 * Helper methods show floating score, bag, text and time-bonus effects, all skipped during the
 * RESULTS state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BAG_BaseScoringRules : MonoBehaviour
{
    /// <summary>
    /// This count caps the rolling queue of recent additions built in OnGroceryAdded, and so does
    /// SuperSpeedBaggerItemCount below.
    /// </summary>
    public int SpeedBaggerItemCount = 4;
    public float SpeedBaggerTimeLimit = 3f;
    
    public int SuperSpeedBaggerItemCount = 8;
    public float SuperSpeedBaggerTimeLimit = 6f;

    public int DestructionDerbyItemCount = 5;
    public float DestructionDerbyTimeLimit = 1f;

    /// <summary>
    /// A bagged break extends the running combo only if it comes less than this many seconds after
    /// the previous one. With 1, breaks at 10.0 and 10.6 chain, but 10.0 and 11.2 do not.
    /// </summary>
    public float ComboTimeoutInterval = 1f;

    [HideInInspector]
    public StarMode starMode = StarMode.SCORE;

    Queue<EventGroceryAdded>  speedBaggerList;
    Queue<EventGroceryAdded>  superSpeedBaggerList;
    Queue<EventGroceryBroken> destructionDerbyList;
    /// <summary>
    /// Bagged breaks received since the last Update. Update drains this list every frame.
    /// </summary>
    List<EventGroceryBroken>  brokenGroceryComboList;
    GroceryData lastBrokenGrocery = null;
    int comboCounter = 0;
	/// <summary>
	/// Applied only to positive score additions in AddToScore.
	/// </summary>
	int multiplier = 1;
	
	/// <summary>
	/// Cleared by OnShiftFinished and not set back to true anywhere in this class.
	/// </summary>
	bool allowScoreUpdates = true;
	
	/// <summary>
	/// Longest combo reached so far, updated when a combo ends.
	/// </summary>
	[HideInInspector]
	public int highestCombo = 0;

	/// <summary>
	/// timeBroken of the latest break in the running combo, used to test the timeout.
	/// </summary>
	float lastDestroyedTime;

    /// <summary>
    /// Registers the six listeners and creates the collections. OnDisable must remove exactly the
    /// same listeners.
    /// </summary>
    void OnEnable()
    {
        EventManager.AddListener(OnGroceryAdded, EventKind.EventGroceryAdded);
        EventManager.AddListener(OnGroceryBroken, EventKind.EventGroceryBroken);
        EventManager.AddListener(OnGroceryFellOffConveyor, EventKind.EventGroceryFellOffConveyor);
        EventManager.AddListener(OnBagCheckFinished, EventKind.EventBagCheckFinished);
        EventManager.AddListener(OnCustomerFinished, EventKind.EventCustomerFinished);
        EventManager.AddListener(OnShiftFinished, EventKind.EventShiftFinished);

        speedBaggerList = new Queue<EventGroceryAdded>(SpeedBaggerItemCount);
        superSpeedBaggerList = new Queue<EventGroceryAdded>(SuperSpeedBaggerItemCount);
        destructionDerbyList = new Queue<EventGroceryBroken>(DestructionDerbyItemCount);
        brokenGroceryComboList = new List<EventGroceryBroken>(20);

        lastDestroyedTime = Time.timeSinceLevelLoad;
        
        ResetLists();
    }

    void OnDisable()
    {
        EventManager.RemoveListener(OnGroceryAdded, EventKind.EventGroceryAdded);
        EventManager.RemoveListener(OnGroceryBroken, EventKind.EventGroceryBroken);
        EventManager.RemoveListener(OnGroceryFellOffConveyor, EventKind.EventGroceryFellOffConveyor);
        EventManager.RemoveListener(OnBagCheckFinished, EventKind.EventBagCheckFinished);
        EventManager.RemoveListener(OnCustomerFinished, EventKind.EventCustomerFinished);
        EventManager.RemoveListener(OnShiftFinished, EventKind.EventShiftFinished);
    }
    
    /// <summary>
    /// Walks the buffered breaks in order. For example, with a 1 second interval and breaks at
    /// 10.0, 10.5 and 12.0 in one frame, the counter goes 1, then 2. At 12.0 the gap is 1.5, so
    /// EndCombo reports 2, and the counter restarts at 1. Since oldCounter was 0,
    /// GroceryBrokenCombo(1) fires.
    /// </summary>
    void Update()
    {
        int oldCounter = comboCounter;
        float timeSinceBreak = 0;

        for(int i = 0; i < brokenGroceryComboList.Count; i++)
        {
            if(comboCounter == 0)
            {
                lastDestroyedTime = brokenGroceryComboList[i].timeBroken;
                comboCounter ++;
            }
            else
            {
                timeSinceBreak =brokenGroceryComboList[i].timeBroken - lastDestroyedTime;
                if(timeSinceBreak < ComboTimeoutInterval)
                {
                    comboCounter ++;
                    lastDestroyedTime = brokenGroceryComboList[i].timeBroken;
                }
                else
                {
                    EndCombo();
                    lastDestroyedTime = brokenGroceryComboList[i].timeBroken;
                    comboCounter ++;
                }
            }
            
        }
        // Clearing here makes each break count toward a combo only once.
        brokenGroceryComboList.Clear();
        
        if(comboCounter > 0)
        {
            // With no new breaks, the combo ends once more than ComboTimeoutInterval seconds of
            // level time pass since the last break.
            timeSinceBreak = Time.timeSinceLevelLoad - lastDestroyedTime;
            if(timeSinceBreak > ComboTimeoutInterval)
            {
                EndCombo();
            }
        }

        // oldCounter was captured before the loop. If a combo ended and restarted in the same
        // frame, the new count is compared against the old combo's value.
        if(oldCounter < comboCounter)
        {
            // New combo vfx
            GroceryBrokenCombo(comboCounter);
        }
    }

    /// <summary>
    /// Does nothing when no combo is running. Otherwise it reports the length to both hooks,
    /// records the record length and resets the counter. DestructionDerby receives
    /// lastBrokenGrocery, which is set by every break, bagged or not.
    /// </summary>
    public void EndCombo()
    {
        if(comboCounter > 0)
        {
            GroceryBrokenComboEnded(comboCounter);
            DestructionDerby(lastBrokenGrocery, comboCounter);
            if(comboCounter > highestCombo)
            {
                highestCombo = comboCounter;
            }
            comboCounter = 0;
        }
    }

    /// <summary>
    /// Matches exact runtime types only, so a subclass of these goals matches none of them. Any
    /// unmatched goal leaves starMode as it was (SCORE by default).
    /// </summary>
    public void SetStarMode(BAG_StarGoal starGoal)
    {
        if(starGoal.GetType() == typeof(BAG_GoalScore))
        {
            starMode = StarMode.SCORE;
        }
        else if(starGoal.GetType() == typeof(BAG_GoalDestroyGroceries))
        {
            starMode = StarMode.DESTROY;
        }
		else if(starGoal.GetType() == typeof(BAG_GoalItemsBagged))
        {
            starMode = StarMode.SAVE;
        }
        else if(starGoal.GetType() == typeof(BAG_GoalTimeElapsed))
        {
            starMode = StarMode.TIME;
        }
    }
    
    void ResetLists()
    {
        speedBaggerList.Clear();
        superSpeedBaggerList.Clear();
        destructionDerbyList.Clear();
        brokenGroceryComboList.Clear();
    }
    
    public void SetMultiplier(int pMultiplier)
	{
		multiplier = pMultiplier;
	}
	public int GetMultiplier()
	{
		return multiplier;
	}
    
    /// <summary>
    /// Keeps each queue as a sliding window. With SpeedBaggerItemCount 4, a fifth addition drops
    /// the oldest, so the queue always holds the latest four.
    /// </summary>
    void OnGroceryAdded(EventBase evtBase)
    {
        EventGroceryAdded evt = (EventGroceryAdded)evtBase;

        if(speedBaggerList.Count == SpeedBaggerItemCount)
        {
            speedBaggerList.Dequeue();
        }

        if(superSpeedBaggerList.Count == SuperSpeedBaggerItemCount)
        {
            superSpeedBaggerList.Dequeue();
        }

        speedBaggerList.Enqueue(evt);
        superSpeedBaggerList.Enqueue(evt);
        
        GroceryAdded(evt.groceryData);
    }
    
    /// <summary>
    /// Every break reaches GroceryBroken and becomes lastBrokenGrocery. Only groceries whose owner
    /// is bagged feed the combo buffer.
    /// </summary>
    void OnGroceryBroken(EventBase evtBase)
    {
        EventGroceryBroken evt = (EventGroceryBroken)evtBase;
        GroceryBroken(evt.groceryData);
        lastBrokenGrocery = evt.groceryData;
        
        if(evt.groceryData.owner.isBagged)
        {
            brokenGroceryComboList.Add(evt);
        }
    }
    
    void OnGroceryFellOffConveyor(EventBase evtBase)
    {
        EventGroceryFellOffConveyor evt = (EventGroceryFellOffConveyor)evtBase;
        GroceryFellOffConveyor(evt.groceryData);
    }
    
    /// <summary>
    /// userInfo is cast directly to BagData, so any other payload throws InvalidCastException.
    /// </summary>
    void OnBagCheckFinished(EventBase evtBase)
    {
        BagData b = (BagData)evtBase.userInfo;
        BagFinished(b);
    }
    
    void OnCustomerFinished(EventBase evtBase)
    {
        CustomerData c = (CustomerData)evtBase.userInfo;
        CustomerFinished(c);
    }
    
    /// <summary>
    /// Score changes stop here, though hooks and VFX helpers keep running.
    /// </summary>
    void OnShiftFinished(EventBase evtBase)
    {
        // Stop updating score.
        allowScoreUpdates = false;
    }
    
    // Rules Interface
    public virtual void GroceryAdded(GroceryData grocery)
    {
    }
    /// <summary>
    /// Every hook has an empty body here, and a subclass overrides only those its rules need.
    /// </summary>
    public virtual void GroceryBroken(GroceryData grocery)
    {

    }
    public virtual void SpeedBagger(GroceryData grocery)
    {
        
    }
    public virtual void SuperSpeedBagger(GroceryData grocery)
    {
        
    }
    /// <summary>
    /// Called from EndCombo with the finished combo's length as numInRow.
    /// </summary>
    public virtual void DestructionDerby(GroceryData grocery, int numInRow)
    {
        
    }
    public virtual void GroceryBrokenCombo(int numInRow)
    {
        
    }
    public virtual void GroceryBrokenComboEnded(int numInRow)
    {
        
    }
    public virtual void GroceryFellOffConveyor(GroceryData grocery)
    {
        
    }
    public virtual void BagButtonPressed(BagData bag)
    {
        
    }
    public virtual void BagFinished(BagData bag)
    {
        
    }
    public virtual void CustomerFinished(CustomerData customer)
    {

    }
    public virtual void ShiftFinished(CustomerData[] customers)
    {
        
    }
    public virtual void GroupMade(Group madeGroup, float delay)
    {
        
    }
    public virtual void GroceryRemoved(GroceryData grocery)
    {
    }
	
	public virtual void MatchThree(List<BAG_Grocery> matched, int goldMultiplier)
	{
		
	}
	public virtual void MatchFour(List<BAG_Grocery> matched, int goldMultiplier)
	{
		
	}
	public virtual void MatchFive(List<BAG_Grocery> matched, int goldMultiplier)
	{
		
	}
    public virtual void PowerupClearBag(BagData bag)
    {

    }
    #region VFX womp womp
    /// <summary>
    /// These overloads fill in defaults: empty text, no delay and scale 1.
    /// </summary>
    public void ShowGroceryScoreVFX(GroceryData grocery, float scoreValue)
    {
        ShowGroceryScoreVFX(grocery, scoreValue, string.Empty, 0f);
    }
    
    public void ShowGroceryScoreVFX(GroceryData grocery, float scoreValue, string text, float delay)
    {
        ShowGroceryScoreVFX(grocery, scoreValue, text, delay, 1f);
    }
    
    /// <summary>
    /// Uses the owner's collider centre while the grocery still has an owner, and otherwise its
    /// lastPosition.
    /// </summary>
    public void ShowGroceryScoreVFX(GroceryData grocery, float scoreValue, string text, float delay, float scale)
    {
        if(grocery.owner != null)
        {
            ShowScoreVFX(grocery.owner.GetColliderBounds().center, scoreValue, text, delay, scale);
        }
        else
        {
            ShowScoreVFX(grocery.lastPosition, scoreValue, text, delay, scale);
        }
    }
    
    /// <summary>
    /// N0 rounds to whole numbers with culture grouping. Positive and zero values get "+" and
    /// green, negative values red. For example, text "Combo" with 40 gives "Combo\n+40". A value of
    /// 0 shows only the text.
    /// </summary>
    public void ShowScoreVFX(Vector3 position, float scoreValue, string text, float delay, float scale)
    {
        if(Managers.Game.currentShift.gameplayState != GameplayState.RESULTS)
        {
            string textMod = scoreValue.ToString("N0");
            Color color = Color.red;

            if(scoreValue >= 0)
            {
                textMod = "+" + textMod;
                color = Color.green;
            }

            string displayedText;
            if(scoreValue != 0)
            {
                displayedText = text + "\n" + textMod;
            }
            else
            {
                displayedText = text;
            }
            	
            Managers.Gui.CreateTextVFX(TextEffect.PopInTranslateFade, color, displayedText, position, Vector3.up, delay, scale, 1.0f, SpriteText.Anchor_Pos.Middle_Center);
        }
    }
    
    public void ShowBagVFX(float scoreValue, string text)
    {
        ShowBagVFX(scoreValue, text, 0f);
    }
    
    /// <summary>
    /// Shown at the centre of the main camera's viewport, at z -8, always in green with a "+"
    /// prefix.
    /// </summary>
    public void ShowBagVFX(float scoreValue, string text, float delay)
    {
        if(Managers.Game.currentShift.gameplayState != GameplayState.RESULTS)
        {
            Vector3 viewPos = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0.0f));
            viewPos.z = -8f;

            string displayedText = string.Empty;
            if(scoreValue != 0)
            {
                displayedText = text + "\n" + "+" + scoreValue.ToString("N0");
            }
            else
            {
                displayedText = text;
            }
            	
            Managers.Gui.CreateTextVFX(TextEffect.RotateScaleIn, Color.green, displayedText, viewPos, Vector3.zero, delay, 1.1f, 1f, SpriteText.Anchor_Pos.Middle_Center);
        }
    }
    
    /// <summary>
    /// screenPosition is in viewport coordinates (0 to 1 on each axis), and the text drifts upward
    /// by default.
    /// </summary>
    public BAG_TextEffect ShowTextVFX(Vector2 screenPosition, string text, TextEffect effectType, Color textColor, float duration, float scale = 1f, float delay = 0f)
    {
        return ShowTextVFX(screenPosition, text, effectType, textColor, duration, scale, delay, Vector3.up);
    }
    
    public BAG_TextEffect ShowTextVFX(Vector2 screenPosition, string text, TextEffect effectType, Color textColor, float duration, float scale, float delay, Vector3 moveDir)
    {
        return ShowTextVFX(screenPosition, text, effectType, textColor, duration, scale, delay, moveDir, SpriteText.Anchor_Pos.Middle_Center);
    }

    /// <summary>
    /// Destroys the passed effect before creating a new one, so a caller can replace a running
    /// effect by passing its last returned instance.
    /// </summary>
    public BAG_TextEffect ShowTextVFX(Vector2 screenPosition, string text, TextEffect effectType, Color textColor, float duration, float scale, float delay, Vector3 moveDir, SpriteText.Anchor_Pos anchor, BAG_TextEffect textEffectInst)
    {
        if(textEffectInst != null)
            GameObject.Destroy(textEffectInst.gameObject);

        return ShowTextVFX(screenPosition, text, effectType, textColor,  duration, scale, delay, moveDir, anchor);
    }

    /// <summary>
    /// Unlike the other helpers, this one also checks currentShift for null. It returns null when
    /// no effect is created.
    /// </summary>
    public BAG_TextEffect ShowTextVFX(Vector2 screenPosition, string text, TextEffect effectType, Color textColor, float duration, float scale, float delay, Vector3 moveDir, SpriteText.Anchor_Pos anchor)
    {
        if(Managers.Game.currentShift != null && Managers.Game.currentShift.gameplayState != GameplayState.RESULTS)
        {  
            Vector3 viewPos = Camera.main.ViewportToWorldPoint(screenPosition);
            viewPos.z = -4.0f;
            
            return Managers.Gui.CreateTextVFX(effectType, textColor, text, viewPos, moveDir, delay, scale, duration, anchor);
        }
        
        return null;
    }
    
    // Time bonus VFX for all scoring rules is ready to go
    // call ApplyTimeBonusDelay(delay, timeValue, showVfx) inside a scoring rule for the shift it applies to
    // The bonus text will display after the delay and the time value passed
    public void ApplyTimeBonusDelay(float delay, float timeValueSeconds)
    {
        ApplyTimeBonusDelay(delay, timeValueSeconds, true);
    }

    /// <summary>
    /// The coroutine runs on this component, so it stops if the GameObject is deactivated or
    /// destroyed before the delay ends.
    /// </summary>
    public void ApplyTimeBonusDelay(float delay, float timeValueSeconds, bool showVfx)
    {
        StartCoroutine(DoApplyTimeBonusDelay(delay, timeValueSeconds, showVfx));
    }

    IEnumerator DoApplyTimeBonusDelay(float delay, float timeValueSeconds, bool showVFX)
    {
        yield return new WaitForSeconds(delay);

        ApplyTimeBonus(timeValueSeconds, showVFX);
    }

    // behaviour for adding time for score
    public void ApplyTimeBonus(float timeValueSeconds)
    {
        ApplyTimeBonus(timeValueSeconds, true);
    }

    /// <summary>
    /// The frame is looked up by name and cached only once found; until then the lookup repeats on
    /// every call. The text is placed at the frame's bottom-right corner. If no frame is found, the
    /// time is still added but no text appears.
    /// </summary>
    public void ApplyTimeBonus(float timeValueSeconds, bool showVFX)
    {
        if(timerFrameGO == null)
            timerFrameGO = GameObject.Find("TimerBar_Frame");
                
        if(timerFrameGO != null)
        {
            Vector3 endPoint = timerFrameGO.renderer.bounds.min;
            endPoint.x = timerFrameGO.renderer.bounds.max.x;

            ApplyTimeBonus(endPoint, timeValueSeconds, showVFX, SpriteText.Anchor_Pos.Middle_Right);
        }
        else
            ApplyTimeBonus(Vector3.zero, timeValueSeconds, false, SpriteText.Anchor_Pos.Middle_Right);
    }
    GameObject timerFrameGO;
    
    /// <summary>
    /// Unlike ShowGroceryScoreVFX, this has no lastPosition fallback, so grocery.owner must be set.
    /// </summary>
    public void ApplyTimeBonus(GroceryData grocery, float timeValueSeconds, SpriteText.Anchor_Pos anchor)
    {
        ApplyTimeBonus(grocery.owner.GetColliderBounds().center, timeValueSeconds, true, anchor);
    }
    
    // behaviour for time bonus VFX
    void ApplyTimeBonus(Vector3 position, float timeValueSeconds, bool showVFX, SpriteText.Anchor_Pos anchor)
    {
        // The time is added to the first BAG_GoalTimeLimit found, even during RESULTS, where only
        // the text is suppressed.
        BAG_GoalTimeLimit goal = FindObjectOfType(typeof(BAG_GoalTimeLimit)) as BAG_GoalTimeLimit;
        if(goal != null)
        {
            goal.AddTime(timeValueSeconds);
        }
        
        if(Managers.Game.currentShift.gameplayState != GameplayState.RESULTS)
        {
            // For example, 5 gives "+5 " plus the localized seconds label in green. Zero and
            // negative values stay red with no "+".
            string textMod = string.Format("{0} " + LanguageManager.String_TryGetValue("GamePlay.Scoring.Sec"), timeValueSeconds);
            Color color = Color.red;
    
            
            if(timeValueSeconds > 0)
            {
                textMod = "+" + textMod;
                color = Color.green;
            }
            
            if(showVFX)
	            Managers.Gui.CreateTextVFX(TextEffect.PopInTranslateFade, color, textMod, position + Vector3.back * 2f, Vector3.up, 0f, 0.8f, 1.0f, anchor);
        }
    }

    /// <summary>
    /// Each dont-break goal that shows strikes gets WonAStrike once per strike. A count of zero or
    /// less does nothing, and during RESULTS nothing is awarded.
    /// </summary>
    public void ApplyStrikeBonus(int numberOfStrikes)
    {
        if( Managers.Game.currentShift.gameplayState != GameplayState.RESULTS )
        {
            BAG_GoalDontBreakGrocery[] goals = FindObjectsOfType(typeof(BAG_GoalDontBreakGrocery)) as BAG_GoalDontBreakGrocery[];
            foreach(BAG_GoalDontBreakGrocery goal in goals)
            {
                if(goal.showStrikes)
                {
                    for(int j = 0; j < numberOfStrikes; j++)
                    {
                        goal.WonAStrike();
                    }    
                }
            }
        }
        
    }

    #endregion VFX womp womp

    // Score Manipulators
    public float GetScore()
    {
        // The score is stored on the current shift's star goal, so a current shift must exist.
        return Managers.Game.currentShift.starGoal.goalValue;
    }
    
    /// <summary>
    /// Returns the amount applied before clamping. With multiplier 2, +50 adds 100 and returns 100.
    /// A -30 is not multiplied, so with a score of 20 the score clamps to 0 but the method still
    /// returns -30. It returns 0 once updates are blocked.
    /// </summary>
    public float AddToScore(float toAdd)
    {
    	float addedScore = 0;
        if(allowScoreUpdates)
        {
        	addedScore = toAdd;
        	if(addedScore > 0f)
        	{
	            addedScore *= multiplier;
        	}
        	float score = Managers.Game.currentShift.starGoal.goalValue + addedScore;
            score = Mathf.Clamp(score, 0f, Mathf.Infinity);
            Managers.Game.currentShift.starGoal.goalValue = score;
        }
        
        return addedScore;
    }

    /// <summary>
    /// allowScoreUpdates is checked when the delay ends, so a delayed addition that lands after the
    /// shift finishes is dropped.
    /// </summary>
    public void AddToScoreDelay(float scoreValue, float delay)
    {
        StartCoroutine(DoAddToScoreDelay(scoreValue, delay));
    }

    IEnumerator DoAddToScoreDelay(float scoreValue, float delay)
    {
        yield return new WaitForSeconds(delay);

        AddToScore(scoreValue);
    }
}
