/*
 * Runs a language picker made of one main flag and a drop-down of flags, one per LanguageManager
 * entry. Start disables the whole picker when there is at most one language; otherwise it shows
 * the current language on the main flag and builds the option buttons. SetFlagType and
 * GetLanguageFromFlag convert between language names and sprite state indices in both directions.
 * Tapping an option reads the language back from the sprite stored on that button, then applies
 * the language and collapses the list.
 */
using UnityEngine;

public class BAG_LanguageSelect : MonoBehaviour 
{
	public GameObject		flagsPrefab;
	public PackedSprite		mainFlagIcon;
	public GameObject		languageSelectButtonPanel;
	
	private UIButton3D[]		flagButtons;
	private PackedSprite[]		flagSprites;
	private bool				flagsExpanded;
	private AnimatePosition		inOutAnim;
	
	void Start()
	{
		transform.localPosition = Vector3.zero;
		
		if (LanguageManager.data.Count <= 1)
		{
			// Both the button panel and this object are deactivated, and the method returns, so no
			// flags are built.
			languageSelectButtonPanel.SetActiveRecursively( false );
			
			gameObject.SetActiveRecursively( false );
			return;
		}
		
		flagsExpanded = false;
		
		// set flags type
		if (LanguageManager.language != null)
		{
			SetFlagType( LanguageManager.language.name, mainFlagIcon );	
		}
		else
		{
			SetFlagType( LanguageManager.data[0].languageName, mainFlagIcon );
		}
		
		// Buttons are created lazily here or in BringIn, whichever runs first, and only once.
		if ( flagButtons == null || flagSprites == null )
			CreateFlagButtons();
	}
	
	private void CreateFlagButtons()
	{
		flagButtons = new UIButton3D[LanguageManager.data.Count];
		flagSprites = new PackedSprite[LanguageManager.data.Count];
		
		// build and align list
		for (int i = 0; i < LanguageManager.data.Count; i++)
		{
			// All flags start stacked at the parent's origin; ShowFlags spreads them out later.
			GameObject flag = Object.Instantiate(flagsPrefab) as GameObject;
			flag.name = LanguageManager.data[i].languageName;
			
			flagSprites[i] 					= flag.GetComponentInChildren<PackedSprite>();
			flagButtons[i] 					= flag.GetComponentInChildren<UIButton3D>();
			
			SetFlagType( LanguageManager.data[i].languageName, flagSprites[i] );
			
			flag.transform.parent			=	transform;
			flag.transform.localPosition 	= 	Vector3.zero;
			
			flagButtons[i].SetInputDelegate( LanguageOptionButtonDelegate );
			// The sprite is stored as button data so LanguageOptionButtonDelegate can work out the
			// language from its animation index.
			flagButtons[i].Data = flagSprites[i];
		}
	}
	
	/// <summary>
	/// Snaps the parent off screen to (-1,5,0), collapses the flags and slides the parent in to
	/// (-1,-1,0) over 0.8 s after a 0.8 s delay.
	/// </summary>
	public void BringIn()
	{
		// off screen setup position	
		Vector3 startPos = new Vector3(-1,5,0);
		
		transform.parent.localPosition = startPos;
		
		if ( flagButtons == null || flagSprites == null )
			CreateFlagButtons();
		
        for (int i = 0; i < flagButtons.Length; i++)
            flagButtons[i].transform.localPosition = Vector3.zero;

		// destroy anims in progress if needed
		if ( inOutAnim != null )
		{
			inOutAnim.Stop();
			inOutAnim = null;
		}	
		
		inOutAnim = AnimatePosition.Do(transform.parent.gameObject,EZAnimation.ANIM_MODE.FromTo,startPos,new Vector3(-1,-1,0),EZAnimation.expOut,0.8f,0.8f);        
    }
	
	public void Dismiss()
	{
		// destroy anims in progress if needed
		if ( inOutAnim != null )
		{
			inOutAnim.Stop();
			inOutAnim = null;
		}	
		
		// Slides from wherever the parent is now back to the same off-screen point as BringIn,
		// over 0.4 s.
		inOutAnim = AnimatePosition.Do(transform.parent.gameObject,EZAnimation.ANIM_MODE.To,new Vector3(-1,5,0),EZAnimation.sinusIn,0.4f,0.4f);        
	}
	
