/*
 * Drives the game's Mobclix bottom banner and full-screen interstitial ads through static state
 * that every method shares. Init must run first: it records the device model, starts Mobclix,
 * hooks the ad-loaded event and, unless the purchased unlock is active, places the banner and
 * requests the first interstitial. Update is expected to be called regularly to count down the
 * interstitial cooldown and, after a display attempt, to re-request a new interstitial a few calls
 * later. Banner visibility lives in one state value that the interrupt, resume, app-resume,
 * orientation and iAd handlers read before calling into Mobclix.
 */
using UnityEngine;
using System.Collections;

public class AdvertManager
{
#region Member Variables
	public enum AdProvider { None = 0, Mobclix, iAd }
	public enum BannerAdType { CenterBottom = 0 }
	public enum BannerAdState { Hidden = 0, Interrupted, Visible }
	
	private const string MOBCLIX_APP_ID = "YOUR_MOBCLIX_APP_ID";
	
	/// <summary>
	/// Seconds between banner refreshes, handed to Mobclix in Init.
	/// </summary>
	private const float AD_REFRESH_RATE = 30f;
	/// <summary>
	/// Cooldown in seconds placed on interstitialTimer after each successful full-screen display;
	/// Interstitial_ShouldShow refuses while any of it remains.
	/// </summary>
	private const float INTERSTITIAL_INTERVAL = 120f;
	
	private const float IAD_REQUEST_INTERVAL = 5f;
	
	/// <summary>
	/// Counts Update calls, not seconds: Interstitial_Show sets it to 5, so the new request goes
	/// out on the fifth Update after a display attempt.
	/// </summary>
	private static int 		requestNewInterstitialTimer = 0;
	
	/// <summary>
	/// Null until Init runs, and it stays null when the model is not recognized; null is not iPad,
	/// so interstitial requests still go out in that case.
	/// </summary>
	private static DeviceHelper.IOSDevice? oDevice = null;
	/// <summary>
	/// Interrupted marks a banner that was visible and should come back on Banner_Resume or app
	/// resume; Hidden means it stays off.
	/// </summary>
	private static BannerAdState centerBottomAdState = BannerAdState.Hidden;
	
	private static bool justDisplayedInterstitial;
	
	/// <summary>
	/// Wall-clock time of the previous Update, so the cooldown is measured with System.DateTime
	/// rather than frame time.
	/// </summary>
	private static System.DateTime prevTime;
	private static float interstitialTimer = 0;

	/// <summary>
	/// World-space height the banner covers, set in Banner_CenterBottom_Init from the device's
	/// pixel height; it stays 0 when no branch sets it.
	/// </summary>
	public static float adHeight = 0f;

	private static bool DEBUG = true;
	
	// We do not want to display an interstitial ad as soon as the app starts, so we skip the first one. :)
	private static bool skipFirstInterstitial = true;
	#endregion
	
	/// <summary>
	/// Mobclix is started and the load event hooked before the unlock check, so they are set up for
	/// unlocked games too; only banner creation and the first request are skipped.
	/// </summary>
	public static void Init()
	{
		if(DEBUG){ Util.Log("AdManager: Initializing the Ad Service."); }

		oDevice = DeviceHelper.IOSDevice_Get();

		MobclixBinding.start(MOBCLIX_APP_ID);
		MobclixBinding.setRefreshTime(AD_REFRESH_RATE);
		MobclixManager.adViewDidReceiveAdEvent += Event_MobClix_AdDidLoad;
		// Seeding prevTime here keeps the first Update delta small instead of measuring from the
		// default DateTime.MinValue.
		prevTime = System.DateTime.Now;

		// Disable advertising; HideVsHackers is unlocked!
		if(BuildSettings.BuildVariant == HVBuildVariant.GameUnlock && Managers.Profile.IAP_GameUnlock_Unlocked_Get())
		{
			if(DEBUG){ Util.Log("AdManager: Game is purchased and unlocked; not initializing advertising."); }
			return;
		}

		Banner_CenterBottom_Init();

		Interstitial_Request();
	}
	
