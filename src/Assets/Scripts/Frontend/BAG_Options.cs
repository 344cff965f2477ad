/*
 * Drives an expandable options panel: pressing the main options button fans a set of child buttons
 * out upward and to the right with position and alpha tweens, and pressing it again pulls them
 * back to the panel origin and fades them out. Start builds the optional buttons from prefabs
 * according to social platform, build target and build variant, stacks every button at local zero,
 * makes all child sprites and texts transparent, and switches off buttons the build does not
 * support. Show and Hide share the optionsExpanded flag, so each only acts when the panel is in
 * the opposite state. In Lite builds a separate upsell button slides offscreen while the panel is
 * open and slides back when it closes. Tap handlers send analytics and then open web pages, toggle
 * audio, change game state or restore purchases; feedback and referral taps are throttled by spam
 * protectors that are told when the app resumes.
 */
using UnityEngine;

public class BAG_Options : MonoBehaviour 
{
    /*==========================
     * PUBLIC REFERENCED VARIABLES
     *==========================*/

    public PackedSprite optionsButtonIcon;
    public UIButton soundButton = null;
    public PackedSprite soundToggleIcon = null;
    public UIButton trailerButton = null;
    public PackedSprite trailerIcon = null;
    public UIButton feedbackButton = null;
    public PackedSprite feedbackIcon = null;
    /// <summary>
    /// Created in Start with a one second setting and checked in FeedbackButtonDelegate. It stays
    /// null until Start has run, which is why OnApplicationPause tests it before use.
    /// </summary>
    private ButtonSpamProtector feedbackBSP = null;
    public UIButton referralButton = null;
    public PackedSprite referralIcon = null;
    private ButtonSpamProtector referralBSP = null;
    /// <summary>
    /// Only one of the three social prefabs is instantiated, chosen by
    /// SocialGamingManager.PrimaryPlatform. The other two are never used in that run.
    /// </summary>
    public GameObject gameCenterButtonPrefab = null;
    public GameObject skynetButtonPrefab = null;
    public GameObject openFeintButtonPrefab = null;
    public GameObject achievementsButtonPrefab = null;
    public GameObject purchaseRefreshButtonPrefab = null;

    /* Internal variables for sliding buttons */
    private UIButton socialGamingButton = null;
    /// <summary>
    /// Set only for GameCenter, from the prefab's first child. For SkyNet and OpenFeint it stays
    /// null, so Show and Hide test it before fading.
    /// </summary>
    private PackedSprite socialGamingIcon = null;
    private UIButton achievementsButton = null;
    private PackedSprite achievementsIcon = null;
    private UIButton purchaseRefreshButton = null;
    /// <summary>
    /// Taken from the first child of the purchase refresh prefab. Show and Hide fade it whenever
    /// purchaseRefreshButton exists, so that child must carry a SpriteRoot.
    /// </summary>
    private SpriteRoot purchaseRefreshIcon = null;

    /* Lite upsell button */
	public GameObject liteUpsellButtonPrefab = null;
	/// <summary>
	/// Exists only in Lite builds, because InitLiteUpsellButton is called only then. ShowLiteButton
	/// and HideLiteButton dereference it directly, so they must only be called in Lite builds.
	/// </summary>
	private UIButton3D liteUpsellButton = null;
	private Vector3 liteUpsellShowPos = Vector3.zero;
	private Vector3 liteUpsellHidePos = Vector3.zero;
	/// <summary>
	/// Holds the tween that is currently moving the upsell button. Each Show/HideLiteButton call
	/// stops it first, so a new slide replaces an unfinished one instead of running alongside it.
	/// </summary>
	private AnimatePosition liteUpsellAnim = null;
	
    /* Settings for the sliding buttons */
    private bool useSoundButton = true;
    /// <summary>
    /// Only the trailer, feedback and referral flags are changed, through the Use*Button methods.
    /// Nothing in this class assigns the sound, achievements or social flags, so they keep their
    /// true defaults.
    /// </summary>
    private bool useTrailerButton = true;
    private bool useAchievementsButton = true;
    private bool useSocialGamingButton = true;
    private bool useFeedbackButton = true;
    private bool useReferralButton = true;
	
