/*
 * Counts broken groceries and groceries that fall off the conveyor, of any type or only of the one
 * or two configured types. Once the count passes maxBrokenGroceries, the goal ends as a failure.
 * With showStrikes set, Show builds a row of strike sprites on the HUD, each counted loss animates
 * the next sprite, and WonAStrike gives a loss back and collapses its sprite. The count doubles as
 * the index of the next strike sprite.
 */
using UnityEngine;

[AddComponentMenu("BagIt_Goals/Don't Break Groceries")]
public class BAG_GoalDontBreakGrocery : BAG_Goal {
	public Color glowColor = Color.blue;

	public int maxBrokenGroceries = 0;
	public GroceryType groceryToAvoidBreaking;
	public GroceryType groceryToAvoidBreaking2;
	
	public bool showStrikes = false;
	public bool shouldTargetsGlow;
	
	private int brokenGroceryCount;
	private GameObject strikeContainerGO = null;
	private PackedSprite[] strikes;
	/// <summary>
	/// Kept for GetFailMessage, which puts this grocery's name into the message.
	/// </summary>
	private GroceryData lastBrokenGrocery;
	
	void OnEnable()
	{
		brokenGroceryCount = 0;
		EventManager.AddListener(OnGroceryBroken, EventKind.EventGroceryBroken);
		// Falling off the conveyor is counted the same as breaking, through its own handler.
		EventManager.AddListener(OnGroceryFellOffConveyor, EventKind.EventGroceryFellOffConveyor);
		if(shouldTargetsGlow)
		{
			EventManager.AddListener(OnGrocerySpawned, EventKind.EventGrocerySpawned);
			EventManager.AddListener(OnShiftStarted, EventKind.EventShiftStarted);
		}
	}
	
	void OnDisable()
	{
		EventManager.RemoveListener(OnGroceryBroken, EventKind.EventGroceryBroken);
		EventManager.RemoveListener(OnGroceryFellOffConveyor, EventKind.EventGroceryFellOffConveyor);
		if(shouldTargetsGlow)
		{
			EventManager.RemoveListener(OnGrocerySpawned, EventKind.EventGrocerySpawned);
			EventManager.RemoveListener(OnShiftStarted, EventKind.EventShiftStarted);
		}
	}
	

	void OnGroceryBroken(EventBase evtBase)
	{
		if(groceryToAvoidBreaking == GroceryType.NONE)
		{
			// The strike is recorded before the count rises: with no prior losses, RecordStrike
			// marks strikes[0] and the count then becomes 1.
			RecordStrike();
			lastBrokenGrocery = ((EventGroceryBroken)evtBase).groceryData;
			brokenGroceryCount++;
		}
		else
		{
			EventGroceryBroken grocBrokenEvt = (EventGroceryBroken)evtBase;
			if(grocBrokenEvt.groceryData.groceryType == groceryToAvoidBreaking || grocBrokenEvt.groceryData.groceryType == groceryToAvoidBreaking2)
			{
				RecordStrike();
				lastBrokenGrocery = ((EventGroceryBroken)evtBase).groceryData;
				brokenGroceryCount++;
			}
		}
	}
	
	void OnGroceryFellOffConveyor(EventBase evtBase)
	{
		if(groceryToAvoidBreaking == GroceryType.NONE)
		{
			RecordStrike();
			lastBrokenGrocery = ((EventGroceryFellOffConveyor)evtBase).groceryData;
			brokenGroceryCount++;
		}
		else
		{
			EventGroceryFellOffConveyor grocBrokenEvt = (EventGroceryFellOffConveyor)evtBase;
			if(grocBrokenEvt.groceryData.groceryType == groceryToAvoidBreaking || grocBrokenEvt.groceryData.groceryType == groceryToAvoidBreaking2)
			{
				RecordStrike();
				lastBrokenGrocery = ((EventGroceryFellOffConveyor)evtBase).groceryData;
				brokenGroceryCount++;
			}
		}
	}

