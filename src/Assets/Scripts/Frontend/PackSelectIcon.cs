/*
 * A pack-selection icon: on Start it binds its localized title and completion labels, swaps in
 * replacement pack art from the frontend bundle, then raises __start so sibling components can set
 * up. SetPack stores the pack, and RefreshFromPackState then looks that pack up again in
 * Managers.Game by id, hides the padlock, IAP and percentage badges, and shows one badge chosen by
 * unlock state and build variant. Badges are built the first time they are needed, from
 * packSelect's prefabs under tapButton, and reused after that. SnappedTo and SnappedAway scale the
 * icon and raise matching events for listeners such as PackSelectIconFizzyPop.
 */
using UnityEngine;
using System;

public class PackSelectIcon : MonoBehaviour, ILanguageRuntimeAsset
{
    public delegate void PackSelectIconEvent();
	/// <summary>
	/// Raised at the end of Start, after text and art are set up; PackSelectIconFizzyPop subscribes
	/// in its Awake, which Unity runs before Start, so it receives this.
	/// </summary>
	public event PackSelectIconEvent __start;
	public event PackSelectIconEvent __snappedTo;
	public event PackSelectIconEvent __snappedAway;
	
	/// <summary>
	/// title and template are keys handed to LanguageManager in Refresh; when either is an empty
	/// string, that step is skipped.
	/// </summary>
	public string			title;
	public string			template;
	public Sprite			icon;
	/// <summary>
	/// Asset name looked up in ResourceManager.frontendBundle; when it is empty or the lookup gives
	/// null, the icon keeps its assigned art.
	/// </summary>
	public string			packArtResourceName;
	
	public bool 			forceScaleOfOne = false;
	public bool				swipeAnimations = true;
	/// <summary>
	/// Target scales for AnimateIn and the snap handlers; the selected size applies when
	/// listContainer reports this item as selected.
	/// </summary>
	public Vector3 			selectedSize = new Vector3(1.2f, 1.2f, 1.2f);
	public Vector3 			unselectedSize = Vector3.one;
	
	/// <summary>
	/// These are not assigned in this class: tapButton becomes the parent of every prefab badge and
	/// packSelect supplies the prefabs, so both must be set before RefreshFromPackState shows a
	/// badge.
	/// </summary>
	[HideInInspector]
	public UIButton3D		tapButton;
	[HideInInspector]
	public UIListItemContainer listContainer;
	[HideInInspector]
	public BAG_PackSelect	packSelect;
	
	SpriteText		textTitle,		textTitleShadow;
	SpriteText 		textComplete,	textCompleteShadow;
	/// <summary>
	/// Local positions captured once in Text_Init and passed as the reference position to each
	/// LanguageManager call in Refresh.
	/// </summary>
	Vector3			textTitlePosition, textTitleShadowPosition, textCompletePosition, textCompleteShadowPosition;
	
	/// <summary>
	/// pack is replaced in RefreshFromPackState by the Managers.Game entry with the same id; the
	/// badge fields stay null until a badge is first shown.
	/// </summary>
	ShiftPack 		pack;
	GameObject 		padlockBadge;
	GameObject		iapBadge;
	GameObject		percentageBadge;
	GameObject		highScoreBadge;
	SpriteText		liteUpsellBadge;
	
	//-----------------------------------------------------------------------------
	// START
	//-----------------------------------------------------------------------------	
	void Start ()
	{		
		// Text_Init also registers with LanguageManager and runs the first Refresh, so the labels
		// have text before art is applied and before __start listeners run.
		Text_Init();
		Art_Refresh();

		if(__start!=null) __start();
	}

	//-----------------------------------------------------------------------------
	// DESTROY
	//-----------------------------------------------------------------------------
	public void OnDestroy()
	{
		// Pairs with the Assets_Runtime_Add call in Text_Init.
		LanguageManager.Assets_Runtime_Remove(this);
	}
	