    /* Data */
    private bool optionsExpanded = false;
    /// <summary>
    /// Filled once in Start. Show unhides each entry every time the panel opens.
    /// </summary>
    private SpriteRoot[] panelSprites = null;

    /*==========================
     * START
     *==========================*/

    private void Start() 
    {
        // These run before the child sprite scan further down. Their instantiated buttons are
        // parented to this transform, so their sprites are picked up by the scan and start
        // transparent as well.
        InitSocialGamingButton();
        InitAchievementsButton();
        InitPurchaseRefreshButton();

        // The trailer icon shows frame 1 for Chinese builds and frame 0 for every other language.
        if (BuildSettings.BuildLanguage == HVBuildLanguage.Chinese)
            trailerIcon.SetState(1);
        else
            trailerIcon.SetState(0);

		trailerButton.SetInputDelegate(TrailerButtonDelegate);
		soundButton.SetInputDelegate(SfxButtonDelegate);
		feedbackButton.SetInputDelegate(FeedbackButtonDelegate);
        referralButton.SetInputDelegate(ReferralButtonDelegate);
        // The protectors are built after the delegates are assigned, but taps cannot arrive before
        // Start returns.
        feedbackBSP = new ButtonSpamProtector(1f, false);
        referralBSP = new ButtonSpamProtector(1f, false);
		// Every button starts at the panel origin. Show tweens them outward from here, and Hide
		// tweens them back to the same spot.
		trailerButton.transform.localPosition = Vector3.zero;
		soundButton.transform.localPosition = Vector3.zero;
		feedbackButton.transform.localPosition = Vector3.zero;
		referralButton.transform.localPosition = Vector3.zero;
		
		if (socialGamingButton != null)
			socialGamingButton.transform.localPosition = Vector3.zero;
		
		if (achievementsButton != null)
			achievementsButton.transform.localPosition = Vector3.zero;

        if (purchaseRefreshButton != null)
            purchaseRefreshButton.transform.localPosition = Vector3.zero;
		
		panelSprites = GetComponentsInChildren<SpriteRoot>();
		for (int i=0; i<panelSprites.Length; i++) {
			// Full transparency keeps the whole panel invisible until Show fades the buttons in.
			panelSprites[i].Color = new Color(1f,1f,1f,0f);
		}

		SpriteText[] panelTexts = GetComponentsInChildren<SpriteText>();
		for (int i=0; i<panelTexts.Length; i++)
			panelTexts[i].Color = new Color(1f,1f,1f,0f);

        // Turning a button off hides it and clears its flag, so Show neither enables nor moves it.
        // Fuhu builds lose trailer and feedback here and lose referral in the next check.
        if (BuildSettings.BuildTarget == HVBuildTarget.Fuhu)
        {
            UseTrailerButton(false);
            UseFeedbackButton(false);
        }

        if (BuildSettings.BuildTarget == HVBuildTarget.Fuhu
         || BuildSettings.BuildTarget == HVBuildTarget.ChinaMobile
         || BuildSettings.BuildTarget == HVBuildTarget.Incross)
        {
            UseReferralButton(false);
        }

        if (BuildSettings.BuildVariant == HVBuildVariant.Lite)
        {
            // This comes after the child sprite scan, and the upsell button is parented beside the
            // panel rather than under it. Its sprites therefore keep their own alpha.
            InitLiteUpsellButton();
        }

        // Start leaves the panel collapsed, so the first options press calls Show.
        optionsExpanded = false;
    }

    private void OnApplicationPause(bool pPaused)
    {
        // Work is done only when the app returns from pause. Both protectors being non-null means
        // Start has already run.
        if(!pPaused)
        {
            if(feedbackBSP != null
            && referralBSP != null)
            {
                feedbackBSP.Event_Resume();
                referralBSP.Event_Resume();
            }
        }
    }
	