	void OnGrocerySpawned(EventBase evtBase)
	{
		BAG_Grocery grocery  = (BAG_Grocery)evtBase.userInfo;
		// Glows every spawned grocery of a target type without checking whether it is broken; with
		// NONE nothing glows.
		if(groceryToAvoidBreaking != GroceryType.NONE)
		{
			if(grocery.groceryData.groceryType == groceryToAvoidBreaking || grocery.groceryData.groceryType == groceryToAvoidBreaking2)
			{
				AddGroceryGlow(grocery);
			}
		}
	}
	
	void OnShiftStarted(EventBase evtBase)
	{
		if(groceryToAvoidBreaking != GroceryType.NONE)
		{
			// Glows every target-type grocery already in the bag at shift start, broken or not.
			var groceries =  Managers.Game.currentShift.bag.bagData.groceries;
			for(int i = 0; i < groceries.Count; ++i)
			{
				if(groceries[i].groceryType == groceryToAvoidBreaking || groceries[i].groceryType == groceryToAvoidBreaking2)
				{
					AddGroceryGlow(groceries[i].owner);
				}
			}
		}
	}
	
	void AddGroceryGlow(BAG_Grocery grocery)
	{
        BAG_ObjectGlow glow = grocery.gameObject.AddComponent<BAG_ObjectGlow>();
        glow.glowColor = glowColor;
        glow.SetGlowingObj(grocery.bodyRenderer);
	}
	
	#region BAG_Goal_Functions
	public override void Show()
	{
		
		base.Show();
		if(showStrikes)
		{
			// The container hangs under the HUD with its local z set to 1, keeping its x and y
			// from the prefab.
			strikeContainerGO = GameObject.Instantiate(Settings.Gui.strikeContainerPrefab) as GameObject;
			strikeContainerGO.transform.parent = BAG_HUD.instance.transform;
			Vector3 localPos = strikeContainerGO.transform.localPosition;
			localPos.z = 1f;
			strikeContainerGO.transform.localPosition = localPos;
			
			// One sprite for each allowed loss plus one for the loss that fails the goal, so
			// maxBrokenGroceries 2 gives three sprites.
			strikes = new PackedSprite[maxBrokenGroceries+1];
			
			float x = 0.6f;
			float z = 0f;
			float delay = 0f;
			// Each sprite pops in from zero scale with a spring over 0.6 s, starting 0.1 s after
			// the previous one. Sprites run left to right with each one 0.1 further toward
			// negative z: three sprites sit at x 0.6, 1.3 and 2.0 with delays 0, 0.1 and 0.2.
			for(int i = 0; i < strikes.Length; ++i)
			{
				Vector3 pos = new Vector3(x,0.6f,z);
				GameObject strikeGO = GameObject.Instantiate(Settings.Gui.strikePrefab) as GameObject;
				strikes[i] = strikeGO.GetComponent<PackedSprite>();
				strikes[i].transform.parent = strikeContainerGO.transform;
				strikes[i].transform.localPosition = pos;
				strikes[i].transform.localScale = Vector3.zero;
				
				AnimateScale.Do(
				strikes[i].gameObject,
				EZAnimation.ANIM_MODE.FromTo,
				Vector3.zero,
				Vector3.one,
				new EZAnimation.Interpolator(EZAnimation.spring),
				0.6f,
				delay,
				null,
				null
				);
				
				x += 0.7f;
				z -= 0.1f;
				delay += 0.1f;
			}
		}
	}
	
	public override void Hide()
	{
		base.Hide();
		// Only the strike sprites are deactivated; the container stays.
		if(showStrikes)
		{
			for(int i = 0; i < strikes.Length; ++i)
			{
				strikes[i].gameObject.SetActiveRecursively(false);
			}
		}
	}
	
	public override bool MedalConditionsMet()
	{
		// The medal holds while losses stay within the limit, and EndConditionsMet is its exact
		// inverse, so with maxBrokenGroceries 0 the first loss ends the goal.
		if(brokenGroceryCount > maxBrokenGroceries)
		{
			return false;
		}
		return true;
	}
	
	public override bool EndConditionsMet()
	{
		if(brokenGroceryCount > maxBrokenGroceries)
		{
			return true;
		}
		return false;
	}
	