	#region Text
	//-----------------------------------------------------------------------------
	// TEXT_INIT
	//-----------------------------------------------------------------------------	
	void Text_Init ()
	{	
		// The path contains the name Unity gives instantiated objects, so it matches only if such
		// an instance already sits under "button" when this runs; otherwise these fields stay null
		// and Refresh skips the completion text.
		Transform t_complete  		= transform.FindChild("button/BAG_UI_Panel_PackSelect_Percentage(Clone)/CompleteLabel");
		Transform t_complete_shadow = transform.FindChild("button/BAG_UI_Panel_PackSelect_Percentage(Clone)/CompleteLabel_Shadow");
		
		if(t_complete != null)
		{
			textComplete 			= t_complete.gameObject.GetComponent<SpriteText>();
			textCompletePosition	= textComplete.transform.localPosition;
		}
		
		if(t_complete_shadow != null)
		{
			textCompleteShadow 			= t_complete_shadow.gameObject.GetComponent<SpriteText>();
			textCompleteShadowPosition 	= textCompleteShadow.transform.localPosition;
		}
		
		Transform t_title  	= transform.FindChild("control_text");
		Transform t_shadow 	= transform.FindChild("control_text_shadow");

		// The title and its shadow are bound only as a pair; if either child is missing, neither
		// is bound, and each GetComponent result is still checked on its own.
		if(t_title != null && t_shadow != null)
		{
			textTitle = t_title.GetComponent<SpriteText>();
			textTitleShadow = t_shadow.gameObject.GetComponent<SpriteText>() ;
			
			if(textTitle != null)
			{
				textTitlePosition = textTitle.transform.localPosition;
			}
			
			if(textTitleShadow != null)
			{
				textTitleShadowPosition = textTitleShadow.transform.localPosition;
			}
		}
		
		// Registers this ILanguageRuntimeAsset with LanguageManager, then applies the current
		// strings once.
		LanguageManager.Assets_Runtime_Add(this);
		Refresh();
	}
	
	//-----------------------------------------------------------------------------
	// REFRESH
	//-----------------------------------------------------------------------------		
	public void Refresh()
	{
		// Both completion labels use the same key, and the check looks only at textComplete.
		if(textComplete != null)
		{
			LanguageManager.String_SetSpriteText("PackSelect.Complete", ref textComplete, textCompletePosition);
			LanguageManager.String_SetSpriteText("PackSelect.Complete", ref textCompleteShadow, textCompleteShadowPosition);
		}
		
		if(title != string.Empty)
		{
			LanguageManager.String_SetSpriteText(title, ref textTitle, textTitlePosition);
			LanguageManager.String_SetSpriteText(title, ref textTitleShadow, textTitleShadowPosition);
		}
		
		// The font template is applied after the text, to both title labels, with the same
		// reference positions.
		if(template != string.Empty)
		{
			LanguageManager.FontTemplate_Set(template, ref textTitle, textTitlePosition);
			LanguageManager.FontTemplate_Set(template, ref textTitleShadow, textTitleShadowPosition);
		}
	}
	#endregion
	
	#region Art
	//-----------------------------------------------------------------------------
	// ART_REFRESH
	//-----------------------------------------------------------------------------
	void Art_Refresh ()
	{	
		// The texture is replaced only when a name is given and the bundle returns a non-null
		// asset.
		if(packArtResourceName != string.Empty)
		{
			Texture2D artReplacement = (Texture2D)ResourceManager.frontendBundle.RetrieveAsset(packArtResourceName);
			
			if(artReplacement != null)
			{
				icon.SetTexture(artReplacement);
			}
		}
	}
	#endregion
		
	#region Pack
	//-----------------------------------------------------------------------------
	// SET_PACK
	//-----------------------------------------------------------------------------
	public void SetPack(ShiftPack pPack)
	{
		pack = pPack;
	}
	
	//-----------------------------------------------------------------------------
	// GET_PACK
	//-----------------------------------------------------------------------------
	public ShiftPack GetPack()
	{
		return pack;
	}
	
	//-----------------------------------------------------------------------------
	// REFRESH_FROM_PACK_STATE
	//-----------------------------------------------------------------------------
	public void RefreshFromPackState()
	{
		//	Refetch the icon pack from Managers.Game
		if(pack != null)
		{
			// Looks the id up in Managers.Game.shiftPacks and swaps in that entry, so the badges
			// read its current state; if no entry matches, the old reference is kept.
			int packID = pack.id;
			
			for(int i = 0; i < Managers.Game.shiftPacks.Length; i++)
			{
				if(Managers.Game.shiftPacks[i].id == packID)
				{
					pack = Managers.Game.shiftPacks[i];
					break;
				}
			}
		}
		
		// These badges are hidden before one is chosen, so only the chosen badge stays active; the
		// high score badge and the lite label are not touched here.
		if(padlockBadge != null)
		{
			padlockBadge.SetActiveRecursively(false);
		}
		
		if(iapBadge != null)
		{
			iapBadge.SetActiveRecursively(false);
		}
		
		if(percentageBadge != null)
		{
			percentageBadge.SetActiveRecursively(false);
		}
		
		// Example: a locked iapOnly pack in a GameUnlock build without the game unlock shows the
		// IAP badge, and the same pack after that unlock shows the padlock; an unlocked pack with
		// three shifts shows the percentage badge, and with one shift the high score badge.
		if(pack != null)
		{
			if(pack.IsUnlocked())
			{
				if(pack.shifts.Count > 1)
				{
					ShowPercentageBadge();
				}
				else
				{
					ShowHighScoreBadge();
				}
			}
			else if(BuildSettings.BuildVariant == HVBuildVariant.GameUnlock)
			{
				if(Managers.Profile.IAP_GameUnlock_Unlocked_Get() == false &&
				   pack.iapOnly)
				{
					ShowIAPBadge();
				}
				else
				{
					ShowPadlockBadge();
				}
			}
			else if(BuildSettings.BuildVariant == HVBuildVariant.Lite)
			{
				// In Lite builds, a locked pack marked lite gets the padlock and any other locked
				// pack gets the lite upsell label.
				if(pack.lite)
				{
					ShowPadlockBadge();
				}
				else
				{
					ShowLiteBadge();
				}
			}
			else
			{
				ShowPadlockBadge();
			}
		}
		
		// Ends with Refresh so the title and completion text are reapplied after the badges
		// change.
		Refresh();
	}
	#endregion