	public void ShowFlags()
	{
		if ( !flagsExpanded )
		{
			
			Managers.Gui.PlayForwardButtonPress();
			Vector3 curPos = Vector3.zero;
			// Falls back to the first data entry when no language is set, matching Start.
			string currentName = LanguageManager.language != null ? LanguageManager.language.name : LanguageManager.data[0].languageName;
			
			for (int i = 0; i < flagSprites.Length; i++)
			{
				string langName = GetLanguageFromFlag( flagSprites[i] );
				
				// dont show flag for current language
				if ( langName != currentName )
				{
					// Only shown flags advance the offset, so the list has no gap. Example with
					// three languages and French current: English goes to y -2 and Italian to y
					// -4.
					curPos.y -= 2.0f;
					AnimatePosition.Do(flagButtons[i].gameObject,EZAnimation.ANIM_MODE.To,curPos,EZAnimation.quadraticOut,0.2f,0);
					FadeSprite.Do(flagSprites[i],EZAnimation.ANIM_MODE.FromTo,new Color(1,1,1,0),new Color(1,1,1,1),EZAnimation.linear,0.2f,0);
				}
			}
		
			flagsExpanded = true;
		}
	}
	
	public void HideFlags()
	{
		if ( flagsExpanded )
		{
			Managers.Gui.PlayBackwardButtonPress();
			for (int i = 0; i < flagSprites.Length; i++)
			{
				// Every flag, including the current language's, returns to the origin and fades to
				// transparent.
				AnimatePosition.Do(flagButtons[i].gameObject,EZAnimation.ANIM_MODE.To,Vector3.zero,EZAnimation.quadraticOut,0.2f,0);
				FadeSprite.Do(flagSprites[i],EZAnimation.ANIM_MODE.FromTo,new Color(1,1,1,1),new Color(1,1,1,0),EZAnimation.linear,0.2f,0);
			}
			
			flagsExpanded = false;
		}
	}
	
	/// <summary>
	/// Names not listed leave the sprite's state unchanged. These indices must match the reverse
	/// table in GetLanguageFromFlag.
	/// </summary>
	void SetFlagType(string language,PackedSprite flag)
	{
		switch(language)
		{
			case "English":
				flag.SetState( 0 );
	        break;
			case "French":
				flag.SetState( 1 );
	        break;
			case "Italian":
				flag.SetState( 2 );
	        break;
			case "German":
				flag.SetState( 3 );
	        break;
			case "Spanish":
				flag.SetState( 4 );
	        break;
			case "Japanese":
				flag.SetState( 5 );
	        break;
			case "Korean":
				flag.SetState( 6 );
	        break;
			case "Chinese":
				flag.SetState( 7 );
	        break;
		}
	}
	
	string GetLanguageFromFlag(PackedSprite flag)
	{
		string ret = string.Empty;
		
		// Returns an empty string for an index outside 0–7.
		switch(flag.CurAnimIndex)
		{
			case 0:
				ret = "English";
				break;
			case 1:
				ret = "French";
				break;
			case 2:
				ret = "Italian";
				break;
			case 3:
				ret = "German";
				break;
			case 4:
				ret = "Spanish";
				break;
			case 5:
				ret = "Japanese";
				break;
			case 6:
				ret = "Korean";
				break;
			case 7:
				ret = "Chinese";
				break;
		}
		
		return ret;
	}
	
	public void LanguageSelectButtonDelegate(ref POINTER_INFO ptr) 
	{
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
			if (!flagsExpanded)
				ShowFlags();
			else
				HideFlags();
		}
	}
	
	public void LanguageOptionButtonDelegate(ref POINTER_INFO ptr) 
	{
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
			PackedSprite selectedFlag = (PackedSprite) ptr.targetObj.Data;
			string language = GetLanguageFromFlag( selectedFlag );
			// The main flag is updated before LanguageManager.Set is called, so it shows the
			// chosen language before the list collapses.
			SetFlagType( language, mainFlagIcon );
			LanguageManager.Set( language );
			HideFlags();
		}
	}
}