	/// <summary>
	/// Removes the banner views in Mobclix builds; other builds do nothing here.
	/// </summary>
	public static void Dispose()
	{
		if(BuildSettings.BuildAdvertising == HVBuildAdvertising.MobClix)
		{
			AdBinding.destroyAdBanner();
			MobclixBinding.hideBanner(true);
		}
	}
	
	public static void Update()
	{
		// Example: if 0.016 s passed since the last call, interstitialTimer drops by 0.016; once
		// it reaches zero or below it is no longer decremented.
		float delta = (float)System.DateTime.Now.Subtract(prevTime).TotalSeconds;
		prevTime = System.DateTime.Now;

		if(interstitialTimer > 0)
		{
			interstitialTimer -= delta;
		}

		if(justDisplayedInterstitial)
		{
			requestNewInterstitialTimer -= 1;

			if(requestNewInterstitialTimer <= 0)
			{
				Interstitial_Request();
				// Cleared after the request so the countdown fires only once per display attempt.
				justDisplayedInterstitial = false;
			}
		}
	}
	
	//	BANNER ADVERTISEMENT METHODS
	//	------------------------------------------
	public static void Banner_Show(BannerAdType pType)
	{
		// An unlocked game also forces the banner hidden, so callers may call Banner_Show without
		// checking the purchase themselves.
		if(BuildSettings.BuildVariant == HVBuildVariant.GameUnlock && Managers.Profile.IAP_GameUnlock_Unlocked_Get())
		{
			if(DEBUG){ Util.Log("AdManager: Attempting to show an ad in an unlocked version of the game - aborting..."); }
			Banner_Hide();
			return;
		}
		
		#region Mobclix Based Advertising
		if(BuildSettings.BuildAdvertising == HVBuildAdvertising.MobClix)
		{
			switch(pType)
			{
				case BannerAdType.CenterBottom:
					// The state is set before the native call so Event_MobClix_AdDidLoad does not
					// re-hide the banner being shown.
					centerBottomAdState = BannerAdState.Visible;
					Banner_CenterBottom_Show();
					break;
			}
		}
		#endregion
	}
	
	// CENTER BOTTOM BANNER AD
	//	---------------------------
	private static void Banner_CenterBottom_Show()
	{
		if(DEBUG){ Util.Log("AdManager: Showing Banner Ads at Bottom Center."); }
		MobclixBinding.showBanner();
	}

	public static void Banner_Hide()
	{
		if(BuildSettings.BuildAdvertising == HVBuildAdvertising.MobClix)
		{
			if(DEBUG){ Util.Log("AdManager: Hiding Banner Ads at Bottom Center."); }
			MobclixBinding.hideBanner(false);
			centerBottomAdState = BannerAdState.Hidden;
		}
	}

	public static void Banner_Interrupt()
	{
		Banner_Hide();
		// Must follow Banner_Hide, which sets Hidden in Mobclix builds; in the reverse order the
		// state would end as Hidden and Banner_Resume would do nothing.
		centerBottomAdState = BannerAdState.Interrupted;
	}

	public static void Banner_Resume()
	{
		// Only an interrupted banner is restored; one hidden on purpose stays hidden.
		if(centerBottomAdState == BannerAdState.Interrupted)
		{
			Banner_Show(BannerAdType.CenterBottom);
		}
	}