	#region Animation
	//-----------------------------------------------------------------------------
	// ANIMATE_IN
	//-----------------------------------------------------------------------------	
	public void AnimateIn()
	{	
		// Starts from zero scale and springs up to the selected or unselected size, depending on
		// listContainer.selected; listContainer must be set before this is called.
		transform.localScale = Vector3.zero;
		Vector3 scale = unselectedSize;
		
		if(listContainer.selected)
		{
			scale = selectedSize;
		}

		AnimateScale.Do( gameObject, EZAnimation.ANIM_MODE.FromTo, Vector3.zero, scale, EZAnimation.spring, 0.4f, 0.5f );
	}
	
	//-----------------------------------------------------------------------------
	// ANIMATE_OUT
	//-----------------------------------------------------------------------------
	public void AnimateOut()
	{
		// Only the scale goes to zero; no other state changes, and AnimateIn brings it back up.
		AnimateScale.Do( gameObject, EZAnimation.ANIM_MODE.To, Vector3.zero, EZAnimation.backIn, 0.4f, 0f );
	}
	
	public void SnappedTo()
	{
		// Listeners run after the grow starts here, but before the shrink starts in SnappedAway.
		AnimateScale.Do(gameObject, EZAnimation.ANIM_MODE.To, selectedSize, EZAnimation.spring, 0.3f, 0);
		
		if(__snappedTo!=null) __snappedTo();
	}
	
	public void SnappedAway()
	{
		if(__snappedAway!=null) __snappedAway();
		
		AnimateScale.Do(gameObject, EZAnimation.ANIM_MODE.To, unselectedSize, EZAnimation.spring, 0.3f, 0);
	}
	#endregion
	
	#region Badges
	//-----------------------------------------------------------------------------
	// SHOW_PERCENTAGE_BADGE
	//-----------------------------------------------------------------------------	
	void ShowPercentageBadge()
	{
		if(percentageBadge == null)
		{
			// Created once at a fixed offset under tapButton; later calls only reactivate it and
			// rewrite the text.
			percentageBadge = Instantiate(packSelect.percentagePrefab) as GameObject;
			percentageBadge.transform.parent = tapButton.transform;
			percentageBadge.transform.localPosition = new Vector3(-2.5f, -3.0f, -0.1f);
			percentageBadge.transform.localScale = Vector3.one;
		}
		
		percentageBadge.SetActiveRecursively(true);
		
		
		// Every child whose name contains "Percent" gets the completion value; for example, 75 is
		// shown as "75%".
		for(int i = 0; i < percentageBadge.transform.childCount; i++)
		{
			Transform child = percentageBadge.transform.GetChild(i);
			
			if(child.name.Contains("Percent"))
			{
				child.GetComponent<SpriteText>().Text = pack.GetCompletionPercent() + "%";
			}
		}
	}
	
	void ShowHighScoreBadge()
	{
		if(highScoreBadge == null)
		{
			highScoreBadge = Instantiate(packSelect.highScorePrefab) as GameObject;
			highScoreBadge.transform.parent = tapButton.transform;
			highScoreBadge.transform.localPosition = new Vector3(-2.8f, -3.5f, -0.1f);
			// Keeps the prefab's own scale rather than using one.
			highScoreBadge.transform.localScale = packSelect.highScorePrefab.transform.localScale;
		}
		
		highScoreBadge.SetActiveRecursively(true);
		
		
		for(int i = 0; i < highScoreBadge.transform.childCount; i++)
		{
			Transform child = highScoreBadge.transform.GetChild(i);
			
			if(child.name.Contains("Score"))
			{
				// Shows the first shift's high score; with no shifts, the label keeps its old
				// text.
				if(pack.shifts != null && pack.shifts.Count > 0)
				{
					child.GetComponent<SpriteText>().Text = pack.shifts[0].highScore.ToString();
				}
			}
		}
	}
	