    void InitSocialGamingButton() 
    {
        // Platforms other than these three leave socialGamingButton null. Show and Hide then skip
        // it entirely.
        if (SocialGamingManager.PrimaryPlatform == SocialGamingManager.SocialPlatform.GameCenter) 
        {
            GameObject buttonObj = Instantiate(gameCenterButtonPrefab) as GameObject;
            buttonObj.transform.parent = transform;
            this.socialGamingButton = buttonObj.GetComponent<UIButton>();
            // The prefab is expected to hold its icon sprite as child index 0.
            this.socialGamingIcon = buttonObj.transform.GetChild(0).GetComponent<PackedSprite>();
			socialGamingButton.SetInputDelegate(SocialGamingButtonDelegate);
        } 
        else if (SocialGamingManager.PrimaryPlatform == SocialGamingManager.SocialPlatform.SkyNet) 
        {
            GameObject buttonObj = Instantiate(skynetButtonPrefab) as GameObject;
            buttonObj.transform.parent = transform;
            this.socialGamingButton = buttonObj.GetComponent<UIButton>();
            this.socialGamingIcon = null;
			socialGamingButton.SetInputDelegate(SocialGamingButtonDelegate);
        }
        else if (SocialGamingManager.PrimaryPlatform == SocialGamingManager.SocialPlatform.OpenFeint) 
        {
            GameObject buttonObj = Instantiate(openFeintButtonPrefab) as GameObject;
            buttonObj.transform.parent = transform;
            this.socialGamingButton = buttonObj.GetComponent<UIButton>();
            this.socialGamingIcon = null;
			socialGamingButton.SetInputDelegate(SocialGamingButtonDelegate);
        }
    }

    void InitAchievementsButton() 
    {
        // Lite builds get no achievements button. The null field makes Show and Hide skip it.
        if(BuildSettings.BuildVariant != HVBuildVariant.Lite)
        {
	        GameObject buttonObj = Instantiate(achievementsButtonPrefab) as GameObject;
			buttonObj.transform.parent = transform;
            this.achievementsButton = buttonObj.GetComponent<UIButton>();
            this.achievementsIcon = buttonObj.transform.GetChild(0).GetComponent<PackedSprite>();
			achievementsButton.SetInputDelegate(AchievementsButtonDelegate);
        }
    }

	void InitLiteUpsellButton()
	{
		GameObject buttonObj = Instantiate(liteUpsellButtonPrefab) as GameObject;
		Util.SetLayerRecursively(buttonObj, LayerMask.NameToLayer("HUD"));
		liteUpsellButton = buttonObj.GetComponentInChildren<UIButton3D>();
		// The button is moved to the panel's parent and given local position (0, panel y, -2). If
		// the panel sits at y = -3, that gives show (0,-3,-2) and hide (0,-7,-2).
		liteUpsellButton.transform.parent = transform.parent;
		liteUpsellButton.transform.localPosition = new Vector3(0f,transform.localPosition.y, -2f);
		liteUpsellButton.SetInputDelegate(LiteButtonDelegate);

		liteUpsellShowPos = liteUpsellButton.transform.localPosition;
		liteUpsellHidePos = liteUpsellShowPos;
		liteUpsellHidePos.y -= 4f;	// offscreen
		// Moving the button down 4 units makes it start in the hidden spot. ShowLiteButton is what
		// brings it on screen.
		liteUpsellButton.transform.Translate(0f, -4f, 0f);
	}
	
