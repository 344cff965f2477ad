/*
 * Runs the in-game pause screen. Start fills it once from the current shift with the localised
 * name, mode icon, stars, best score and medals, and wires its buttons. Show and Hide move it on
 * and off screen while toggling the overlay, music volume, ads and the optional OpenFeint button.
 * The resume, restart and level-select paths each drop the touch listener, unpause and hide
 * banners before acting, and any tap not on a UIButton resumes play.
 */
using UnityEngine;
using System;

public class BAG_Paused : MonoBehaviour 
{
	public SpriteText shiftNameLabel;
	public SpriteText shiftNameLabelShadow;
	public Transform iconPosition;
	public PackedSprite[] starSprites;
	public SpriteText scoreLabel;
	public BAG_MedalsUI medalsComponent;
	public Transform headerTransform;
	
	public UIPanel levelSelectButtonPanel;
	public UIButton levelSelectButton;
	
	public UIPanel restartButtonPanel;
	public UIButton restartButton;
	
	public UIPanel playButtonPanel;
	public UIButton playButton;
	
	public GameObject openfeintButtonPrefab;
	
	private PackedSprite modeIconSprite;
	private UIButton openfeintButton;
	
	void Start () 
	{
		if(Managers.Game.currentShift.shiftData != null)
		{
			LanguageLocaliseSpriteTextValue locale = shiftNameLabel.GetComponent<LanguageLocaliseSpriteTextValue>();
			locale.key = Managers.Game.currentShift.shiftData.name;
			locale.Refresh();
			
			locale = shiftNameLabelShadow.GetComponent<LanguageLocaliseSpriteTextValue>();
			locale.key = Managers.Game.currentShift.shiftData.name;
			locale.Refresh();
		}
	
		GameObject iconPrefab = null;
		if(Managers.Game.currentShift != null)
		{
			// The three endless-style modes share one icon prefab, and any level type not listed
			// leaves iconPrefab null, so no icon is made.
			switch(Managers.Game.currentShift.levelType)
			{
			case LevelType.Standard: 
				iconPrefab = Settings.Gui.standardTypePrefab;
				break;
			case LevelType.Rampage: 
				iconPrefab = Settings.Gui.rampageTypePrefab;
				break;
			case LevelType.Puzzle: 
				iconPrefab = Settings.Gui.puzzleTypePrefab;
				break;
			case LevelType.UltimateBagger: 
				iconPrefab = Settings.Gui.endlessTypePrefab;
				break;
			case LevelType.EndlessRampage: 
				iconPrefab = Settings.Gui.endlessTypePrefab;
				break;
			case LevelType.PowerSurge: 
				iconPrefab = Settings.Gui.endlessTypePrefab;
				break;
			}
		}

		if(iconPrefab != null)
		{
			GameObject icon = Instantiate(iconPrefab, iconPosition.position, Quaternion.identity) as GameObject;
			icon.transform.localScale = Vector3.one;
			icon.transform.parent = transform;
			modeIconSprite = icon.GetComponent<PackedSprite>();
			
			Util.SetLayerRecursively(icon, "Overlay");
			
			// Shrinks the icon to 80% of its sprite size, so for example 2.0 by 1.0 becomes 1.6 by
			// 0.8.
			modeIconSprite.SetSize(modeIconSprite.width * 0.8f, modeIconSprite.height * 0.8f);
		}

		if(Managers.Game.currentShift.shiftData != null)
		{
			// Requires starsEarned to be no larger than starSprites.Length. The first starsEarned
			// sprites switch to state 1, and the rest keep their prefab state.
			for(int i = 0; i < Managers.Game.currentShift.shiftData.starsEarned; i++)
			{
				starSprites[i].SetState(1);
			}
			
			if(Managers.Game.currentShift.shiftData.highScore > 0)
			{
				// Time mode shows the seconds as m:ss, so 75 gives 1:15. TimeSpan.Minutes leaves
				// out whole hours, so 3700 gives 1:40. Other modes show a grouped number such as
				// 12,345, and a high score of zero or less shows dashes.
				if(Managers.Game.currentShift.scoringRules.starMode == StarMode.TIME)
				{
					TimeSpan time = TimeSpan.FromSeconds(Managers.Game.currentShift.shiftData.highScore);
					scoreLabel.Text = string.Format("{0:D1}:{1:D2}",
						time.Minutes, time.Seconds);
				}
				else
				{
					scoreLabel.Text = string.Format("{0:#,0}", Managers.Game.currentShift.shiftData.highScore);
				}
			}
			else
			{
				scoreLabel.Text = "- - -";
			}

			// Groups the score and stars under a new parent set at their combined bounds centre
			// minus the panel position. Reparenting keeps world positions, so zeroing the parent's
			// x shifts the whole group: with panel x -30 and centre x -29, the parent sits at 1,
			// moves to 0, and centres the group on -30.
			Bounds bounds = scoreLabel.renderer.bounds;
			
			for(int i = 0; i < starSprites.Length; i++)
			{
				bounds.Encapsulate(starSprites[i].renderer.bounds);
			}
			
			GameObject center = new GameObject("Centered_Object");
			
			center.transform.parent = scoreLabel.transform.parent;
			center.transform.position = bounds.center - transform.position;
			
			for(int i = 0; i < starSprites.Length; i++)
			{
				starSprites[i].transform.parent = center.transform;
			}
			scoreLabel.transform.parent = center.transform;
			
			Vector3 pos = center.transform.position;
			pos.x = 0f;
			center.transform.position = pos;

			medalsComponent.Setup(Managers.Game.currentShift.shiftData);
		}
		
		if(SocialGamingManager.IsSocialPlatformAvailable(SocialGamingManager.SocialPlatform.OpenFeint))
		{
			// The button is not parented to this panel, so Show and Hide toggle it themselves. It
			// sits 0.3 up and right of the top-right slot, at the panel's depth, and starts
			// hidden.
			GameObject newOFButton = Instantiate(openfeintButtonPrefab) as GameObject;
			openfeintButton = newOFButton.GetComponent<UIButton>();
			
			newOFButton.transform.position = transform.position;
			
			Vector3 pos = GameObject.Find("Top_Right_Slot1").transform.position;
			pos.z = transform.position.z;
			
			pos.x += 0.3f;			 
			pos.y += 0.3f;
			
			newOFButton.transform.position = pos;
			
	        openfeintButton.SetInputDelegate(OpenFeintButtonDelegate);
	        openfeintButton.Hide(true);
		}
		
		playButton.SetInputDelegate(PlayButtonDelegate);
		restartButton.SetInputDelegate(RestartButtonDelegate);		
		levelSelectButton.SetInputDelegate(LevelSelectButtonDelegate);
	}
	
