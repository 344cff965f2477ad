/*
 * Runs the credits screen: its panel, its link buttons and a hidden tap-code input. Start wires
 * button delegates once and hides controls that Publish builds or the Melrito target leave out.
 * Enter and Exit are the state coroutines: Enter shows the panel, binds the Android back button,
 * lays out the buttons and arms the secret input, and Exit disarms it before dismissing the panel.
 * While armed, Update turns taps on a 2×3 screen grid into a digit string and runs the action
 * mapped to that string once input pauses.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;

public class BAG_Credits : MonoBehaviour 
{
	public UIButton				backButton;
	public UIButton				websiteButton;
	public UIButton				twitterButton;
	public UIButton				facebookButton;
	public UIButton3D			privacyPolicyButton;
	public SpriteText			versionNumberLabel;
	public UIButton				eraseButton;
	public UIButton				unlockButton;
	public SpriteText			resultText;
	public BAG_MainMenu			mainMenuScript;
	public UIPanelManager		frontendPanelManager;
	
	// master author names
	public SpriteText			textTitle;
	
	public SpriteText			textAlbert;
	public SpriteText			textAmos;
	public SpriteText			textCharley;
	public SpriteText			textClark;
	public SpriteText			textDavid;
	public SpriteText			textRoger;
	public SpriteText			textSteve;

	// text to be localized

	public SpriteText			textMusicAudio;
	public SpriteText			textKole;
	
	/// <summary>
	/// Gates Secret_Update; set by Secret_Init in Enter and cleared by Secret_Dispose in Exit, so
	/// codes are only read while this screen is showing.
	/// </summary>
	private bool secretActive = false;
	
	private Rect[] secretHitAreas;
	private float  secretInputTime = 0;
	/// <summary>
	/// Seconds of no registered tap after which the collected digits are checked against
	/// secretActionStack.
	/// </summary>
	private float  secretInputTimeTotal = 1.5f;
	private string secretValue = string.Empty;
	
	private delegate void SecretAction();
	/// <summary>
	/// Maps a digit string of hit-area indices to the action it triggers; rebuilt on every
	/// Secret_Init.
	/// </summary>
	private Dictionary<string,SecretAction> secretActionStack = new Dictionary<string,SecretAction>();
		
	void Start () 
	{		
		Buttons_Init();
		
		// Publish builds hide the erase and unlock controls; Buttons_Init also skips their
		// delegates for the same build type, so they cannot fire.
		if ( BuildSettings.BuildType == HVBuildType.Publish )
		{
			eraseButton.controlIsEnabled = false;
			eraseButton.Hide( true );
			unlockButton.controlIsEnabled = false;
			unlockButton.Hide( true );
		}
		
		//No social media on this build target
		if(BuildSettings.BuildTarget == HVBuildTarget.Melrito)
		{
			facebookButton.controlIsEnabled = false;
			facebookButton.Hide(true);
			// The child sprite is hidden separately because hiding the button alone is not relied
			// on to hide it.
			facebookButton.GetComponentInChildren<PackedSprite>().Hide(true);
				
			twitterButton.controlIsEnabled = false;
			twitterButton.Hide(true);
			twitterButton.GetComponentInChildren<PackedSprite>().Hide(true);
			
			websiteButton.controlIsEnabled = false;
			websiteButton.Hide(true);
		}
	}
	
	void Update () 
	{
		Secret_Update();
	}
	
	public IEnumerator Enter(GameState fromState)
	{
		// Panel index 1 is brought in with no transition.
		frontendPanelManager.BringInImmediate( 1 );
			
		AnalyticsManager.State_Set ( AnalyticsManager.AnalyticsState.Credits );

		// Binds only the first Android button slot; it flushes the bindings before leaving, so the
		// handler does not stay bound after the state change.
		DeviceManager.Android_Buttons_Set
		(
			()=>
			{
				DeviceManager.Android_Buttons_Flush();
				GoTo_MainMenu();
			}, null, null
		);

		PositionScreenElements();

		// ENABLE INPUT
		Managers.Game.inputActive = true;
		
		// Armed last, after layout and input are ready, so taps from this entry build a fresh
		// sequence.
		Secret_Init();
		
		yield return null;		
	}
	
	public IEnumerator Exit(GameState toState)
	{
		// Disarmed before the panel leaves, so no code can run during the transition.
		Secret_Dispose();
		frontendPanelManager.DismissImmediate();
		yield return null;
	}
	
	private void GoTo_MainMenu()
	{
		Managers.Game.SetState( GameState.MAIN_MENU );
	}
	
	/// <summary>
	/// Copies only x from two named scene anchors and keeps each element's y and z. Example with
	/// slot2.x = 10: website at 10, twitter at 7.75, facebook at 5.45 and the version label at 11.
	/// </summary>
	private void PositionScreenElements()
	{
		Vector3 slot1	=	GameObject.Find("Bottom_Left_Slot1").transform.position;
		Vector3 slot2	=	GameObject.Find("Bottom_Right_Slot1").transform.position;

        Vector3 newPos = backButton.transform.localPosition;
        newPos.x = slot1.x;
        backButton.transform.localPosition = newPos;

        newPos = websiteButton.transform.localPosition;
        newPos.x = slot2.x;
        websiteButton.transform.localPosition = newPos;

        // The offsets build on newPos, so they add up: twitter is 2.25 left of the website button,
        // and facebook is 4.55 left of it.
        newPos.x -= 2.25f;
        twitterButton.transform.localPosition = newPos;

        newPos.x -= 2.3f;
        facebookButton.transform.localPosition = newPos;

        Vector3 versionPos = versionNumberLabel.transform.localPosition;
        versionPos.x = slot2.x + 1.0f;
        versionNumberLabel.transform.localPosition = versionPos;
	}

	public void BackButtonDelegate(ref POINTER_INFO ptr) 
	{
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
			Managers.Gui.PlayBackwardButtonPress();
			GoTo_MainMenu();
		}
	}

	public void WebsiteButtonDelegate(ref POINTER_INFO ptr) 
	{
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
			AnalyticsManager.ButtonEvent_Set ( AnalyticsManager.AnalyticsButtonEvent.Website );

			WWWManager.GarsaNia_Show();
		}
	}
	
	public void FacebookButtonDelegate(ref POINTER_INFO ptr) 
	{
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
			AnalyticsManager.ButtonEvent_Set ( AnalyticsManager.AnalyticsButtonEvent.Facebook );

			WWWManager.Facebook_Show();
		}
	}

	public void TwitterButtonDelegate(ref POINTER_INFO ptr) 
	{
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
			AnalyticsManager.ButtonEvent_Set ( AnalyticsManager.AnalyticsButtonEvent.Twitter );

			WWWManager.Twitter_Show();
		}
	}
	
	public void EraseButtonDelegate(ref POINTER_INFO ptr) 
	{
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
			resultText.Text = "All Data Erased!";
			// The shift pack data is reloaded after the profile is erased, so the game matches the
			// cleared profile.
			Managers.Profile.Erase();
			Managers.Game.LoadShiftPackData();
		}
	}
	
	public void UnlockButtonDelegate(ref POINTER_INFO ptr) 
	{
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
			resultText.Text = "Unlocked everything!";
			Managers.Profile.UnlockAll();
		}
	}
	
	public void PrivacyPolicyButtonDelegate(ref POINTER_INFO ptr) 
	{
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
			WWWManager.GarsaNia_PrivacyPolicy_Show();
		}
	}
		
	private void Buttons_Init()
	{
		backButton.SetInputDelegate( BackButtonDelegate );
		websiteButton.SetInputDelegate( WebsiteButtonDelegate );
		facebookButton.SetInputDelegate( FacebookButtonDelegate );
		twitterButton.SetInputDelegate( TwitterButtonDelegate );
		privacyPolicyButton.SetInputDelegate( PrivacyPolicyButtonDelegate );
		
		if ( BuildSettings.BuildType != HVBuildType.Publish )
		{
			eraseButton.SetInputDelegate( EraseButtonDelegate );
			unlockButton.SetInputDelegate( UnlockButtonDelegate );
		}
	}
	
	private void Debug_Update()
	{
		
	}
	
	/// <summary>
	/// Uploads profile0.txt and then achievements.txt, each under the device's unique id plus a
	/// suffix. The second upload starts in the first one's callback, so the two run one after the
	/// other.
	/// </summary>
	private void Debug_SaveToServer()
	{
		StreamReader fileReader  = null;
		fileReader		= new StreamReader(SaveUtil.GetInternalDataPath()+"/profile0.txt");
		string fileData = fileReader.ReadToEnd();
		fileReader.Close();
		
		ServerUtils.TextFile_Save(SystemInfo.deviceUniqueIdentifier+"_profile0",fileData,new ServerUtils.WWWCallback((WWW pWWW) => 
		{
			fileReader 		= null;
			fileReader		= new StreamReader(SaveUtil.GetInternalDataPath()+"/achievements.txt");
			fileData 		= fileReader.ReadToEnd();
			fileReader.Close();
			
			ServerUtils.TextFile_Save(SystemInfo.deviceUniqueIdentifier+"_achievements",fileData,new ServerUtils.WWWCallback((WWW pWWWW) => { }));
			
		}));
	}
	
	/// <summary>
	/// Downloads both files back in a chain and overwrites the local copies, deleting the profile
	/// backup. It then re-initialises AchievementManager and quits the app through
	/// Managers.ForceQuit.
	/// </summary>
	private void Debug_GetFromServer()
	{
		ServerUtils.TextFile_Get(SystemInfo.deviceUniqueIdentifier+"_profile0",new ServerUtils.WWWCallback((WWW pWWW) => 
		{
			StreamWriter fileWriter = File.CreateText(SaveUtil.GetInternalDataPath()+"/profile0.txt");
			// WriteLine appends a line break after the downloaded text.
			fileWriter.WriteLine(pWWW.text);
			fileWriter.Close();
			
			File.Delete(SaveUtil.GetInternalDataPath()+"/profile0_backup.txt");
									
			ServerUtils.TextFile_Get(SystemInfo.deviceUniqueIdentifier+"_achievements",new ServerUtils.WWWCallback((WWW pWWWW) => 
			{
				fileWriter = File.CreateText(SaveUtil.GetInternalDataPath()+"/achievements.txt");
				fileWriter.WriteLine(pWWWW.text);
				fileWriter.Close();
				
				AchievementManager.instance.Init();
				
				Managers.ForceQuit();
			}));
		}));
	}
	
	private void Secret_Init()
	{
		secretActive = true;
		
		// A new dictionary each time means the Add calls below never meet a duplicate key across
		// repeated entries.
		secretActionStack = new Dictionary<string,SecretAction>();
		
		if ( BuildSettings.BuildType != HVBuildType.Publish )
		{
			secretActionStack.Add("055055011",new SecretAction( () => { Debug_SaveToServer(); } ));
			secretActionStack.Add("012345",new SecretAction( () => { Debug_GetFromServer(); } ));
		}
		
		// Integer division truncates the cell size, for example 1080×1920 gives 540×640 cells.
		// When a dimension is not evenly divisible, some pixels fall in no area, and a tap there
		// adds no digit.
		float pX0 = Screen.width / 2;
		float pY0 = Screen.height / 3;
		float pX1 = Screen.width / 2;
		float pY1 = Screen.height / 3;
		
		secretHitAreas = new Rect[6];
		// Touch positions count from the bottom of the screen, so indices 0–1 are the top row, 2–3
		// the middle and 4–5 the bottom, with even indices on the left.
		secretHitAreas[0] = new Rect(0,Screen.height-pY0,pX0,pY0);
		secretHitAreas[1] = new Rect(pX1,Screen.height-pY1,pX1,pY1);
		secretHitAreas[2] = new Rect(0,pY0,pX0,pY0);
		secretHitAreas[3] = new Rect(pX1,pY1,pX1,pY1);
		secretHitAreas[4] = new Rect(0,0,pX0,pY0);
		secretHitAreas[5] = new Rect(pX1,0,pX1,pY1);
	}
	
	private void Secret_Update()
	{
		bool isTapped = false;
		Vector3 tapPos = new Vector3( );
		
		if ( Managers.Game.gameState != GameState.CREDITS || !secretActive )
			return;

		// ServerUtils is updated only while this screen's secret input is active.
		ServerUtils.Update();
		
		// reset time
		secretInputTime += Time.deltaTime;
		
		// The timer is reset to 0 by every registered tap, so the sequence is only judged 1.5 s
		// after the last tap. A sequence with no matching key is discarded.
		if ( secretInputTime >= secretInputTimeTotal )
		{
			secretInputTime = 0;
			
			if ( secretValue.Length > 0 )
			{
				// The digits are cleared before the action is invoked, so an action starts from an
				// empty sequence.
				string revalue = secretValue;	
				secretValue = string.Empty;
				
				if ( secretActionStack.ContainsKey( revalue ) )
					secretActionStack[revalue]();
			}
		}
		
		// most to react to the first finger
		if ( Input.touchCount > 0 )
		{
			Touch finger0 = Input.GetTouch( 0 );
			
			// Only the first touch is read, and a digit is counted only on the frame that touch
			// ends.
			isTapped = finger0.phase == TouchPhase.Ended;
			
			tapPos.x = finger0.position.x;
			tapPos.y = finger0.position.y;
		}
		
		if ( isTapped )
		{
			for ( int i=0; i< secretHitAreas.Length;++i )
			{
				if ( secretHitAreas[i].Contains(tapPos) )
				{
					secretInputTime = 0;
					// Appends the area index as a digit: tapping top-left, then bottom-right,
					// gives "05".
					secretValue += i;
					break;
				}
			}
		}
	}
	
	private void Secret_Dispose()
	{
		secretActive = false;
		secretActionStack.Clear();
	}
}
