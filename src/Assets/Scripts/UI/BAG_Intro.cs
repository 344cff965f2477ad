/*
 * Drives the pre-shift intro screen. Show brings in the panel, fills in the shift name, the mode
 * label and icon, the earned stars, the best score and the medals, then wires the buttons and the
 * Android back button and keeps the caller's continuation. Pressing play hides the screen and runs
 * that continuation. Level select and the back button hide the screen and set the game state
 * straight away. Hide turns input off, fades every child sprite and text over half a second, then
 * moves the panel off screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BAG_Intro : MonoBehaviour
{
	public SpriteText shiftNameLabel;
	public SpriteText shiftNameLabelShadow;
	public SpriteText modeNameLabel;
	public Transform iconPosition; // Move the icon to this position after instantiation.
	
	public PackedSprite[] starSprites;
    public SpriteText scoreLabel;
    public BAG_MedalsUI medalsComponent;
    public Transform headerTransform;
    public UIPanel levelSelectButtonPanel;
    public UIButton levelSelectButton;
    public UIPanel playButtonPanel;
    public UIButton playButton;
	
	private PackedSprite modeIconSprite;
	/// <summary>
	/// Cleared once it runs, so a Show's continuation fires at most once.
	/// </summary>
	private GenericCallback _next; // store the delegate from a Show call to be used in a Hide call
	
	// Show the GUI. The shiftData passed in is the shiftData before any goals are completed.
	public void Show(BAG_StarGoal starGoal, BAG_Goal[] medals, ShiftData startShiftData, GenericCallback pNextDelegate)
	{
		// Turn on this GUI
		UIPanel panel = GetComponent<UIPanel>();
		panel.BringIn();
		PositionUIForScreenWidth();
        // Runs after the width layout, so the ad offsets are added to positions that layout has
        // already set.
        if (AdvertManager.IsDisplayingBanner()) PositionUIForAds();
		// Fade in background
		Managers.Gui.SetPanelOverlay(new Color(.75f, .89f, .93f, .85f));
		
		
		
		// Set display
		if (Managers.Game.currentShift.shiftData != null)
		{
            LanguageLocaliseSpriteTextValue localiseText = shiftNameLabel.GetComponent<LanguageLocaliseSpriteTextValue>();
            localiseText.key = Managers.Game.currentShift.shiftData.name;
            localiseText.Refresh();
            localiseText = shiftNameLabelShadow.GetComponent<LanguageLocaliseSpriteTextValue>();
            localiseText.key = Managers.Game.currentShift.shiftData.name;
            localiseText.Refresh();
		}
		
        LanguageLocaliseSpriteTextValue modeLocaliseText = modeNameLabel.GetComponent<LanguageLocaliseSpriteTextValue>();
		// A pack with exactly one shift counts as endless, whatever the shift type, because this
		// is checked first.
		if (Managers.Game.currentShiftPack != null && Managers.Game.currentShiftPack.shifts != null &&
		    Managers.Game.currentShiftPack.shifts.Count == 1)
		{
            modeLocaliseText.key = "Gameplay.Intro.Pack.Endless";
		}
		else if (Managers.Game.currentShift.GetType() == typeof(BAG_SingleBagMode))
		{
			BAG_SingleBagMode singleBag = Managers.Game.currentShift as BAG_SingleBagMode;
			if (singleBag.puzzleMode == true)
            {
                modeLocaliseText.key = "GamePlay.Intro.Pack.Puzzle";
            }
            else
            {
                modeLocaliseText.key = "GamePlay.Intro.Pack.Standard";
            }
		}
		else if (Managers.Game.currentShift.GetType() == typeof(BAG_RampageMode))
		{
            modeLocaliseText.key = "GamePlay.Intro.Pack.Rampage";
		}
		else if (Managers.Game.currentShift.GetType() == typeof(BAG_MultiBagMode))
		{
            modeLocaliseText.key = "GamePlay.Intro.Pack.Multi";
		}
		else
		{
			// Any other shift type lands here, including subclasses of the modes above, since
			// GetType compares exact types.
			modeLocaliseText.key = "Undefined Mode!";
		}
        modeLocaliseText.Refresh();
		
        GameObject modeIconPrefab = null;
		if (Managers.Game.currentShift != null)
		{
            // Any level type without a case leaves the prefab null, so no icon is made. The three
            // endless-style types share one icon.
            switch (Managers.Game.currentShift.levelType)
			{
			case LevelType.Standard:
                modeIconPrefab = Settings.Gui.standardTypePrefab;
				break;
			case LevelType.Rampage:
                modeIconPrefab = Settings.Gui.rampageTypePrefab;
				break;
			case LevelType.Puzzle:
                modeIconPrefab = Settings.Gui.puzzleTypePrefab;
				break;
			case LevelType.UltimateBagger:
				modeIconPrefab = Settings.Gui.endlessTypePrefab;
				break;
			case LevelType.EndlessRampage:
				modeIconPrefab = Settings.Gui.endlessTypePrefab;
				break;
			case LevelType.PowerSurge:
				modeIconPrefab = Settings.Gui.endlessTypePrefab;
				break;
			}
		}
		if (modeIconPrefab != null)
		{
			GameObject modeIconObject = Instantiate(modeIconPrefab, iconPosition.position, Quaternion.identity) as GameObject;
			modeIconObject.transform.localScale = Vector3.one;
			modeIconObject.transform.parent = transform;
			Util.SetLayerRecursively(modeIconObject, "Overlay");
			
			modeIconSprite = modeIconObject.GetComponent<PackedSprite>();
			// Shrinks the icon to 80% of its size, for example 100x50 becomes 80x40.
			modeIconSprite.SetSize(modeIconSprite.width*.8f, modeIconSprite.height*.8f);
		}

        if (Managers.Game.currentShift.shiftData != null)
        {
            // Lights one star per star earned, so starsEarned must not be more than the number of
            // star sprites.
            for (int i = 0; i < Managers.Game.currentShift.shiftData.starsEarned; ++i)
            {
                starSprites[i].SetState(1);
            }
            if (Managers.Game.currentShift.shiftData.highScore > 0)
            {
                if (Managers.Game.currentShift.scoringRules.starMode == StarMode.TIME)
                {
                    // Time-based shifts show minutes and seconds, so 125 becomes "2:05".
                    // TimeSpan.Minutes leaves out whole hours, so 3700 shows as "1:40".
                    TimeSpan time = TimeSpan.FromSeconds(Managers.Game.currentShift.shiftData.highScore);
                    scoreLabel.Text = string.Format("{0:D1}:{1:D2}", time.Minutes, time.Seconds);
                    
                }
                else
                {
                    // Adds group separators, so 12345 becomes "12,345" in cultures that use a
                    // comma.
                    scoreLabel.Text = string.Format("{0:#,0}", Managers.Game.currentShift.shiftData.highScore);
                }
            }
            else
            {
                scoreLabel.Text = "- - -";
            }

            // Centers the score and stars as one group. It takes the bounds around all of them,
            // puts a new parent at that center, moves them under it, and sets the parent's local x
            // to zero so the group sits on the original parent's center line.
            Bounds bounds = scoreLabel.renderer.bounds;
            for (int i = 0; i < starSprites.Length; ++i)
            {
                bounds.Encapsulate(starSprites[i].renderer.bounds);
            }
            GameObject tempGObj = new GameObject("Centered_Object");
            tempGObj.transform.parent = scoreLabel.transform.parent;
            tempGObj.transform.position = bounds.center;
            for (int i = 0; i < starSprites.Length; ++i)
            {
                starSprites[i].transform.parent = tempGObj.transform;
            }
            scoreLabel.transform.parent = tempGObj.transform;
            Vector3 temp = tempGObj.transform.localPosition;
            temp.x = 0f;
            tempGObj.transform.localPosition = temp;
            
            medalsComponent.Setup(startShiftData);
        }
        
        // Set Button Delegates
        playButton.SetInputDelegate(PlayButtonDelegate);
        levelSelectButton.SetInputDelegate(LevelSelectButtonDelegate);
        AdvertManager.Banner_Show(AdvertManager.BannerAdType.CenterBottom);
        // The Android back button goes to level select, just like the on-screen button.
        DeviceManager.Android_Buttons_Set(GoTo_LevelSelect, null, null);
        Managers.Game.inputActive = true;
        
		// Store the delegate for use later.
		_next = pNextDelegate;
	}
	
	/// <summary>
	/// Input goes off first so nothing can be tapped while the screen fades out.
	/// </summary>
	public IEnumerator Hide()
	{
        Managers.Game.inputActive = false;
		StartCoroutine(Managers.Gui.HidePanelOverlay(.5f));
		
		// Fade Sprites
		SpriteBase[] sprites = GetComponentsInChildren<SpriteBase>();
		for (int i = 0; i < sprites.Length; ++i)
		{
			Color spriteColor = sprites[i].Color;
			spriteColor.a = 0;
			FadeSprite.Do(sprites[i], EZAnimation.ANIM_MODE.To, spriteColor, EZAnimation.linear, 0.5f, 0f, null, null);
		}
		
		// Fade Text
		SpriteText[] texts = GetComponentsInChildren<SpriteText>();
		for (int i = 0; i < texts.Length; ++i)
		{
			Color textColor = texts[i].Color;
			textColor.a = 0;
			FadeText.Do(texts[i], EZAnimation.ANIM_MODE.To, textColor, EZAnimation.linear, 0.5f, 0f, null, null);
		}
		
		yield return new WaitForSeconds(0.5f);
		
		// Move off screen.
		transform.position = new Vector3(-30, 0, -16);
	}
	
    /// <summary>
    /// Hide is started as a coroutine, so the state change here happens while the fade is still
    /// running, not after it.
    /// </summary>
    void GoTo_LevelSelect()
    {
        Managers.Gui.PlayBackwardButtonPress();
        StartCoroutine(Hide());
        AdvertManager.Banner_Hide();
        // For SingleBagMode, go back to Shift Select, else go back to Pack Select.
        if (Managers.Game.currentShift.levelType == LevelType.Standard ||
            Managers.Game.currentShift.levelType == LevelType.Rampage ||
            Managers.Game.currentShift.levelType == LevelType.Puzzle)
        {
            Managers.Game.SetState(GameState.SHIFT_SELECT);
        }
        else
        {
            Managers.Game.SetState(GameState.PACK_SELECT);
        }
    }
    
    /// <summary>
    /// Lines up the two buttons with scene objects found by name, 0.3 units in from each bottom
    /// corner, so those objects must exist in the scene.
    /// </summary>
    private void PositionUIForScreenWidth()
    {
        Vector3 leftSideTop = GameObject.Find("Bottom_Left_Slot1").transform.position;
        Vector3 rightSideTop = GameObject.Find("Bottom_Right_Slot1").transform.position;
        Vector3 temp = levelSelectButtonPanel.transform.localPosition;
        temp.x = leftSideTop.x + 0.3f;
        levelSelectButtonPanel.transform.localPosition = temp;
        temp = headerTransform.localPosition;
        temp.x = -6f;
        headerTransform.localPosition = temp;
        temp = playButtonPanel.transform.localPosition;
        temp.x = rightSideTop.x - 0.3f;
        playButtonPanel.transform.localPosition = temp;
    }
    
    /// <summary>
    /// Lifts the medals by half the ad height and the buttons by 90% of it, and shrinks each to
    /// 90%, to keep them clear of the bottom banner.
    /// </summary>
    private void PositionUIForAds()
    {
        medalsComponent.transform.Translate(0, AdvertManager.adHeight * 0.5f, 0);
        medalsComponent.transform.localScale *= 0.9f;
        levelSelectButtonPanel.transform.localScale *= 0.9f;
        levelSelectButtonPanel.transform.Translate(0, AdvertManager.adHeight * 0.9f, 0);
        playButtonPanel.transform.localScale *= 0.9f;
        playButtonPanel.transform.Translate(0, AdvertManager.adHeight * 0.9f, 0);
    }
    
	public void PlayButtonDelegate(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
            // The button is turned off before hiding, and the continuation is cleared after it
            // runs, so a second tap can't run it again.
            playButton.controlIsEnabled = false;
			Managers.Gui.PlayForwardButtonPress();
			StartCoroutine(Hide());
            AdvertManager.Banner_Hide();
			if (_next != null)
			{
				_next();
				_next = null;
			}
		}
	}
    
    public void LevelSelectButtonDelegate(ref POINTER_INFO ptr)
    {
        // Only a tap acts. Other pointer events are ignored.
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            GoTo_LevelSelect();
        }
    }
}