	////////////////////
	#region Functions
	////////////////////
	public void Show()
	{
		AdvertManager.Banner_Show(AdvertManager.BannerAdType.CenterBottom);
		// Hands the Android buttons to LevelSelect and Resume and adds the full-screen touch
		// listener. Only Resume, Restart and LevelSelect remove that listener; Hide does not.
		DeviceManager.Android_Buttons_Set(LevelSelect, null, Resume);
		Managers.EZGUI.AddMouseTouchPtrListener(OnTouchDelegate);
		
		Managers.Gui.SetPanelOverlay(new Color(0.0f, 0.0f, 0.0f, 0.8f));
		
		// x 0 is the on-screen spot, and Hide parks the panel at x -30 at the same depth.
		transform.position = new Vector3(0.0f, 0.0f, -16.0f);
		
		// Show the OpenFeint dashboard availabilty button
		if(SocialGamingManager.IsSocialPlatformAvailable(SocialGamingManager.SocialPlatform.OpenFeint))
		{
			openfeintButton.Hide(false);
		}
		
		Managers.Audio.SetMusicVolume(0.2f);

		if(BuildSettings.BuildVariant == HVBuildVariant.Lite)
		{
			LiteManager.Banner_Show(false, LiteManager.LiteBannerDelegate_Pause);
		}
	}
	