	//-----------------------------------------------------------------------------
	// SHOW_IAP_BADGE
	//-----------------------------------------------------------------------------	
	void ShowIAPBadge()
	{
		if(iapBadge == null)
		{
			iapBadge = Instantiate(packSelect.iapPadlockPrefab) as GameObject;
			iapBadge.transform.parent = tapButton.transform;
			iapBadge.transform.localPosition = new Vector3(-2.2f, -2.5f, -0.8f);
			iapBadge.transform.localScale = Vector3.one;
		}
		
		// scaleIn is cleared before activation; PurchaseLock reads it in its Start, which Unity
		// runs after this call, so the padlock appears at full size instead of scaling in.
		PurchaseLock purchaseLock = iapBadge.GetComponentInChildren<PurchaseLock>();
		
		if(purchaseLock != null)
		{
			purchaseLock.scaleIn = false;
		}
		
		iapBadge.SetActiveRecursively(true);
	}
	
	//-----------------------------------------------------------------------------
	// SHOW_LITE_BADGE
	//-----------------------------------------------------------------------------
	void ShowLiteBadge()
	{
		textTitle.SetColor(new Color(0.92f, 0.9f, 0.84f, 1f));
		textTitleShadow.SetColor(new Color(0.52f, 0.5f, 0.44f, 1f));

		// Built in code rather than from a prefab: it gets the HUD layer, the default EZGUI font
		// material and a LanguageLocaliseSpriteText that takes its text from the override key.
		liteUpsellBadge = new GameObject("Lite_Text").AddComponent<SpriteText>();
		liteUpsellBadge.gameObject.layer = LayerMask.NameToLayer("HUD");
		liteUpsellBadge.renderer.material = Managers.EZGUI.defaultFontMaterial;
		liteUpsellBadge.CharacterSpacing = 1;
		liteUpsellBadge.SetColor(new Color(0.91f, 0.49f, 0.22f, 0.9f));
		
		LanguageLocaliseSpriteText loc = liteUpsellBadge.gameObject.AddComponent<LanguageLocaliseSpriteText>();
		loc.overrideKey = "LiteGameUnlock.Messaging.LockedOverlay";
		liteUpsellBadge.SetAnchor( SpriteText.Anchor_Pos.Middle_Center );
		liteUpsellBadge.SetAlignment( SpriteText.Alignment_Type.Center);
		
		// Parented to the icon itself rather than tapButton, and tilted 5 degrees about z.
		liteUpsellBadge.transform.parent = transform;
		liteUpsellBadge.transform.localPosition = new Vector3(1.0f, -3f, -1f);
		liteUpsellBadge.transform.Rotate(0, 0, 5);
		liteUpsellBadge.transform.localScale = Vector3.one;		
	}
	
	//-----------------------------------------------------------------------------
	// SHOW_PADLOCK_BADGE
	//-----------------------------------------------------------------------------	
	void ShowPadlockBadge()
	{
		if(padlockBadge == null)
		{
			padlockBadge = Instantiate(packSelect.padlockPrefab) as GameObject;
			padlockBadge.transform.parent = tapButton.transform;
			padlockBadge.transform.localPosition = new Vector3(-2.2f, -2.5f, -0.1f);
			padlockBadge.transform.localScale = packSelect.padlockPrefab.transform.localScale;
		}
		
		padlockBadge.SetActiveRecursively(true);
		
		// The badge shows a single requirement: when stars are needed, the medal icon is hidden
		// and the star count is shown; otherwise, when medals are needed, the star icon is hidden.
		// For example, starsToUnlock 12 shows "12" beside the star icon. When both counts are
		// zero, the label text is left unchanged.
		string hideName = string.Empty;
		
		if(pack.starsToUnlock > 0)
		{
			hideName = "MedalIcon";
			padlockBadge.GetComponentInChildren<SpriteText>().Text = pack.starsToUnlock.ToString();
		}
		else if(pack.medalsToUnlock > 0)
		{
			hideName = "StarIcon";
			padlockBadge.GetComponentInChildren<SpriteText>().Text = pack.medalsToUnlock.ToString();
		}
		
		for(int i = 0; i < padlockBadge.transform.childCount; i++)
		{
			Transform child = padlockBadge.transform.GetChild(i);
			
			// Only a child whose name equals hideName exactly is hidden, and that child must carry
			// a PackedSprite.
			if(string.Compare(child.name, hideName) == 0)
			{
				child.GetComponent<PackedSprite>().Hide(true);
			}
		}
	}	
	#endregion
}