    void InitPurchaseRefreshButton()
    {
        // The purchase restore button is created only for the two Apple targets combined with the
        // GameUnlock or PackUnlock variants.
        if(BuildSettings.BuildTarget == HVBuildTarget.Apple
         ||BuildSettings.BuildTarget == HVBuildTarget.iOSUniversal)
        {
            if(BuildSettings.BuildVariant == HVBuildVariant.GameUnlock
             ||BuildSettings.BuildVariant == HVBuildVariant.PackUnlock)
            {
                GameObject buttonObj = Instantiate(purchaseRefreshButtonPrefab) as GameObject;
                buttonObj.transform.parent = transform;
                this.purchaseRefreshButton = buttonObj.GetComponent<UIButton>();
                this.purchaseRefreshIcon = buttonObj.transform.GetChild(0).GetComponent<SpriteRoot>();
                purchaseRefreshButton.SetInputDelegate(PurchaseRefreshButtonDelegate);
            }
        }
    }
	
	//---------- Sliding Buttons ----------//
	
    void UseTrailerButton(bool pUseButton) 
    {
        // Disables input, hides the button and its icon, and records the flag Show checks. Hide
        // still tweens the button, but it stays hidden.
        useTrailerButton = pUseButton;
		trailerButton.controlIsEnabled = pUseButton;
		trailerButton.Hide(!pUseButton);
		trailerIcon.Hide(!pUseButton);
    }
	
    void UseFeedbackButton(bool pUseButton) 
    {
        useFeedbackButton = pUseButton;
		feedbackButton.controlIsEnabled = pUseButton;
		feedbackButton.Hide(!pUseButton);
		feedbackIcon.Hide(!pUseButton);
    }

    void UseReferralButton(bool pUseButton) 
    {
        useReferralButton = pUseButton;
		referralButton.controlIsEnabled = pUseButton;
		referralButton.Hide(!pUseButton);
		referralIcon.Hide(!pUseButton);
    }
	
