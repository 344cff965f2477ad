/*
 * Runs the main menu screen. Awake loads an extra logo prefab, but only on the Calmevan target.
 * Start attaches the button handlers and lays the panels out against the screen anchors, the
 * banner ad and the Lite variant. The Enter and Exit coroutines take the state being left or
 * entered, and that state decides which doors, fades, banner and popups happen. In Blitz builds,
 * Play swaps itself for the Classic and Challenge buttons. The Android escape key opens a quit
 * popup whose handlers reinstall the menu's own handlers when it is dismissed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class BAG_MainMenu : MonoBehaviour
{
	#region Constants

    /// <summary>
    /// The promo can only show on boots whose count is a multiple of this value, such as boot 5, 10
    /// or 15.
    /// </summary>
    private const int SEEDYS_PROMO_BOOT_COUNT = 5;

	#endregion
	
	#region Members
	
    public BAG_Frontend frontend;
	
	public UIPanel playButtonPanel;
	public UIButton playButton;
	
	public UIPanel optionsButtonPanel;
	public UIButton optionsButton;
	
	public UIPanel optionsPanel;
	public BAG_Options optionsScript;
	
	public UIPanel infoButtonPanel;
	public UIButton infoButton;
	
	public SpriteRoot logoSprite;
    public UIButton3D logoButton;
	
	public GameObject languageButtonGO;
	public UIButton3D languageButton;
	public BAG_LanguageSelect languageSelectScript;
	
	public UIButton3D classicButton;
	public UIButton3D challengeButton;
	
	public MainMenuAnim mainMenuAnim;
	
	/// <summary>
	/// Resources path of the logo prefab that Awake loads, and only on the Calmevan target.
	/// </summary>
	public string calmevanLogosPath;
	/// <summary>
	/// Stays null on other targets or when the load fails, so every method that uses it checks for
	/// null first.
	/// </summary>
	private GameObject calmevanLogos;
	#endregion
	
	#region Methods

    /// <summary>
    /// Awake runs before Start, so the logos already exist when PositionUIForScreenWidth places
    /// them.
    /// </summary>
    void Awake()
    {
		if(BuildSettings.BuildTarget == HVBuildTarget.Calmevan)
		{
			GameObject calmevanPrefab;
			calmevanPrefab = Resources.Load(calmevanLogosPath) as GameObject;
			if(calmevanPrefab != null)
			{
				calmevanLogos = Instantiate(calmevanPrefab) as GameObject;
				// Parenting under the menu makes the localPosition set in PositionUIForScreenWidth
				// relative to this object.
				calmevanLogos.transform.parent = transform;
				
				UIButton3D calmevanButton = calmevanLogos.GetComponentInChildren<UIButton3D>();
				// Only the first UIButton3D found under the prefab gets the tap handler.
				if(calmevanButton != null)
					calmevanButton.SetInputDelegate(CyveDexButtonDelegate);
			}
			else
			{
				Debug.LogError("Could not find calmevan logos in Resource folder at " + calmevanLogosPath);	
			}
		}
    }

	// Use this for initialization
	void Start()
	{
		playButton.SetInputDelegate(PlayButtonDelegate);
		optionsButton.SetInputDelegate(optionsScript.OptionsButtonDelegate);
		infoButton.SetInputDelegate(InfoButtonDelegate);
		
		languageButton.SetInputDelegate(languageSelectScript.LanguageSelectButtonDelegate);
		
		// Anchors are placed first because PositionUIForScreenWidth reads the positions of the
		// Bottom_Left_Slot1 and Bottom_Right_Slot1 objects.
		Managers.Gui.PositionScreenAnchors();
		
		PositionUIForScreenWidth();
		
		// Translate is additive, so the ad offset stacks on top of the positions set just above.
		if(AdvertManager.IsDisplayingBanner())
			PositionUIForAds();

        if (BuildSettings.BuildVariant == HVBuildVariant.Lite)
        {
            SpriteText liteFreeLabel = new GameObject("Lite_Text").AddComponent<SpriteText>();
            liteFreeLabel.gameObject.layer = LayerMask.NameToLayer("HUD");
            liteFreeLabel.renderer.material = Managers.EZGUI.defaultFontMaterial;
            liteFreeLabel.SetCharacterSize(1f);
            liteFreeLabel.CharacterSpacing = 1f;
            liteFreeLabel.text = "FREE";
            liteFreeLabel.SetColor(new Color(1f, 0.93f, 0.71f, 1f));
            liteFreeLabel.SetAnchor(SpriteText.Anchor_Pos.Middle_Center);
            liteFreeLabel.SetAlignment(SpriteText.Alignment_Type.Center);
            // Parenting the label to the logo makes it inherit the logo's scale-in animation in
            // Enter_Logo.
            liteFreeLabel.transform.parent = logoSprite.transform;
            liteFreeLabel.transform.localPosition = new Vector3(2.8f, -2.6f, -1f);
            liteFreeLabel.transform.Rotate(0f, 0f, 10f);
            // Set after parenting so the label keeps unit scale relative to the logo.
            liteFreeLabel.transform.localScale = Vector3.one;

            // Overwrites any logoButton set in the inspector, after PositionUIForScreenWidth has
            // already used the earlier value.
            logoButton = logoSprite.GetComponent<UIButton3D>();
            logoButton.SetInputDelegate(LiteUpsellDelegate);
        }
	}
	#endregion
	
	#region Game State

	/// <summary>
	/// Entry coroutine for the menu. The state it came from decides boot analytics, the door and
	/// fade style, sign-in and the promo.
	/// </summary>
	public IEnumerator Enter(GameState fromState)
	{
		if(fromState == GameState.GAME_INIT)
			Managers.Profile.Analytics_RecordBoot();
		
		frontend.panelManager.BringInImmediate(0);
		
		//interior stuff
		classicButton.gameObject.SetActiveRecursively(false);
		challengeButton.gameObject.SetActiveRecursively(false);
		
		//options stuff
		optionsScript.Hide();
		
		//set everything to scale zero
		logoSprite.transform.localScale = Vector3.zero;
		// Everything starts at zero scale so that BringIn and the scale animations grow it from
		// nothing.
		playButtonPanel.transform.localScale = Vector3.zero;
		optionsButtonPanel.transform.localScale = Vector3.zero;
		infoButtonPanel.transform.localScale = Vector3.zero;

		// From boot or achievements, the doors shut instantly and the screen fades in. From pack
		// select, the doors close over one second. Any other state leaves the doors alone.
		if((fromState == GameState.GAME_INIT) || (fromState == GameState.ACHIEVEMENTS))
		{
			frontend.CloseDoors(0f);
			
			// This is the only yield in Enter. On every other path, the whole method runs within
			// the frame it is started in.
			if(fromState == GameState.GAME_INIT)
			    yield return new WaitForSeconds(0.1f);
			
			StartCoroutine(Managers.Gui.FadeIn(1f));
		}
		else if(fromState == GameState.PACK_SELECT)
			frontend.CloseDoors(1f);
		
		Enter_Logo();

		if(BuildSettings.BuildTarget == HVBuildTarget.Calmevan)
			Enter_CalmevanLogos();

		Enter_Play();
		optionsButtonPanel.BringIn();
		infoButtonPanel.BringIn();
		
		languageSelectScript.BringIn();
		
		mainMenuAnim.PlayAnim();

        if (BuildSettings.BuildVariant == HVBuildVariant.Lite)
        {
            // The Lite button is first hidden with zero arguments and then shown with the 0.5 and
            // 1.5 arguments.
            optionsScript.HideLiteButton(0f, 0f);
            optionsScript.ShowLiteButton(0.5f, 1.5f);
        }
		
		AnalyticsManager.State_Set(AnalyticsManager.AnalyticsState.MainMenu);

		AdvertManager.Banner_Show(AdvertManager.BannerAdType.CenterBottom);	

		if(fromState == GameState.GAME_INIT)
			SocialGamingManager.TryAuthenticatePlayer();
		
		AndroidButtons_Set();
		
		#region Promo

		if(BuildSettings.BuildBlitz == HVBuildBlitz.Include)
		{
			// The promo needs the Blitz build, a fresh boot and an empty popup queue, so it never
			// stacks on another popup.
			if(fromState == GameState.GAME_INIT && PopupManager.GetPopupQueueLength() == 0)
			{
				// Example: boot count 10 gives 10 % 5 = 0, so the popup shows if the first frenzy
				// shift has no successful playthroughs. Boot count 7 gives 2, so it is skipped.
				int bootRemainder = (Managers.Profile.Analytics_BootCount() % SEEDYS_PROMO_BOOT_COUNT);
				
				int successfulPlaythroughs = Managers.Game.frenzyPack.shifts[0].successfulPlaythroughs;
				
				if(bootRemainder == 0 && successfulPlaythroughs == 0)
				{
					PopupCatalog.Popup_Seedy_Lite_Upsell();
				}
			}
		}

		#endregion
		
		// Input is switched on last, after every entry animation has been started.
		Managers.Game.inputActive = true;
	}

    /// <summary>
    /// Shared teardown runs first. Only the pack select path animates pieces out and waits.
    /// </summary>
    public IEnumerator Exit(GameState toState)
	{
		optionsScript.Hide();
		languageSelectScript.Dismiss();
		languageSelectScript.HideFlags();
		
		mainMenuAnim.StopAnim();
		
		if(toState == GameState.PACK_SELECT)
		{		
			Exit_Logo();
			
			// In Blitz builds, Play was already dismissed when the mode buttons were shown, so it
			// is the mode buttons that shrink here.
			if(BuildSettings.BuildBlitz != HVBuildBlitz.Include)
				Exit_Play();
			else
				Exit_Modes();

			optionsButtonPanel.Dismiss();
			infoButtonPanel.Dismiss();
            if (BuildSettings.BuildVariant == HVBuildVariant.Lite)
            {
                optionsScript.HideLiteButton(0.5f, 0f);
            }
			
			if(BuildSettings.BuildTarget == HVBuildTarget.Calmevan)
				Exit_CalmevanLogos();
			
			frontend.OpenDoors(1f);
			
			StartCoroutine(Managers.Gui.FadeOut(1f, Color.white));
			// The one-second wait matches the door and fade durations, so the caller resumes once
			// the transition is finished.
			yield return new WaitForSeconds(1f);
		}
		else if(toState == GameState.CREDITS)
		{
			frontend.CloseDoors(0f);
			AdvertManager.Banner_Hide();

            if (BuildSettings.BuildVariant == HVBuildVariant.Lite)
            {
                optionsScript.HideLiteButton(0f, 0f);
            }
		}
		else if(toState == GameState.ACHIEVEMENTS)
		{
			AdvertManager.Banner_Hide();
		}
		
		// Runs for every destination, after its branch and any wait.
		frontend.panelManager.DismissImmediate();
	}

	#endregion
	#region Animations

	#region Logo

	/// <summary>
	/// The logo springs from zero to full scale over 0.6 and fades from clear to white over 0.5,
	/// both after a 0.2 delay.
	/// </summary>
	void Enter_Logo()
	{
		logoSprite.transform.localScale = Vector3.zero;
		logoSprite.SetColor(new Color(1f,1f,1f,0f));
		
		AnimateScale.Do(	logoSprite.gameObject,
							EZAnimation.ANIM_MODE.To,
							Vector3.one,
							EZAnimation.spring,
							0.6f, 0.2f, null, null);
		
		FadeSpriteAlpha.Do(logoSprite,
							EZAnimation.ANIM_MODE.To,
							Color.white,
							EZAnimation.linear,
							0.5f, 0.2f, null, null);
		
	}

	/// <summary>
	/// Shrinks with cubicIn over 0.3 after 0.1, which is quicker than the entry animation.
	/// </summary>
	void Exit_Logo()
	{
        AnimateScale.Do(logoSprite.gameObject,
							EZAnimation.ANIM_MODE.To,
							Vector3.zero,
							EZAnimation.cubicIn,
							0.3f, 0.1f, null, null);
		
        FadeSpriteAlpha.Do(logoSprite,
							EZAnimation.ANIM_MODE.To,
							new Color(1f,1f,1f,0f),
							EZAnimation.linear,
							0.2f, 0.2f, null, null);
	}

	#endregion

	#region Logo Calmevan

	void Enter_CalmevanLogos()
	{
		if(calmevanLogos != null)
		{
			// Each sprite under the logo prefab is made transparent at once and then fades to
			// white.
			SpriteRoot[] sprites = calmevanLogos.GetComponentsInChildren<SpriteRoot>();
			
			for(int i = 0; i < sprites.Length; i++)
			{
				sprites[i].SetColor(new Color(1f,1f,1f,0f));
				
				FadeSpriteAlpha.Do(	sprites[i],
									EZAnimation.ANIM_MODE.To,
									Color.white,
									EZAnimation.linear,
									0.6f, 0.2f, null, null);
			}
		}
	}

	void Exit_CalmevanLogos()
	{
		if(calmevanLogos != null)
		{
			// Only the alpha is faded here. The logo object stays active and keeps its position.
			SpriteRoot[] sprites = calmevanLogos.GetComponentsInChildren<SpriteRoot>();
			
			for(int i = 0; i < sprites.Length; i++)
			{				
			FadeSpriteAlpha.Do(	sprites[i],
								EZAnimation.ANIM_MODE.To,
								new Color(1f,1f,1f,0f),
								EZAnimation.linear,
								0.5f, 0.2f, null, null);
			}
		}
	}

	#endregion

	#region Play

	void Enter_Play()
	{
		playButtonPanel.BringIn();
	}

	void Exit_Play()
	{
        playButtonPanel.Dismiss();		
	}

	#endregion

	#region Modes

	/// <summary>
	/// Runs when Play is tapped in Blitz builds. The buttons are activated, squashed to zero scale
	/// and tilted by -1 degree before they grow in.
	/// </summary>
	void Enter_Modes()
	{	
		classicButton.gameObject.SetActiveRecursively(true);
		challengeButton.gameObject.SetActiveRecursively(true);
		
		//give them the squished 0 scale
		classicButton.transform.localScale = Vector3.zero;
		challengeButton.transform.localScale = Vector3.zero;
		
		//give them a slight tilt before their animate
		classicButton.transform.rotation = Quaternion.Euler(0f, 0f, -1f);
		challengeButton.transform.rotation = Quaternion.Euler(0f, 0f, -1f);
		
		AnimateScale.Do(classicButton.gameObject,
						EZAnimation.ANIM_MODE.To,
						Vector3.one,
						EZAnimation.circOut,
						0.5f, 0f, null,
		                delegate(EZAnimation anim)
		{
			// Once scaling finishes, a ping-pong rotation about the z axis starts on the button
			// and keeps it swaying.
			AnimateRotation.Do(classicButton.gameObject,
							   EZAnimation.ANIM_MODE.By,
							   -Vector3.forward, Vector3.forward,
							   EZAnimation.sinusInOut,
							   -0.6f, 0f, null, null).pingPong = true;
					
		}); 
		
		AnimateScale.Do(challengeButton.gameObject,
						EZAnimation.ANIM_MODE.To,
						Vector3.one,
						EZAnimation.circOut,
						0.5f, 0f, null,
		                delegate (EZAnimation anim)
		{
			AnimateRotation.Do(challengeButton.gameObject,
							   EZAnimation.ANIM_MODE.By,
							   -Vector3.forward, Vector3.forward,
							   EZAnimation.sinusInOut,
							   -0.6f, 0f, null, null).pingPong = true;
		}); 

		// The handlers are attached each time the mode buttons are shown.
		classicButton.SetInputDelegate(ClassicButtonDelegate);
		challengeButton.SetInputDelegate(ChallengeButtonDelegate);
	}

	/// <summary>
	/// Only shrinks the buttons to zero. They stay active until Enter deactivates them on the next
	/// visit.
	/// </summary>
	void Exit_Modes()
	{
		AnimateScale.Do(classicButton.gameObject,
						EZAnimation.ANIM_MODE.To,
						Vector3.zero,
						EZAnimation.circOut,
						0.5f, 0f, null, null);

		AnimateScale.Do(challengeButton.gameObject,
						EZAnimation.ANIM_MODE.To,
						Vector3.zero,
						EZAnimation.circOut,
						0.5f, 0f, null, null);
	}
	#endregion

	#endregion
	#region Screen Width Positioning

	/// <summary>
	/// Places the options and info buttons 0.1 units outside the left and right slot x positions.
	/// The options panel follows the options button, shifted one unit along z.
	/// </summary>
	void PositionUIForScreenWidth()
	{
		Vector3 left = GameObject.Find("Bottom_Left_Slot1").transform.position;
		Vector3 right = GameObject.Find("Bottom_Right_Slot1").transform.position;
		
		//position options button fine
		Vector3 pos = optionsButtonPanel.transform.localPosition;
		pos.x = left.x - 0.1f;
		optionsButtonPanel.transform.localPosition = pos;
		
		//move options panel
		optionsPanel.transform.position = optionsButtonPanel.transform.position + Vector3.forward * 1f;
		
		//position info button so it aligns with bottom right slot
		Vector3 iPos = infoButtonPanel.transform.localPosition;
		iPos.x = right.x + 0.1f;
		infoButtonPanel.transform.localPosition = iPos;
		
		//if languages are enabled, position it accordingly
		if(languageButtonGO.active)
		{
			// Viewport (1,1) maps to the top-right world point, and only its x is used, to push
			// the language button to the right edge.
			Vector3 worldSpaceTopRight = Camera.main.ViewportToWorldPoint(Vector3.one);
			languageButtonGO.transform.position = new Vector3(worldSpaceTopRight.x, languageButtonGO.transform.position.y, languageButtonGO.transform.position.z);
		}
		
		//CalmevanLogo - check to see if the prefab was found
		if(BuildSettings.BuildTarget == HVBuildTarget.Calmevan && calmevanLogos != null)
		{
			//position relative to the top of the screen
			Vector3 worldSpaceTopMid = Camera.main.ViewportToWorldPoint(new Vector3(0.0f,1.0f,0f));
			Vector3 worldSpaceMid = Camera.main.ViewportToWorldPoint(new Vector3(0.5f,0.5f,0f));
			// The offset from the viewport centre to viewport point (0,1), with z forced to -2,
			// becomes the logos' local position.
			Vector3 fp = worldSpaceTopMid - worldSpaceMid;
			fp.z = -2f;
			calmevanLogos.transform.localPosition = fp;
			
			//make space below the logo for calmevan logo
			playButtonPanel.transform.Translate(Vector3.down);
			logoButton.transform.Translate(Vector3.down);
		}
	}
	#endregion
	#region Ad Positioning

	void PositionUIForAds()
	{
		// The logo and play button rise by 30% of the ad height, while the corner buttons and the
		// options panel rise by the full height.
		logoSprite.transform.Translate(0,AdvertManager.adHeight * 0.3f,0,Space.World);
		playButtonPanel.transform.Translate(0,AdvertManager.adHeight * 0.3f,0,Space.World);
		
		optionsButtonPanel.transform.Translate(0,AdvertManager.adHeight,0,Space.World);
		optionsPanel.transform.Translate(0,AdvertManager.adHeight,0,Space.World);
		infoButtonPanel.transform.Translate(0,AdvertManager.adHeight,0,Space.World);
	}
	#endregion
	#region Button Delegates

	/// <summary>
	/// Outside Blitz, Play plays the door sound and goes straight to pack select. In Blitz, it
	/// swaps itself for the mode buttons.
	/// </summary>
	void PlayButtonDelegate(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
            Managers.Gui.PlayForwardButtonPress();
			if(BuildSettings.BuildBlitz != HVBuildBlitz.Include)
			{
				Managers.Audio.PlaySound((AudioClip)ResourceManager.frontendBundle.RetrieveAsset("sfx_frontend_doorsOpen"));
				Managers.Game.SetState(GameState.PACK_SELECT);
			}
			else
			{
				//need to make sure we are in Classic Blitz mode
				Exit_Play();
				Enter_Modes();
			}
		}
	}

	void InfoButtonDelegate(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
            Managers.Gui.PlayForwardButtonPress();
			Managers.Game.SetState(GameState.CREDITS);
		}
	}

    void LiteUpsellDelegate(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            // The lite upsell popup is tagged with the main menu logo as its analytics source.
            PopupCatalog.Popup_Lite_Upsell(AnalyticsManager.AnalyticsLite.MainMenuLogo);
        }
    }

	/// <summary>
	/// Tapping the Calmevan logo opens an external page.
	/// </summary>
	void CyveDexButtonDelegate(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			WWWManager.OpenURL("http://content.partner-store.example/mobile/index.html?gid=bag");
		}
	}

	/// <summary>
	/// Challenge selects the frenzy pack and goes straight to gameplay, skipping pack select.
	/// </summary>
	void ChallengeButtonDelegate(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
            Managers.Gui.PlayForwardButtonPress();
			AnalyticsManager.ButtonEvent_Set(AnalyticsManager.AnalyticsButtonEvent.Challenge);
			
			//set the current shift pack to frenzy pack and go to gameplay
			Managers.Game.currentShiftPack = Managers.Game.frenzyPack;
			Managers.Game.SetState(GameState.GAMEPLAY);
		}
	}

	/// <summary>
	/// Classic goes through pack select, like Play does in non-Blitz builds.
	/// </summary>
	void ClassicButtonDelegate(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			AnalyticsManager.ButtonEvent_Set(AnalyticsManager.AnalyticsButtonEvent.Classic);
			
			Managers.Audio.PlaySound((AudioClip)ResourceManager.frontendBundle.RetrieveAsset("sfx_frontend_doorsOpen"));
            Managers.Game.SetState(GameState.PACK_SELECT);
		}
	}
	#endregion
	
	#region Android

	/// <summary>
	/// Installs the escape handler that opens the quit popup. The menu and back handlers are left
	/// null.
	/// </summary>
	public void AndroidButtons_Set()
	{
		DeviceManager.Android_Buttons_Set(

		//ESC
		delegate()
		{
			PopupManager.PopUp_Show_Generic(LanguageManager.String_TryGetValue("Popup.Quit.Title"),
		    Resources.Load("Common/Icons/ui_popup_icon_quit") as GameObject,
		    Vector3.one, Vector3.zero,
		    LanguageManager.String_TryGetValue("Popup.Quit.Message"),
		    LanguageManager.String_TryGetValue("Popup.Quit.Button.Yes"),
		    LanguageManager.String_TryGetValue("Popup.Quit.Button.No"),
		    null,

		    //Yes Show Delegate
		    delegate(Popup pPopup)
		    {
				pPopup.data = "Quit Pop-Up";

				// While the popup is open, the Android handlers are replaced. Yes closes the
				// popup, and back hides it and then reinstalls this method's handlers.
				DeviceManager.Android_Buttons_Set(

			       //Yes Selected Delegate
			       delegate()
			       {
						// The quit is deferred twice: first until the popup has closed, then until
						// the fade to black ends, when the shutdown flag is set.
						pPopup.__closed = delegate(Popup pPopupClosed)
						{
							//Application Quit
							Managers.Gui.FadeToBlack(delegate(EZAnimation anim)
							{
								Managers.triggerShutDown = true;
							});

						};

						pPopup.Hide();
					},

			       //No Selected Delegate
			       null,

			       //Back Delegate
			       delegate()
			       {
						pPopup.Hide();
						AndroidButtons_Set();

					});

		    },

		    //No Show Delegate
		    null,

		    //Closed Delegate
		    delegate(Popup pPopup)
		    {
				// A close through this path also fades to black and then sets the shutdown flag.
				pPopup.__closed = delegate(Popup pPopupClosed)
				{
					Managers.Gui.FadeToBlack(delegate(EZAnimation anim)
					{
						Managers.triggerShutDown = true;
					});

				};

			},

			//Back Delegate
			delegate(Popup pPopup)
			{
				//Dismiss Pop-Up
				AndroidButtons_Set();
			});

		},
		
		//Menu
		null,
		
		//back for now might want to replace with a double tap later
		null);
	}
	#endregion
}