	public void Hide()
	{
		Managers.Game.currentShift.AndroidButtons_Set();
		
		Managers.Gui.SetPanelOverlay(Color.clear);
		
		transform.position = new Vector3(-30.0f, 0.0f, -16.0f);

		// Hide the OpenFeint dashboard availabilty button
		if(SocialGamingManager.IsSocialPlatformAvailable(SocialGamingManager.SocialPlatform.OpenFeint))
		{
			openfeintButton.Hide(true);
		}
		
		Managers.Audio.SetMusicVolume(1f);
	}
	
	/// <summary>
	/// Resume is the only exit that calls Hide; Restart and LevelSelect turn off game input
	/// instead.
	/// </summary>
	private void Resume()
	{
		Managers.Game.currentShift.AndroidButtons_Set();
		
		Managers.Gui.PlayForwardButtonPress();
		
		Managers.EZGUI.RemoveMouseTouchPtrListener(OnTouchDelegate);
		Managers.Game.UnpauseGame();
		
		AdvertManager.Banner_Hide();
		
		if(BuildSettings.BuildVariant == HVBuildVariant.Lite)
		{
			LiteManager.Banner_Hide(false);
		}
		
		Hide();
	}

	public void Restart()
	{
		Managers.Game.inputActive = false;
		Managers.Gui.PlayForwardButtonPress();
		
		Managers.EZGUI.RemoveMouseTouchPtrListener(OnTouchDelegate);
		Managers.Game.UnpauseGame();
		
		AdvertManager.Banner_Hide();
		
		if(BuildSettings.BuildVariant == HVBuildVariant.Lite)
		{
			LiteManager.Banner_Hide(false);
		}
		
		Managers.Game.ResetLevel();
	}

	private void LevelSelect()
	{
		Managers.Game.inputActive = false;
		Managers.Gui.PlayBackwardButtonPress();
		
		Managers.EZGUI.RemoveMouseTouchPtrListener(OnTouchDelegate);
		Managers.Game.UnpauseGame();
		
		AdvertManager.Banner_Hide();
		
		if(BuildSettings.BuildVariant == HVBuildVariant.Lite)
		{
			LiteManager.Banner_Hide(false);
		}
		
		// Standard, Rampage and Puzzle return to shift selection, and every other level type goes
		// to pack selection.
		if(
			Managers.Game.currentShift.levelType == LevelType.Standard ||
			Managers.Game.currentShift.levelType == LevelType.Rampage ||
			Managers.Game.currentShift.levelType == LevelType.Puzzle
		)
		{
			Managers.Game.SetState(GameState.SHIFT_SELECT);
		}
		else
		{
			Managers.Game.SetState(GameState.PACK_SELECT);
		}
	}
	#endregion
	
	////////////////////
	#region Callbacks
	////////////////////
	private void OnTouchDelegate(POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.TAP:
			// GetType checks the exact type, so a tap on nothing, or on any object that is not
			// exactly a UIButton, including a subclass, resumes play. Taps on the real buttons are
			// left to their own delegates.
			if((ptr.targetObj == null) ||
				(ptr.targetObj.GetType() != typeof(UIButton)))
			{
				PlayButtonDelegate(ref ptr);
			}
			break;
		}
	}

	/// <summary>
	/// Each button delegate acts only on TAP, logs its analytics event, then runs its action;
	/// OnTouchDelegate calls this one directly.
	/// </summary>
	public void PlayButtonDelegate(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			AnalyticsManager.ButtonEvent_Set(AnalyticsManager.AnalyticsButtonEvent.LevelPauseResume);
			Resume();
		}
	}

	public void LevelSelectButtonDelegate(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			AnalyticsManager.ButtonEvent_Set(AnalyticsManager.AnalyticsButtonEvent.LevelPauseLevels);
			LevelSelect();
		}
	}
	
	public void RestartButtonDelegate(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			AnalyticsManager.ButtonEvent_Set(AnalyticsManager.AnalyticsButtonEvent.LevelPauseRestart);
			Restart();
		}
	}
	
	public void OpenFeintButtonDelegate(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			SocialGamingManager.Dashboard_Show();
		}
	}
	#endregion
}