    public void Show() 
    {
        if(!optionsExpanded) 
        {
            Managers.Gui.PlayForwardButtonPress();

		    if(BuildSettings.BuildVariant == HVBuildVariant.Lite)
		    {
			    // Sends the upsell button offscreen over half a second, with no delay, while the
			    // panel is open.
			    HideLiteButton(0.5f,0f);
		    }

            // Icon frame 0 means effects are on and frame 1 means muted. This matches what
            // SfxButtonDelegate sets after a tap.
            if (Settings.Audio.sfxEnabled) {
                soundToggleIcon.SetState(0);
            } else {
                soundToggleIcon.SetState(1);
            }
            
            for (int i=0; i<panelSprites.Length; i++) {
                panelSprites[i].Hide(false);
            }

			// Uses By mode, so each Show adds 180 degrees. Hide subtracts the same amount, which
			// keeps the icon's net rotation balanced over open/close pairs.
			AnimateRotation.Do(optionsButtonIcon.gameObject, EZAnimation.ANIM_MODE.By, Vector3.forward * 180f, EZAnimation.linear, 0.2f);

			// Each upward button that is shown takes the current offset and then adds 2.5 for the
			// next one. For a non-Lite GameCenter build with the trailer off, sound lands at 2.5,
			// achievements at 5 and social at 7.5, so skipped buttons leave no gaps.
			float offset = 2.5f;
			if (useSoundButton) {
				soundButton.controlIsEnabled = true;
				AnimatePosition.Do(soundButton.gameObject, EZAnimation.ANIM_MODE.To, Vector3.up * offset, EZAnimation.quadraticOut, 0.2f);
				FadeSpriteAlpha.Do(soundButton, EZAnimation.ANIM_MODE.FromTo, new Color(1f,1f,1f,0f), new Color(1f,1f,1f,1f), EZAnimation.linear, 0.2f);
				FadeSpriteAlpha.Do(soundToggleIcon, EZAnimation.ANIM_MODE.FromTo, new Color(1f,1f,1f,0f), new Color(1f,1f,1f,1f), EZAnimation.linear, 0.2f);
				offset += 2.5f;
			}
			if(useTrailerButton) {
                trailerButton.controlIsEnabled = true;
                AnimatePosition.Do(trailerButton.gameObject, EZAnimation.ANIM_MODE.To, Vector3.up * offset, EZAnimation.quadraticOut, 0.2f);
                FadeSpriteAlpha.Do(trailerButton, EZAnimation.ANIM_MODE.FromTo, new Color(1f,1f,1f,0f), new Color(1f,1f,1f,1f), EZAnimation.linear, 0.2f);
                FadeSpriteAlpha.Do(trailerIcon, EZAnimation.ANIM_MODE.FromTo, new Color(1f,1f,1f,0f), new Color(1f,1f,1f,1f), EZAnimation.linear, 0.2f);
                offset += 2.5f;
			}
			
            if (purchaseRefreshButton != null) {                
                purchaseRefreshButton.controlIsEnabled = true;
                AnimatePosition.Do(purchaseRefreshButton.gameObject, EZAnimation.ANIM_MODE.To, Vector3.up * offset, EZAnimation.quadraticOut, 0.2f);
                FadeSpriteAlpha.Do(purchaseRefreshButton, EZAnimation.ANIM_MODE.FromTo, new Color(1f,1f,1f,0f), new Color(1f,1f,1f,1f), EZAnimation.linear, 0.2f);
                FadeSpriteAlpha.Do(purchaseRefreshIcon, EZAnimation.ANIM_MODE.FromTo, new Color(1f,1f,1f,0f), new Color(1f,1f,1f,1f), EZAnimation.linear, 0.2f);
                offset += 2.5f;
            }
			
            // Achievements needs both the instance and its flag. In Lite builds the instance is
            // null.
            if (achievementsButton != null && useAchievementsButton) {                
                achievementsButton.controlIsEnabled = true;
				AnimatePosition.Do(achievementsButton.gameObject, EZAnimation.ANIM_MODE.To, Vector3.up * offset, EZAnimation.quadraticOut, 0.2f);
				FadeSpriteAlpha.Do(achievementsButton, EZAnimation.ANIM_MODE.FromTo, new Color(1f,1f,1f,0f), new Color(1f,1f,1f,1f), EZAnimation.linear, 0.2f);
				if (achievementsIcon != null)
					FadeSpriteAlpha.Do(achievementsIcon, EZAnimation.ANIM_MODE.FromTo, new Color(1f,1f,1f,0f), new Color(1f,1f,1f,1f), EZAnimation.linear, 0.2f);
				offset += 2.5f;
			}
			
			// Social is placed last and does not bump the offset, because nothing is stacked above
			// it.
			if(socialGamingButton != null && useSocialGamingButton) {				
				socialGamingButton.controlIsEnabled = true;
				AnimatePosition.Do(socialGamingButton.gameObject, EZAnimation.ANIM_MODE.To, Vector3.up * offset, EZAnimation.quadraticOut, 0.2f);
				FadeSpriteAlpha.Do(socialGamingButton, EZAnimation.ANIM_MODE.FromTo, new Color(1f,1f,1f,0f), new Color(1f,1f,1f,1f), EZAnimation.linear, 0.2f);
				if (socialGamingIcon != null)
					FadeSpriteAlpha.Do(socialGamingIcon, EZAnimation.ANIM_MODE.FromTo, new Color(1f,1f,1f,0f), new Color(1f,1f,1f,1f), EZAnimation.linear, 0.2f);
			}
			
			// Feedback and Referral go on the right
			if(useFeedbackButton) {
				feedbackButton.controlIsEnabled = true;
				// The right-hand buttons use fixed distances and ignore the offset. If feedback is
				// off, referral still goes to x = 5, leaving the x = 2.5 slot empty.
				AnimatePosition.Do(feedbackButton.gameObject, EZAnimation.ANIM_MODE.To, Vector3.right * 2.5f, EZAnimation.quadraticOut, 0.2f);
				FadeSpriteAlpha.Do(feedbackButton, EZAnimation.ANIM_MODE.FromTo, new Color(1f,1f,1f,0f), new Color(1f,1f,1f,1f), EZAnimation.linear, 0.2f);
				FadeSpriteAlpha.Do(feedbackIcon, EZAnimation.ANIM_MODE.FromTo, new Color(1f,1f,1f,0f), new Color(1f,1f,1f,1f), EZAnimation.linear, 0.2f);
			}
            if(useReferralButton) {
                referralButton.controlIsEnabled = true;
                AnimatePosition.Do(referralButton.gameObject, EZAnimation.ANIM_MODE.To, Vector3.right * 5f, EZAnimation.quadraticOut, 0.2f);
                FadeSpriteAlpha.Do(referralButton, EZAnimation.ANIM_MODE.FromTo, new Color(1f,1f,1f,0f), new Color(1f,1f,1f,1f), EZAnimation.linear, 0.2f);
                FadeSpriteAlpha.Do(referralIcon, EZAnimation.ANIM_MODE.FromTo, new Color(1f,1f,1f,0f), new Color(1f,1f,1f,1f), EZAnimation.linear, 0.2f);
            }
			
			// The flag is set only after all tweens start. OptionsButtonDelegate reads it to
			// decide whether the next press calls Hide.
			optionsExpanded = true;
        }
    }