	/// <summary>
	/// Places the banner in screen pixels per device model, centring a 728- or 320-pixel width on
	/// half or a quarter of the screen width. Example: an iPhone 3GS with a 320-pixel-wide screen
	/// gets adX = 160 - 160 = 0 and adY = height - 50, so the banner sits at the bottom edge.
	/// </summary>
	private static void Banner_CenterBottom_Init()
	{
		float adX = 0;
		float adY = 0;
		MobclixBannerType adType = MobclixBannerType.BannerNormal;
		if(oDevice != null)
		{
			if(oDevice == DeviceHelper.IOSDevice.iPad)
			{
				if(DEBUG){ Util.Log("AdManager: Creating Mobclix Surface for iPad 1 & 2."); }
				adX = (Screen.width * 0.5f) - (728f * 0.5f);
				adY = Screen.height - 90f;
				adType = MobclixBannerType.LargeBannerPortrait;

				// Here adHeight depends on the build target; for any other target it keeps its
				// previous value.
				if(BuildSettings.BuildTarget == HVBuildTarget.iOSv1Providence){	adHeight = PixelHeightToWorldHeight(50f); }
				else if(BuildSettings.BuildTarget == HVBuildTarget.iOSUniversal){	adHeight = PixelHeightToWorldHeight(90f); }
			}
			else if(oDevice == DeviceHelper.IOSDevice.iPad3)
			{
				if(DEBUG){ Util.Log("AdManager: Creating Mobclix Surface for iPad 3."); }
				adX = (Screen.width * 0.25f) - (728f * 0.5f);
				adY = (Screen.height * 0.5f) - 90f;
				adType = MobclixBannerType.LargeBannerPortrait;

				if(BuildSettings.BuildTarget == HVBuildTarget.iOSv1Providence){	adHeight = PixelHeightToWorldHeight(100f); }
				else if(BuildSettings.BuildTarget == HVBuildTarget.iOSUniversal){	adHeight = PixelHeightToWorldHeight(180f); }
			}
			else if(oDevice == DeviceHelper.IOSDevice.iPhone3GS)
			{
				if(DEBUG){ Util.Log("AdManager: Creating Mobclix Surface for iPhone 3GS."); }
				adX = (Screen.width * 0.5f) - (320f * 0.5f);
				adY = Screen.height - 50f;
				adType = MobclixBannerType.BannerNormal;

				adHeight = PixelHeightToWorldHeight(50f);
			}
			else if(oDevice == DeviceHelper.IOSDevice.iPhone4)
			{
				if(DEBUG){ Util.Log("AdManager: Creating Mobclix Surface for iPhone 4+."); }
				adX = (Screen.width * 0.25f) - (320f * 0.5f);
				adY = (Screen.height * 0.5f) - 50f;
				adType = MobclixBannerType.BannerNormal;

				adHeight = PixelHeightToWorldHeight(100f);
			}
		}
		else if(Application.isEditor)
		{
			// In the editor no position is computed, so createBanner receives (0, 0) with the
			// normal type while adHeight still reserves 100 pixels.
			adHeight = PixelHeightToWorldHeight(100f);

		}
		else { Debug.LogError("Device not recognized! Can't place advertisements accurately."); }
		
		MobclixBinding.createBanner( adType, adX, adY );
		// The banner is created hidden and appears only on a later Banner_Show.
		MobclixBinding.hideBanner(false);
		centerBottomAdState = BannerAdState.Hidden;
	}
	
	//	INTERSTITIAL ADVERTISEMENT METHODS
	//	------------------------------------------
	
	public static void Interstitial_Request()
	{
		if(BuildSettings.BuildVariant == HVBuildVariant.GameUnlock && Managers.Profile.IAP_GameUnlock_Unlocked_Get())
		{
			if(DEBUG){ Util.Log("AdManager: Aborting interstitial request; game is unlocked."); }
			return;
		}
		if(BuildSettings.BuildAdvertising == HVBuildAdvertising.MobClix)
		{
			#pragma warning disable 665
			if(DEBUG){ Util.Log("AdManager: Requesting an interstitial ad from Mobclix."); }
			// Only the iPad 1 & 2 model is skipped; iPad 3 and unrecognized devices still request.
			if(oDevice != DeviceHelper.IOSDevice.iPad) { MobclixBinding.requestFullScreenAd(); }
			else if(DEBUG){ Util.Log("AdManager: Skipping interstitial Ad request; Mobclix doesn't support ads on iPad."); }
			#pragma warning restore 665
		}
	}
	