	public override GameObject GetMedalIcon() {
		return Settings.Gui.dontBreakMedalPrefab;
	}
	
	public override string GetFailMessage()
	{
		// The key depends on whether a specific type is targeted.
		if(failMessage == string.Empty)
		{
			if(groceryToAvoidBreaking == GroceryType.NONE)
			{
				failMessage = "GamePlay.Goals.DontBreak.Fail";
			}
			else
			{
				failMessage = "GamePlay.Goals.DontBreakName.Fail";
			}
		}
		
		string message = LanguageManager.String_TryGetValue(failMessage);
		// The <GROCERY_NAME> placeholder is filled from the last counted loss.
		message = message.Replace("<GROCERY_NAME>",lastBrokenGrocery.groceryName);
		return message;
	}
	#endregion
	#region Strike_Functions
	public void WonAStrike()
	{
		// Removes one loss but never goes below zero. After the decrement the count points at the
		// sprite of the loss just undone, which UnrecordStrike collapses: from 2 losses,
		// strikes[1] collapses and the count becomes 1.
		if(brokenGroceryCount > 0)
		{
			brokenGroceryCount--;
			UnrecordStrike();
		}
	}
	
	private void RecordStrike()
	{
		// Skips the animation when no strike sprites were built or the count has run past the last
		// sprite.
		if(strikes != null && strikes.Length > brokenGroceryCount && strikes[brokenGroceryCount] != null) 
		{
			
			// The calls play out by their delays: a jump one unit back, a 0.6 s scale-up to 1.5, a
			// rotation shake, a spring back to full scale starting at 0.8 s, and a move one unit
			// forward at 1 s, which leaves the sprite where it started.
			AnimatePosition.Do(
			strikes[brokenGroceryCount].gameObject,
			EZAnimation.ANIM_MODE.By,
			Vector3.back,
			new EZAnimation.Interpolator(EZAnimation.linear),
			0,
			0,
			null,
			null
			);
			
			AnimateScale.Do(
			strikes[brokenGroceryCount].gameObject,
			EZAnimation.ANIM_MODE.FromTo,
			Vector3.one,
			Vector3.one * 1.5f,
			new EZAnimation.Interpolator(EZAnimation.quarticOut),
			0.6f,
			0,
			null,
			null
			);
			
			CrashRotation.Do(
			strikes[brokenGroceryCount].gameObject,
			Vector3.one * 5,
			Vector3.one * 8,
			1,
			0.2f,
			null,
			null
			);
			
			AnimateScale.Do(
			strikes[brokenGroceryCount].gameObject,
			EZAnimation.ANIM_MODE.FromTo,
			Vector3.one * 1.5f,
			Vector3.one,
			new EZAnimation.Interpolator(EZAnimation.spring),
			0.2f,
			0.8f,
			null,
			null
			);
			
			AnimatePosition.Do(
			strikes[brokenGroceryCount].gameObject,
			EZAnimation.ANIM_MODE.By,
			Vector3.forward,
			new EZAnimation.Interpolator(EZAnimation.linear),
			0,
			1,
			null,
			null
			);

			// The sprite's state changes at once, while the animations are still running.
			strikes[brokenGroceryCount].SetState((int)StrikeState.Employee_Mistake);
		}
	}
	
	private void UnrecordStrike()
	{
		if(strikes != null && strikes.Length > brokenGroceryCount && strikes[brokenGroceryCount] != null) 
		{
			Bounds strikeBounds = strikes[brokenGroceryCount].renderer.bounds;
            // The green +1 text appears at the sprite's top-left corner at z -8.
            Vector3 plusOnePos = new Vector3(strikeBounds.min.x, strikeBounds.max.y, -8f);
            Managers.Gui.CreateTextVFX(TextEffect.PopInTranslateFade, Color.green, "+1", plusOnePos, Vector3.up, 0.0f, 1.0f, 1f, SpriteText.Anchor_Pos.Middle_Left);
			strikes[brokenGroceryCount].SetState((int)StrikeState.Collapsed_Strike);
		}
	}
	#endregion
}