    public void Hide() 
    {
        if(optionsExpanded) 
        {
            // Every existing button collapses regardless of its use flag. Disabled ones are
            // already hidden, so tweening them is invisible.
            Managers.Gui.PlayBackwardButtonPress();

		    if(BuildSettings.BuildVariant == HVBuildVariant.Lite)
		    {
			    // Slides the upsell button back on screen over half a second as the panel closes.
			    ShowLiteButton(0.5f, 0f);
		    }

            AnimateRotation.Do(optionsButtonIcon.gameObject, EZAnimation.ANIM_MODE.By, Vector3.back * 180f, EZAnimation.linear, 0.2f);
			
			if (socialGamingButton != null) {
				socialGamingButton.controlIsEnabled = false;
                AnimatePosition.Do(socialGamingButton.gameObject, EZAnimation.ANIM_MODE.To, Vector3.zero, EZAnimation.quadraticOut, 0.2f);
				// Fades from whatever alpha the sprite currently has to zero. A Hide that
				// interrupts a Show's fade-in still ends fully transparent.
				FadeSpriteAlpha.Do(socialGamingButton, EZAnimation.ANIM_MODE.To, new Color(1f,1f,1f,0f), EZAnimation.linear, 0.2f);
				if (socialGamingIcon != null)
					FadeSpriteAlpha.Do(socialGamingIcon, EZAnimation.ANIM_MODE.To, new Color(1f,1f,1f,0f), EZAnimation.linear, 0.2f);
			}
			if (achievementsButton != null) {
				achievementsButton.controlIsEnabled = false;
				AnimatePosition.Do(achievementsButton.gameObject, EZAnimation.ANIM_MODE.To, Vector3.zero, EZAnimation.quadraticOut, 0.2f);
				FadeSpriteAlpha.Do(achievementsButton, EZAnimation.ANIM_MODE.To, new Color(1f,1f,1f,0f), EZAnimation.linear, 0.2f);
				if (achievementsIcon != null)
					FadeSpriteAlpha.Do(achievementsIcon, EZAnimation.ANIM_MODE.To, new Color(1f,1f,1f,0f), EZAnimation.linear, 0.2f);
			}
			if (purchaseRefreshButton != null) {
				purchaseRefreshButton.controlIsEnabled = false;
				AnimatePosition.Do(purchaseRefreshButton.gameObject, EZAnimation.ANIM_MODE.To, Vector3.zero, EZAnimation.quadraticOut, 0.2f);
				FadeSpriteAlpha.Do(purchaseRefreshButton, EZAnimation.ANIM_MODE.To, new Color(1f,1f,1f,0f), EZAnimation.linear, 0.2f);
				FadeSpriteAlpha.Do(purchaseRefreshIcon, EZAnimation.ANIM_MODE.To, new Color(1f,1f,1f,0f), EZAnimation.linear, 0.2f);
			}
			
			// Trailer, sound, referral and feedback are always present, so they need no null
			// checks here.
			trailerButton.controlIsEnabled = false;
            AnimatePosition.Do(trailerButton.gameObject, EZAnimation.ANIM_MODE.To, Vector3.zero, EZAnimation.quadraticOut, 0.2f);
            FadeSpriteAlpha.Do(trailerButton, EZAnimation.ANIM_MODE.To, new Color(1f,1f,1f,0f), EZAnimation.linear, 0.2f);
            FadeSpriteAlpha.Do(trailerIcon, EZAnimation.ANIM_MODE.To, new Color(1f,1f,1f,0f), EZAnimation.linear, 0.2f);
			
			soundButton.controlIsEnabled = false;
            AnimatePosition.Do(soundButton.gameObject, EZAnimation.ANIM_MODE.To, Vector3.zero, EZAnimation.quadraticOut, 0.2f);
            FadeSpriteAlpha.Do(soundButton, EZAnimation.ANIM_MODE.To, new Color(1f,1f,1f,0f), EZAnimation.linear, 0.2f);
            FadeSpriteAlpha.Do(soundToggleIcon, EZAnimation.ANIM_MODE.To, new Color(1f,1f,1f,0f), EZAnimation.linear, 0.2f);
			
			referralButton.controlIsEnabled = false;
            AnimatePosition.Do(referralButton.gameObject, EZAnimation.ANIM_MODE.To, Vector3.zero, EZAnimation.quadraticOut, 0.2f);
            FadeSpriteAlpha.Do(referralButton, EZAnimation.ANIM_MODE.To, new Color(1f,1f,1f,0f), EZAnimation.linear, 0.2f);
            FadeSpriteAlpha.Do(referralIcon, EZAnimation.ANIM_MODE.To, new Color(1f,1f,1f,0f), EZAnimation.linear, 0.2f);
            
			feedbackButton.controlIsEnabled = false;
			AnimatePosition.Do(feedbackButton.gameObject, EZAnimation.ANIM_MODE.To, Vector3.zero, EZAnimation.quadraticOut, 0.2f);
			FadeSpriteAlpha.Do(feedbackButton, EZAnimation.ANIM_MODE.To, new Color(1f,1f,1f,0f), EZAnimation.linear, 0.2f);
			FadeSpriteAlpha.Do(feedbackIcon, EZAnimation.ANIM_MODE.To, new Color(1f,1f,1f,0f), EZAnimation.linear, 0.2f);
			
			// Clearing the flag lets the next options press reopen the panel.
			optionsExpanded = false;
        }
    }