	/// <summary>
	/// Checks run in order, so the one-time skip of the first interstitial is used up even when no
	/// ad is loaded, and it also zeroes the cooldown.
	/// </summary>
	private static bool Interstitial_ShouldShow()
	{
		if(BuildSettings.BuildVariant == HVBuildVariant.GameUnlock && Managers.Profile.IAP_GameUnlock_Unlocked_Get() == true)
		{
			return false;
		}
		
		if(BuildSettings.BuildAdvertising != HVBuildAdvertising.MobClix)
		{
			return false;
		}
		
		// If it's our first interstitial this session, skip it.
		if(skipFirstInterstitial == true)
		{
			skipFirstInterstitial = false;
			interstitialTimer = 0;
			if(DEBUG){ Util.Log("AdManager: Skipping first interstitial."); }
			return false;
		}
		
		// Has enough time passed to display the next ad?
		if(interstitialTimer > 0)
		{
			if(DEBUG){ Util.Log("AdManager: Interstitial timer has not expired.  There are still "+ interstitialTimer +" seconds before the next ad can be displayed."); }
			return false;
		}
		
		// Are interstitials ready to display?
		if(AdBinding.isInterstitalLoaded() == false && MobclixBinding.isFullScreenAdReady() == false)
		{
			if(DEBUG){ Util.Log("AdManager: Interstitials are not ready to display."); }
			return false;
		}
		
		// Otherwise, it's ok to display an interstitial ad!
		return true;
	}
	
	/// <summary>
	/// Meant to run as a Unity coroutine: when allowed, it loads a dedicated scene, waits for
	/// loading to end plus 0.3 s, then displays the ad over it; otherwise it only issues a fresh
	/// request.
	/// </summary>
	public static IEnumerator Interstitial_Show_Coroutine()
	{
		if(BuildSettings.BuildVariant == HVBuildVariant.GameUnlock && Managers.Profile.IAP_GameUnlock_Unlocked_Get() == true)
		{
			yield break;
		}
		
		if(Interstitial_ShouldShow() == true)
		{
			// Load the level that we want to position the ad over;
			Application.LoadLevel("lvl_interstitial");
			
			// Wait for the level to complete loading
			while(Application.isLoadingLevel == true)
			{
				yield return null;
			}
			
			// Continue to wait during load transitions
			yield return new WaitForSeconds(0.3f);
			
			// Show the ad (assuming that it's still cached.)
			Interstitial_Show();
		}
		else
		{
			// We didn't make the interstitial ad due to a time constraint
			//	We need to begin requesting a new interstitial.
			Interstitial_Request();
		}
	}
	
	/// <summary>
	/// Only Mobclix readiness is checked here; on success the 120 s cooldown starts and a visible
	/// banner becomes Interrupted so Banner_Resume can restore it.
	/// </summary>
	private static void Interstitial_Show()
	{
		bool didDisplayInterstitial = false;
		
		if( MobclixBinding.isFullScreenAdReady() )
		{
			if(DEBUG){ Util.Log("AdManager: Displaying an interstitial ad from Mobclix."); }
			MobclixBinding.displayFullScreenAd();
			didDisplayInterstitial = true;
		}
		
		if(didDisplayInterstitial == true)
		{
			interstitialTimer = INTERSTITIAL_INTERVAL;
			
			if(centerBottomAdState == BannerAdState.Visible)
			{
				MobclixBinding.hideBanner(false);
				centerBottomAdState = BannerAdState.Interrupted;
			}
		}
		else
		{
			if(DEBUG){ Util.Log("AdManager: Could not display an interstitial ad.  Both Mobclix and iAd report that no interstitial ads are loaded and ready to be displayed."); }
		}

		// Set whether or not an ad appeared, so Update re-requests five calls later either way.
		justDisplayedInterstitial = true;
		requestNewInterstitialTimer = 5;
	}
	