	public void ShowLiteButton(float duration, float delay)
	{
		// Stops any slide still in progress so this call's target is the one that wins.
		if (liteUpsellAnim != null)
		{
			liteUpsellAnim.Stop();
			liteUpsellAnim = null;
		}

		// Zero duration together with zero delay snaps the button to position without a tween and
		// leaves liteUpsellAnim null. Any other combination animates, including a zero duration
		// with a delay.
		if(duration == 0f && delay == 0f)
		{
			liteUpsellButton.transform.localPosition = liteUpsellShowPos;
		}
		else
		{
			liteUpsellAnim = AnimatePosition.Do(liteUpsellButton.gameObject, EZAnimation.ANIM_MODE.To, 
			                                    liteUpsellShowPos, 
			                                    EZAnimation.quadraticOut, 
			                                    duration, delay);
		}
	}
	
	/// <summary>
	/// Mirrors ShowLiteButton but targets the offscreen spot 4 units below the show position.
	/// </summary>
	public void HideLiteButton(float duration, float delay)
	{
		if (liteUpsellAnim != null)
		{
			liteUpsellAnim.Stop();
			liteUpsellAnim = null;
		}

		if(duration == 0f && delay == 0f)
		{
			liteUpsellButton.transform.localPosition = liteUpsellHidePos;
		}
		else
		{
			liteUpsellAnim = AnimatePosition.Do(liteUpsellButton.gameObject, EZAnimation.ANIM_MODE.To, 
			                                    liteUpsellHidePos, 
			                                    EZAnimation.quadraticOut, 
			                                    duration, delay);
		}
	}

    public void OptionsButtonDelegate(ref POINTER_INFO ptr)
    {
        // Reacts on PRESS rather than TAP, so the panel toggles as soon as the pointer goes down.
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
        {
			AnalyticsManager.ButtonEvent_Set(AnalyticsManager.AnalyticsButtonEvent.Options);

            if (optionsExpanded) {
                Hide();
            } else {
                Show();
            }
        }
    }
	
    private void SocialGamingButtonDelegate(ref POINTER_INFO ptr) 
    {
        // Only TAP events act here. Presses and releases without a tap are ignored.
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
			AnalyticsManager.ButtonEvent_Set(AnalyticsManager.AnalyticsButtonEvent.GameCenterMainMenu);
            SocialGamingManager.Dashboard_Show();
        }
    }

    private void AchievementsButtonDelegate(ref POINTER_INFO ptr) 
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            Managers.Gui.PlayForwardButtonPress();
            // Plays the forward press sound and then switches the game into the achievements
            // state.
            Managers.Game.SetState(GameState.ACHIEVEMENTS);
        }
    }
	
    private void TrailerButtonDelegate(ref POINTER_INFO ptr) 
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
			AnalyticsManager.ButtonEvent_Set(AnalyticsManager.AnalyticsButtonEvent.Trailer);
            WWWManager.Trailer_Show();
        }
    }
    
    private void SfxButtonDelegate(ref POINTER_INFO ptr) 
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            // Passes the current enabled state as the mute argument, so a tap while sound is on
            // calls Mute(true) and a tap while muted calls Mute(false). The icon and the analytics
            // event read sfxEnabled again after the call, so both reflect the state Mute leaves.
            bool mute = Settings.Audio.sfxEnabled;
			Managers.Audio.Mute(mute);
            soundToggleIcon.SetState(Settings.Audio.sfxEnabled ? 0 : 1);
			AnalyticsManager.ButtonEvent_Set(Settings.Audio.sfxEnabled ? AnalyticsManager.AnalyticsButtonEvent.SoundOn : AnalyticsManager.AnalyticsButtonEvent.SoundOff);
        }
    }
	
    private void FeedbackButtonDelegate(ref POINTER_INFO ptr) 
    {
        // Evaluation stops at the first failure: a non-tap, a tap inside the protector's time
        // window, or a failed resume check all drop the event before any analytics is sent.
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP
         && feedbackBSP.TimeCheck()
         && feedbackBSP.ResumeCheck())
        {
			AnalyticsManager.ButtonEvent_Set(AnalyticsManager.AnalyticsButtonEvent.FeedbackGeneral);
            WWWManager.Feedback_Show();
        }
    }

    private void ReferralButtonDelegate(ref POINTER_INFO ptr) 
    {
        // Uses the same throttling as feedback, with its own protector, so the two buttons do not
        // block each other.
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP
         && referralBSP.TimeCheck()
         && referralBSP.ResumeCheck())
        {
			AnalyticsManager.ButtonEvent_Set(AnalyticsManager.AnalyticsButtonEvent.Recommend);
            WWWManager.Referral_Show();
        }
    }
	
	private void LiteButtonDelegate(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			// Incross builds show an upsell popup tagged with the main-menu source. Every other
			// target logs that source and links straight to the paid version.
			if(BuildSettings.BuildTarget == HVBuildTarget.Incross)
			{
				PopupCatalog.Popup_Lite_Upsell(AnalyticsManager.AnalyticsLite.MainMenuButton);
			}
			else
			{
				AnalyticsManager.Lite_Set(AnalyticsManager.AnalyticsLite.MainMenuButton);
				LiteManager.LinkToPaidVersion();
			}
		}
	}
	
    private void PurchaseRefreshButtonDelegate(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            // Restores purchases without sending analytics or giving any feedback from this class.
            MoneyManager.RestorePurchases();
        }
    }
}