	/// <summary>
	/// Reports whether banners are enabled for this build and player, not whether one is on screen;
	/// centerBottomAdState is not consulted.
	/// </summary>
	public static bool IsDisplayingBanner()
	{
		#region Mobclix Specific Advertising
		if(BuildSettings.BuildAdvertising == HVBuildAdvertising.MobClix)
		{
			if(BuildSettings.BuildVariant == HVBuildVariant.GameUnlock && Managers.Profile.IAP_GameUnlock_Unlocked_Get() == true)
			{
				return false;
			}
			return true;
		}
		#endregion
		
		return false;
	}

	/// <summary>
	/// Projects screen points at y = 0 and y = pixelHeight through the main camera and returns
	/// their vertical distance, so Camera.main must exist. Example: an orthographic camera of size
	/// 5 on a 960-pixel-high screen spans 10 units, so 100 pixels gives 100 * 10 / 960 ≈ 1.04.
	/// </summary>
	public static float PixelHeightToWorldHeight(float pixelHeight)
	{
		Vector3 point = UnityEngine.Camera.main.ScreenToWorldPoint(Vector3.zero);
		Vector3 pointMax = UnityEngine.Camera.main.ScreenToWorldPoint(new Vector3(0f, pixelHeight, 0f));
		return Mathf.Abs( pointMax.y - point.y );
	}
	
	/// <summary>
	/// Event that listens to when the app suspends
	/// </summary>
	public static void Event_App_Suspend()
	{
	}
	
	/// <summary>
	/// Event that listens to when the app resumes
	/// </summary>
	public static void Event_App_Resume()
	{
		// Hiding then showing re-attaches the banner after a resume; an Interrupted banner comes
		// back as Visible too.
		if(centerBottomAdState == BannerAdState.Visible || centerBottomAdState == BannerAdState.Interrupted)
		{
			if(DEBUG){ Util.Log("AdvertManager: Reshowing banner ad after app resuming."); }
			Banner_Hide();
			Banner_Show(BannerAdType.CenterBottom);
		}
	}

	public static void Event_Orientation_Change()
	{
		if(centerBottomAdState == BannerAdState.Visible)
		{
			// Only a visible banner is rotated; hidden or interrupted ones are left as they were.
			MobclixBinding.rotateToOrientation(DeviceManager.orientation);
		}
	}
	
	private static void Event_MobClix_AdDidLoad()
	{
		// Each newly loaded ad re-hides the banner while the state says Hidden, keeping the view
		// in step with the tracked state.
		if(centerBottomAdState == BannerAdState.Hidden)
		{
			Banner_Hide();
		}
	}
	
	public static void Event_iAd_Available()
	{
		// The Mobclix banner is hidden while an iAd shows, but the state stays Visible so
		// Event_iAd_Unavailable can bring it back.
		if(centerBottomAdState == BannerAdState.Visible && oDevice != null && oDevice != DeviceHelper.IOSDevice.iPad)
		{
			MobclixBinding.hideBanner(false);
		}
	}
	
	public static void Event_iAd_Unavailable()
	{
		if(oDevice != null && oDevice != DeviceHelper.IOSDevice.iPad && centerBottomAdState == BannerAdState.Visible)
		{
			MobclixBinding.showBanner();
			MobclixBinding.rotateToOrientation(DeviceManager.ScreenDirection);
		}
	}
	
	/// <summary>
	/// Routes the iAd visibility flag to the available and unavailable handlers.
	/// </summary>
	public static void iAdStateChange(bool iAdVisible)
	{
		if(iAdVisible)
		{
			if(DEBUG){ Util.Log("AdManager: Showing an iAd!"); }
			Event_iAd_Available();
		}
		else
		{
			if(DEBUG){ Util.Log("AdManager: No iAds are currently available."); }
			Event_iAd_Unavailable();
		}
	}
}
