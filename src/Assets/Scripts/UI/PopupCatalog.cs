/*
 * Builds the game's popups by resolving localization keys through LanguageManager and passing the
 * text, art and callbacks to PopupManager. They cover unlock rewards, purchase offers, trial and
 * lite-version limits, coin gifts, tutorials, leaderboard results, challenges, social login and
 * errors. Most popups save the device button bindings when revealed, point them at one of their
 * own buttons, and restore the saved bindings when closed. Pack purchases started here report back
 * through PackUnlock_Purchase_Callback, which opens the matching confirmation popup. Button
 * handlers then switch game states, often deferring navigation into the popup's __closed delegate
 * behind a RatingManager check.
 */
using System;
using UnityEngine;

public static class PopupCatalog
{
	/// <summary>
	/// Title key for the endless branch of Popup_Reward_PackUnlock. It holds the same key string as
	/// UNLOCKED_PACK_TITLE and UNLOCKED_LEVELS_TITLE, so all three popups show one localized title.
	/// </summary>
	private const string UNLOCKED_ENDLESS_TITLE = "Reward.UnlockedPack.Title";

	/// <summary>
	/// Button keys used only when the unlocked pack has a single shift; the okay key labels the Go
	/// button and the close key labels the Continue button.
	/// </summary>
	private const string UNLOCKED_ENDLESS_CLOSE = "Reward.UnlockedEndless.Button.NotNow";

	private const string UNLOCKED_ENDLESS_OK = "Reward.UnlockedEndless.Button.TryIt";

	/// <summary>
	/// Besides the multi-shift reward popup, this key is also the title of every pack purchase
	/// confirmation popup further down.
	/// </summary>
	private const string UNLOCKED_PACK_TITLE = "Reward.UnlockedPack.Title";

	private const string UNLOCKED_PACK_CLOSE = "Reward.UnlockedPack.Button.NotNow";

	private const string UNLOCKED_PACK_OK = "Reward.UnlockedPack.Button.TryIt";

	private const string UNLOCKED_LEVELS_TITLE = "Reward.UnlockedPack.Title";

	/// <summary>
	/// Default row-unlock message key, used when the pack has no usable override for the row.
	/// </summary>
	private const string UNLOCKED_LEVELS_BODY = "Reward.UnlockedLevels.Message";

	private const string UNLOCKED_LEVELS_CLOSE = "Reward.UnlockedLevels.Button.Close";

	private const string UNLOCKED_LEVELS_OK = "Reward.UnlockedLevels.Button.Okay";

	/// <summary>
	/// Shows the reward popup for a newly opened pack, earned with stars or medals or bought
	/// (RewardType.Purchase, from PackUnlock_Purchase_Callback). The Go handler leads into the pack
	/// and the Continue handler dismisses it; both log analytics with the pack ID minus one, so
	/// pack 5 logs 4.
	/// </summary>
	public static void Popup_Reward_PackUnlock(ShiftPack pUnlockedPack, RewardType pRewardType)
	{
		// A pack with exactly one shift counts as endless: it gets the endless button text, and
		// from pack select its Go path enters GAMEPLAY directly instead of the shift list.
		bool endlessPack = pUnlockedPack.shifts.Count == 1;
		// Count shown on the popup: starsToUnlock for Stars, medalsToUnlock for Medals; any other
		// type, such as Purchase, keeps 0 and displays "0".
		int neededCollectibles = 0;
		if (pRewardType == RewardType.Stars)
		{
			neededCollectibles = pUnlockedPack.starsToUnlock;
		}
		else if (pRewardType == RewardType.Medals)
		{
			neededCollectibles = pUnlockedPack.medalsToUnlock;
		}
		string title = string.Empty;
		string okayButtonText = string.Empty;
		string cancelButtonText = string.Empty;
		if (endlessPack)
		{
			title = LanguageManager.String_TryGetValue(UNLOCKED_ENDLESS_TITLE);
			okayButtonText = LanguageManager.String_TryGetValue(UNLOCKED_ENDLESS_OK);
			cancelButtonText = LanguageManager.String_TryGetValue(UNLOCKED_ENDLESS_CLOSE);
		}
		else
		{
			title = LanguageManager.String_TryGetValue(UNLOCKED_PACK_TITLE);
			okayButtonText = LanguageManager.String_TryGetValue(UNLOCKED_PACK_OK);
			cancelButtonText = LanguageManager.String_TryGetValue(UNLOCKED_PACK_CLOSE);
		}
		// Arguments in order: reward type, count text, title, pack art at 0.68 scale, the
		// localized unlock message (the pack's unlockMessage field is a key), okay and cancel
		// labels, the reveal callback, an empty slot, the Go handler and the Continue handler.
		PopupManager.PopUp_Show_Reward(pRewardType, neededCollectibles.ToString(), title, pUnlockedPack.packArtPrefab, Vector3.one * 0.68f, LanguageManager.String_TryGetValue(pUnlockedPack.unlockMessage), okayButtonText, cancelButtonText, delegate(Popup pPopup)
		{
			// Saves the current device bindings first, so the Continue handler's
			// Android_Buttons_Restore can put them back.
			DeviceManager.Android_Buttons_Save();
			// The first and third device-button slots both press the left button; the middle slot
			// stays empty.
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(pPopup.LeftButton), null, new DeviceManager.AndroidButtonEvent(pPopup.LeftButton));
		}, null, delegate(Popup pPopup)
		{
			AnalyticsManager.PopUp_Reward_Event(pUnlockedPack.id - 1, AnalyticsManager.AnalyticsPopUpRewardButtonEvent.Go);
			// From the pack select screen the navigation runs at once: an endless pack opens
			// straight into gameplay, any other pack opens its shift list.
			if (Managers.Game.gameState == GameState.PACK_SELECT)
			{
				if (endlessPack)
				{
					RewardPopup.GoToReward(pPopup, pUnlockedPack, GameState.GAMEPLAY);
				}
				else
				{
					RewardPopup.GoToReward(pPopup, pUnlockedPack, GameState.SHIFT_SELECT);
				}
			}
			else
			{
				// From any other state, navigation waits in the popup's __closed delegate and
				// always lands on PACK_SELECT.
				pPopup.__closed = delegate
				{
					// RatingManager.Process gets a callback that navigates from the popup it is
					// handed; when Process returns false, navigation runs from this popup instead.
					if (!RatingManager.Process(true, true, true, delegate(Popup pPopupGeneric)
					{
						RewardPopup.GoToReward(pPopupGeneric, pUnlockedPack, GameState.PACK_SELECT);
					}))
					{
						RewardPopup.GoToReward(pPopup, pUnlockedPack, GameState.PACK_SELECT);
					}
				};
			}
		}, delegate(Popup pPopup)
		{
			// If a shift with a results panel is active, the panel re-applies its own
			// device-button setup before the Continue event is logged.
			if (Managers.Game.currentShift != null && Managers.Game.currentShift.resultsPanel != null)
			{
				Managers.Game.currentShift.resultsPanel.AndroidButtons_Set();
			}
			AnalyticsManager.PopUp_Reward_Event(pUnlockedPack.id - 1, AnalyticsManager.AnalyticsPopUpRewardButtonEvent.Continue);
			// Pairs with the Save in the reveal callback above.
			DeviceManager.Android_Buttons_Restore();
			// On the Continue path the close only runs the rating check, with no follow-up
			// navigation.
			pPopup.__closed = delegate
			{
				RatingManager.Process(true, true, true, null);
			};
		});
	}

	/// <summary>
	/// Shows the reward popup for a newly opened row of levels, given the row's first level. Rows
	/// are four levels wide: a level with index 9 is in row 9 / 4 = 2 by integer division, so entry
	/// 2 of each override array is consulted.
	/// </summary>
	public static void Popup_Reward_LevelRowUnlock(ShiftData pFirstLevelInRow)
	{
		int row = pFirstLevelInRow.index / 4;
		ShiftPack shiftPack = pFirstLevelInRow.shiftPack;
		// Art falls back to the pack type prefab and is replaced when rowUnlockIconPrefabs has a
		// non-null entry for this row; the length check keeps rows past the array end on the
		// fallback.
		GameObject artPrefab = shiftPack.packTypePrefab;
		if (row < shiftPack.rowUnlockIconPrefabs.Length && shiftPack.rowUnlockIconPrefabs[row] != null)
		{
			artPrefab = shiftPack.rowUnlockIconPrefabs[row];
		}
		// The message is a localization key; a row override is used only if the array reaches this
		// row and the entry differs from string.Empty.
		string message = UNLOCKED_LEVELS_BODY;
		if (row < shiftPack.rowUnlockMessages.Length && shiftPack.rowUnlockMessages[row] != string.Empty)
		{
			message = shiftPack.rowUnlockMessages[row];
		}
		string title = UNLOCKED_LEVELS_TITLE;
		string okayButtonText = UNLOCKED_LEVELS_OK;
		string closeButtonText = UNLOCKED_LEVELS_CLOSE;
		// Always shown as a star reward with the level's starsToUnlock count and art at 1.2 scale;
		// every key is resolved through LanguageManager here, after the overrides have been
		// chosen.
		PopupManager.PopUp_Show_Reward(RewardType.Stars, pFirstLevelInRow.starsToUnlock.ToString(), LanguageManager.String_TryGetValue(title), artPrefab, Vector3.one * 1.2f, LanguageManager.String_TryGetValue(message), LanguageManager.String_TryGetValue(okayButtonText), LanguageManager.String_TryGetValue(closeButtonText), delegate(Popup pPopup)
		{
			// Binds both outer device slots to the left button; this popup's handlers make no Save
			// or Restore call.
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(pPopup.LeftButton), null, new DeviceManager.AndroidButtonEvent(pPopup.LeftButton));
		}, null, delegate(Popup pPopup)
		{
			// The row variant of the analytics event also carries the level index alongside the
			// pack ID minus one.
			AnalyticsManager.PopUp_Reward_Event(pFirstLevelInRow.shiftPack.id - 1, pFirstLevelInRow.index, AnalyticsManager.AnalyticsPopUpRewardButtonEvent.Go);
			// Go always ends on the pack's shift list, but only once the popup has closed and the
			// rating check has run; when Process returns false the navigation runs from this
			// popup.
			pPopup.__closed = delegate
			{
				if (!RatingManager.Process(true, true, true, delegate(Popup pPopupGeneric)
				{
					RewardPopup.GoToReward(pPopupGeneric, pFirstLevelInRow.shiftPack, GameState.SHIFT_SELECT);
				}))
				{
					RewardPopup.GoToReward(pPopup, pFirstLevelInRow.shiftPack, GameState.SHIFT_SELECT);
				}
			};
		}, delegate(Popup pPopup)
		{
			// Continue hands device buttons back to an active results panel if there is one, logs,
			// and on close only runs the rating check.
			if (Managers.Game.currentShift != null && Managers.Game.currentShift.resultsPanel != null)
			{
				Managers.Game.currentShift.resultsPanel.AndroidButtons_Set();
			}
			AnalyticsManager.PopUp_Reward_Event(pFirstLevelInRow.shiftPack.id - 1, pFirstLevelInRow.index, AnalyticsManager.AnalyticsPopUpRewardButtonEvent.Continue);
			pPopup.__closed = delegate
			{
				RatingManager.Process(true, true, true, null);
			};
		});
	}

	/// <summary>
	/// Trial-end offer for pack 1. Returns at once if the profile records it as seen, unless
	/// forceShow is true, which bypasses only that check.
	/// </summary>
	public static void Popup_IAP_FinishedPack1Trial(bool forceShow)
	{
		if (Managers.Profile.IAP_SawTrialPopup_Get(1) && !forceShow)
		{
			return;
		}
		// Pack 1 is marked unlocked before the popup opens, whichever button is pressed later.
		Managers.Game.shiftPacks[1].SetUnlocked(pValue: true);
		// The left button (UnlockButton text) starts the GameUnlock purchase; the right button
		// (RampageButton text) makes pack 1 current and opens pack select.
		PopupManager.Popup_Show_IAP(LanguageManager.String_TryGetValue("GameUnlock.Popup.Standard.Title"), LanguageManager.String_TryGetValue("GameUnlock.Popup.Standard.Message"), LanguageManager.String_TryGetValue("GameUnlock.Popup.Standard.UnlockButton"), LanguageManager.String_TryGetValue("GameUnlock.Popup.Standard.RampageButton"), delegate(Popup pPopup)
		{
			DeviceManager.Android_Buttons_Save();
			// Device buttons press the right button here, the choice that does not buy anything.
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(pPopup.RightButton), null, new DeviceManager.AndroidButtonEvent(pPopup.RightButton));
			// The seen flag is written on reveal, so the early return above only triggers for
			// popups that actually opened.
			Managers.Profile.IAP_SawTrialPopup_Set(1, sawIt: true);
		}, delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, delegate
		{
			MoneyManager.Purchase(IAPProduct.GameUnlock);
		}, delegate
		{
			Managers.Game.currentShiftPack = Managers.Game.shiftPacks[1];
			Managers.Game.SetState(GameState.PACK_SELECT);
		});
	}

	/// <summary>
	/// Same flow as Popup_IAP_FinishedPack1Trial for pack 2, with its own seen flag and the Rampage
	/// text keys; the right button makes pack 2 current before pack select.
	/// </summary>
	public static void Popup_IAP_FinishedPack2Trial(bool forceShow)
	{
		if (Managers.Profile.IAP_SawTrialPopup_Get(2) && !forceShow)
		{
			return;
		}
		Managers.Game.shiftPacks[2].SetUnlocked(pValue: true);
		PopupManager.Popup_Show_IAP(LanguageManager.String_TryGetValue("GameUnlock.Popup.Rampage.Title"), LanguageManager.String_TryGetValue("GameUnlock.Popup.Rampage.Message"), LanguageManager.String_TryGetValue("GameUnlock.Popup.Rampage.UnlockButton"), LanguageManager.String_TryGetValue("GameUnlock.Popup.Rampage.PuzzleButton"), delegate(Popup pPopup)
		{
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(pPopup.RightButton), null, new DeviceManager.AndroidButtonEvent(pPopup.RightButton));
			Managers.Profile.IAP_SawTrialPopup_Set(2, sawIt: true);
		}, delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, delegate
		{
			MoneyManager.Purchase(IAPProduct.GameUnlock);
		}, delegate
		{
			Managers.Game.currentShiftPack = Managers.Game.shiftPacks[2];
			Managers.Game.SetState(GameState.PACK_SELECT);
		});
	}

	/// <summary>
	/// Trial-complete offer for slot 3: unlike packs 1 and 2 nothing is unlocked, the left NotNow
	/// button only closes (null callback) and the right button buys GameUnlock.
	/// </summary>
	public static void Popup_IAP_FinishedPack3Trial(bool forceShow)
	{
		if (Managers.Profile.IAP_SawTrialPopup_Get(3) && !forceShow)
		{
			return;
		}
		PopupManager.Popup_Show_IAP(LanguageManager.String_TryGetValue("GameUnlock.Popup.TrialComplete.Title"), LanguageManager.String_TryGetValue("GameUnlock.Popup.TrialComplete.Message"), LanguageManager.String_TryGetValue("GameUnlock.Popup.TrialComplete.NotNowButton"), LanguageManager.String_TryGetValue("GameUnlock.Popup.TrialComplete.UnlockButton"), delegate(Popup pPopup)
		{
			DeviceManager.Android_Buttons_Save();
			// Device buttons press the left, not-now button.
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(pPopup.LeftButton), null, new DeviceManager.AndroidButtonEvent(pPopup.LeftButton));
			Managers.Profile.IAP_SawTrialPopup_Set(3, sawIt: true);
		}, delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, null, delegate
		{
			MoneyManager.Purchase(IAPProduct.GameUnlock);
		});
	}

	/// <summary>
	/// Unconditional GameUnlock upsell with no seen flag: left button only closes, right button
	/// purchases.
	/// </summary>
	public static void Popup_IAP_Upsell()
	{
		PopupManager.Popup_Show_IAP(LanguageManager.String_TryGetValue("GameUnlock.Popup.UnlockUpsell.Title"), LanguageManager.String_TryGetValue("GameUnlock.Popup.UnlockUpsell.Message"), LanguageManager.String_TryGetValue("GameUnlock.Popup.UnlockUpsell.NotNowButton"), LanguageManager.String_TryGetValue("GameUnlock.Popup.UnlockUpsell.UnlockButton"), delegate(Popup pPopup)
		{
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(pPopup.LeftButton), null, new DeviceManager.AndroidButtonEvent(pPopup.LeftButton));
		}, delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, null, delegate
		{
			MoneyManager.Purchase(IAPProduct.GameUnlock);
		});
	}

	/// <summary>
	/// Confirms the GameUnlock purchase with the art of the pack with ID 4 at 0.6 scale. The
	/// okay-slot button carries the NotNow text and has no callback; the cancel-slot button carries
	/// TryIt and opens pack select with that pack current.
	/// </summary>
	public static void Popup_IAP_PurchaseConfirmed()
	{
		ShiftPack shiftPackFromID = Managers.Game.GetShiftPackFromID(4);
		PopupManager.PopUp_Show_Generic(pTitle: LanguageManager.String_TryGetValue("GameUnlock.Popup.GameUnlocked.Title"), pIconPrefab: shiftPackFromID.packArtPrefab, pIconScale: Vector3.one * 0.6f, pIconOffset: Vector3.zero, pMessage: LanguageManager.String_TryGetValue("GameUnlock.Popup.GameUnlocked.Message"), pOkayButtonText: LanguageManager.String_TryGetValue("GameUnlock.Popup.GameUnlocked.NotNowButton"), pCancelButtonText: LanguageManager.String_TryGetValue("GameUnlock.Popup.GameUnlocked.TryItButton"), pSound: null, pOnReveal: delegate(Popup pPopup)
		{
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(pPopup.LeftButton), null, new DeviceManager.AndroidButtonEvent(pPopup.LeftButton));
		}, pOnHide: delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, pOkayCallback: null, pCancelCallback: delegate
		{
			// The pack is looked up again when the button is pressed rather than reusing the local
			// above.
			Managers.Game.currentShiftPack = Managers.Game.GetShiftPackFromID(4);
			Managers.Game.SetState(GameState.PACK_SELECT);
		});
	}

	/// <summary>
	/// Shown when too few stars are held: &lt;HOWMANY&gt; in the message becomes pStarsNeeded, so
	/// 12 appears as "12". The left LetsGo button only closes; the right button buys GameUnlock.
	/// </summary>
	public static void Popup_IAP_RampageLocked(int pStarsNeeded)
	{
		PopupManager.Popup_Show_IAP(LanguageManager.String_TryGetValue("GameUnlock.PopUp.RampageLocked.Title"), LanguageManager.String_TryGetValue("GameUnlock.PopUp.RampageLocked.Message").Replace("<HOWMANY>", pStarsNeeded.ToString()), LanguageManager.String_TryGetValue("GameUnlock.PopUp.RampageLocked.LetsGoButton"), LanguageManager.String_TryGetValue("GameUnlock.PopUp.RampageLocked.UnlockButton"), delegate(Popup pPopup)
		{
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(pPopup.LeftButton), null, new DeviceManager.AndroidButtonEvent(pPopup.LeftButton));
		}, delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, null, delegate
		{
			MoneyManager.Purchase(IAPProduct.GameUnlock);
		});
	}

	/// <summary>
	/// Same as Popup_IAP_RampageLocked but with the PuzzleLocked text keys.
	/// </summary>
	public static void Popup_IAP_PuzzleLocked(int pStarsNeeded)
	{
		PopupManager.Popup_Show_IAP(LanguageManager.String_TryGetValue("GameUnlock.PopUp.PuzzleLocked.Title"), LanguageManager.String_TryGetValue("GameUnlock.PopUp.PuzzleLocked.Message").Replace("<HOWMANY>", pStarsNeeded.ToString()), LanguageManager.String_TryGetValue("GameUnlock.PopUp.PuzzleLocked.LetsGoButton"), LanguageManager.String_TryGetValue("GameUnlock.PopUp.PuzzleLocked.UnlockButton"), delegate(Popup pPopup)
		{
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(pPopup.LeftButton), null, new DeviceManager.AndroidButtonEvent(pPopup.LeftButton));
		}, delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, null, delegate
		{
			MoneyManager.Purchase(IAPProduct.GameUnlock);
		});
	}

	/// <summary>
	/// Untitled lock popup for the Rampage pack. The right button buys IAPProduct.Rampage, and the
	/// result arrives in PackUnlock_Purchase_Callback, which opens the confirmation on success.
	/// </summary>
	public static void Popup_PackUnlock_RampageLocked(int pStarsNeeded)
	{
		PopupManager.Popup_Show_IAP(string.Empty, LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.RampageLocked.Message").Replace("<HOWMANY>", pStarsNeeded.ToString()), LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.BackButton"), LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.UnlockButton"), delegate(Popup pPopup)
		{
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(pPopup.LeftButton), null, new DeviceManager.AndroidButtonEvent(pPopup.LeftButton));
		}, delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, null, delegate
		{
			MoneyManager.Purchase(IAPProduct.Rampage, PackUnlock_Purchase_Callback);
		});
	}

	/// <summary>
	/// Levels-locked variant: the caller's pBackButtonCallback runs on the left Back button and the
	/// message states the stars needed; the right button buys Rampage through
	/// PackUnlock_Purchase_Callback.
	/// </summary>
	public static void Popup_PackUnlock_RampageLevelsLocked(int pStarsNeeded, Action<Popup> pBackButtonCallback)
	{
		PopupManager.Popup_Show_IAP(string.Empty, LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.LevelsStarLocked.Message").Replace("<HOWMANY>", pStarsNeeded.ToString()), LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.BackButton"), LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.UnlockButton"), delegate(Popup pPopup)
		{
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(pPopup.LeftButton), null, new DeviceManager.AndroidButtonEvent(pPopup.LeftButton));
		}, delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, pBackButtonCallback, delegate
		{
			MoneyManager.Purchase(IAPProduct.Rampage, PackUnlock_Purchase_Callback);
		});
	}

	/// <summary>
	/// Confirms a Rampage purchase: shiftPacks[1] is made current before the popup shows, then
	/// appears as a Purchase reward with an empty count.
	/// </summary>
	public static void Popup_PackUnlock_RampagePurchaseConfirmed()
	{
		Managers.Game.currentShiftPack = Managers.Game.shiftPacks[1];
		PopupManager.PopUp_Show_Reward(RewardType.Purchase, string.Empty, LanguageManager.String_TryGetValue(UNLOCKED_PACK_TITLE), Managers.Game.shiftPacks[1].packArtPrefab, Vector3.one * 0.68f, LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.UnlockedRampage.Message"), LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.LetsGoButton"), LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.BackButton"), delegate(Popup pPopup)
		{
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(pPopup.LeftButton), null, new DeviceManager.AndroidButtonEvent(pPopup.LeftButton));
		}, delegate
		{
			// Restore sits in the second callback slot, the one Popup_Reward_PackUnlock leaves
			// null.
			DeviceManager.Android_Buttons_Restore();
		}, delegate(Popup pPopup)
		{
			// LetsGo leads to the pack's shift list unless the game is already in SHIFT_SELECT.
			if (Managers.Game.gameState != GameState.SHIFT_SELECT)
			{
				RewardPopup.GoToReward(pPopup, Managers.Game.shiftPacks[1], GameState.SHIFT_SELECT);
			}
		}, delegate(Popup pPopup)
		{
			// Back navigates only when the game is in GAMEPLAY, moving the player out to the shift
			// list; in any other state it only closes.
			if (Managers.Game.gameState == GameState.GAMEPLAY)
			{
				RewardPopup.GoToReward(pPopup, Managers.Game.shiftPacks[1], GameState.SHIFT_SELECT);
			}
		});
	}

	/// <summary>
	/// Puzzle counterpart of Popup_PackUnlock_RampageLocked, buying IAPProduct.Puzzle.
	/// </summary>
	public static void Popup_PackUnlock_PuzzleLocked(int pStarsNeeded)
	{
		PopupManager.Popup_Show_IAP(string.Empty, LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.PuzzleLocked.Message").Replace("<HOWMANY>", pStarsNeeded.ToString()), LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.BackButton"), LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.UnlockButton"), delegate(Popup pPopup)
		{
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(pPopup.LeftButton), null, new DeviceManager.AndroidButtonEvent(pPopup.LeftButton));
		}, delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, null, delegate
		{
			MoneyManager.Purchase(IAPProduct.Puzzle, PackUnlock_Purchase_Callback);
		});
	}

	/// <summary>
	/// Puzzle counterpart of Popup_PackUnlock_RampageLevelsLocked; the Back behavior comes from the
	/// caller.
	/// </summary>
	public static void Popup_PackUnlock_PuzzleLevelsLocked(int pStarsNeeded, Action<Popup> pBackButtonCallback)
	{
		PopupManager.Popup_Show_IAP(string.Empty, LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.LevelsStarLocked.Message").Replace("<HOWMANY>", pStarsNeeded.ToString()), LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.BackButton"), LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.UnlockButton"), delegate(Popup pPopup)
		{
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(pPopup.LeftButton), null, new DeviceManager.AndroidButtonEvent(pPopup.LeftButton));
		}, delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, pBackButtonCallback, delegate
		{
			MoneyManager.Purchase(IAPProduct.Puzzle, PackUnlock_Purchase_Callback);
		});
	}

	/// <summary>
	/// Same flow as the Rampage confirmation, using shiftPacks[2] and the UnlockedPuzzle message.
	/// </summary>
	public static void Popup_PackUnlock_PuzzlePurchaseConfirmed()
	{
		Managers.Game.currentShiftPack = Managers.Game.shiftPacks[2];
		PopupManager.PopUp_Show_Reward(RewardType.Purchase, string.Empty, LanguageManager.String_TryGetValue(UNLOCKED_PACK_TITLE), Managers.Game.shiftPacks[2].packArtPrefab, Vector3.one * 0.68f, LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.UnlockedPuzzle.Message"), LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.LetsGoButton"), LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.BackButton"), delegate(Popup pPopup)
		{
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(pPopup.LeftButton), null, new DeviceManager.AndroidButtonEvent(pPopup.LeftButton));
		}, delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, delegate(Popup pPopup)
		{
			if (Managers.Game.gameState != GameState.SHIFT_SELECT)
			{
				RewardPopup.GoToReward(pPopup, Managers.Game.shiftPacks[2], GameState.SHIFT_SELECT);
			}
		}, delegate(Popup pPopup)
		{
			if (Managers.Game.gameState == GameState.GAMEPLAY)
			{
				RewardPopup.GoToReward(pPopup, Managers.Game.shiftPacks[2], GameState.SHIFT_SELECT);
			}
		});
	}

	/// <summary>
	/// Frankenfizzy counterpart of the star lock popup; a successful purchase returns through
	/// PackUnlock_Purchase_Callback.
	/// </summary>
	public static void Popup_PackUnlock_FrankenfizzyLocked(int pStarsNeeded)
	{
		PopupManager.Popup_Show_IAP(string.Empty, LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.FrankenfizzyLocked.Message").Replace("<HOWMANY>", pStarsNeeded.ToString()), LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.BackButton"), LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.UnlockButton"), delegate(Popup pPopup)
		{
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(pPopup.LeftButton), null, new DeviceManager.AndroidButtonEvent(pPopup.LeftButton));
		}, delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, null, delegate
		{
			MoneyManager.Purchase(IAPProduct.Frankenfizzy, PackUnlock_Purchase_Callback);
		});
	}

	/// <summary>
	/// Frankenfizzy counterpart of the levels-locked popup.
	/// </summary>
	public static void Popup_PackUnlock_FrankenfizzyLevelsLocked(int pStarsNeeded, Action<Popup> pBackButtonCallback)
	{
		PopupManager.Popup_Show_IAP(string.Empty, LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.LevelsStarLocked.Message").Replace("<HOWMANY>", pStarsNeeded.ToString()), LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.BackButton"), LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.UnlockButton"), delegate(Popup pPopup)
		{
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(pPopup.LeftButton), null, new DeviceManager.AndroidButtonEvent(pPopup.LeftButton));
		}, delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, pBackButtonCallback, delegate
		{
			MoneyManager.Purchase(IAPProduct.Frankenfizzy, PackUnlock_Purchase_Callback);
		});
	}

	/// <summary>
	/// Looks the pack up by ID 7 rather than by list index and captures it in the handlers, so they
	/// navigate to that pack even if currentShiftPack changes before a button is pressed.
	/// </summary>
	public static void Popup_PackUnlock_FrankenfizzyPurchaseConfirmed()
	{
		ShiftPack shiftPackFromID = Managers.Game.GetShiftPackFromID(7);
		Managers.Game.currentShiftPack = shiftPackFromID;
		PopupManager.PopUp_Show_Reward(RewardType.Purchase, string.Empty, LanguageManager.String_TryGetValue(UNLOCKED_PACK_TITLE), shiftPackFromID.packArtPrefab, Vector3.one * 0.68f, LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.UnlockedFrankenfizzy.Message"), LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.LetsGoButton"), LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.BackButton"), delegate(Popup pPopup)
		{
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(pPopup.LeftButton), null, new DeviceManager.AndroidButtonEvent(pPopup.LeftButton));
		}, delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, delegate(Popup pPopup)
		{
			if (Managers.Game.gameState != GameState.SHIFT_SELECT)
			{
				RewardPopup.GoToReward(pPopup, shiftPackFromID, GameState.SHIFT_SELECT);
			}
		}, delegate(Popup pPopup)
		{
			if (Managers.Game.gameState == GameState.GAMEPLAY)
			{
				RewardPopup.GoToReward(pPopup, shiftPackFromID, GameState.SHIFT_SELECT);
			}
		});
	}

	/// <summary>
	/// Balanced Breakfast lock popup; its message key is in the GameUnlock group while its buttons
	/// use the LiteGameUnlock keys.
	/// </summary>
	public static void Popup_PackUnlock_BalancedBreakfastLocked(int pStarsNeeded)
	{
		PopupManager.Popup_Show_IAP(string.Empty, LanguageManager.String_TryGetValue("GameUnlock.PopUp.BalancedBreakfastLocked.Message").Replace("<HOWMANY>", pStarsNeeded.ToString()), LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.BackButton"), LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.UnlockButton"), delegate(Popup pPopup)
		{
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(pPopup.LeftButton), null, new DeviceManager.AndroidButtonEvent(pPopup.LeftButton));
		}, delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, null, delegate
		{
			MoneyManager.Purchase(IAPProduct.BalancedBreakfast, PackUnlock_Purchase_Callback);
		});
	}

	/// <summary>
	/// Balanced Breakfast counterpart of the levels-locked popup.
	/// </summary>
	public static void Popup_PackUnlock_BalancedBreakfastLevelsLocked(int pStarsNeeded, Action<Popup> pBackButtonCallback)
	{
		PopupManager.Popup_Show_IAP(string.Empty, LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.LevelsStarLocked.Message").Replace("<HOWMANY>", pStarsNeeded.ToString()), LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.BackButton"), LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.UnlockButton"), delegate(Popup pPopup)
		{
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(pPopup.LeftButton), null, new DeviceManager.AndroidButtonEvent(pPopup.LeftButton));
		}, delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, pBackButtonCallback, delegate
		{
			MoneyManager.Purchase(IAPProduct.BalancedBreakfast, PackUnlock_Purchase_Callback);
		});
	}

	/// <summary>
	/// The pack with ID 9 becomes current and its art shows at 0.6 scale; these handlers read
	/// currentShiftPack when pressed, so they follow any later change to it, unlike the
	/// Frankenfizzy version.
	/// </summary>
	public static void Popup_PackUnlock_BalancedBreakfastPurchaseConfirmed()
	{
		ShiftPack shiftPackFromID = Managers.Game.GetShiftPackFromID(9);
		Managers.Game.currentShiftPack = shiftPackFromID;
		PopupManager.PopUp_Show_Reward(RewardType.Purchase, string.Empty, LanguageManager.String_TryGetValue(UNLOCKED_PACK_TITLE), shiftPackFromID.packArtPrefab, Vector3.one * 0.6f, LanguageManager.String_TryGetValue("Unlock.Pack.BalancedBreakfast"), LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.LetsGoButton"), LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.BackButton"), delegate(Popup pPopup)
		{
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(pPopup.LeftButton), null, new DeviceManager.AndroidButtonEvent(pPopup.LeftButton));
		}, delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, delegate(Popup pPopup)
		{
			if (Managers.Game.gameState != GameState.SHIFT_SELECT)
			{
				RewardPopup.GoToReward(pPopup, Managers.Game.currentShiftPack, GameState.SHIFT_SELECT);
			}
		}, delegate(Popup pPopup)
		{
			if (Managers.Game.gameState == GameState.GAMEPLAY)
			{
				RewardPopup.GoToReward(pPopup, Managers.Game.currentShiftPack, GameState.SHIFT_SELECT);
			}
		});
	}

	/// <summary>
	/// Medal-gated lock popup: &lt;HOWMANY&gt; becomes pMedalsNeeded, and a successful purchase
	/// shows the shared pack reward for ID 4.
	/// </summary>
	public static void Popup_PackUnlock_UltimateBaggerLocked(int pMedalsNeeded)
	{
		PopupManager.Popup_Show_IAP(string.Empty, LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.UltimateBaggerLocked.Message").Replace("<HOWMANY>", pMedalsNeeded.ToString()), LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.BackButton"), LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.UnlockButton"), delegate(Popup pPopup)
		{
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(pPopup.LeftButton), null, new DeviceManager.AndroidButtonEvent(pPopup.LeftButton));
		}, delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, null, delegate
		{
			MoneyManager.Purchase(IAPProduct.UltimateBagger, PackUnlock_Purchase_Callback);
		});
	}

	/// <summary>
	/// Medal-gated lock for the EndlessRampage product; success shows the shared reward for pack ID
	/// 5.
	/// </summary>
	public static void Popup_PackUnlock_EndlessRampageLocked(int pMedalsNeeded)
	{
		PopupManager.Popup_Show_IAP(string.Empty, LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.EndlessRampageLocked.Message").Replace("<HOWMANY>", pMedalsNeeded.ToString()), LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.BackButton"), LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.UnlockButton"), delegate(Popup pPopup)
		{
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(pPopup.LeftButton), null, new DeviceManager.AndroidButtonEvent(pPopup.LeftButton));
		}, delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, null, delegate
		{
			MoneyManager.Purchase(IAPProduct.EndlessRampage, PackUnlock_Purchase_Callback);
		});
	}

	/// <summary>
	/// Medal-gated lock for the PowerSurge product; success shows the shared reward for pack ID 6.
	/// </summary>
	public static void Popup_PackUnlock_PowerSurgeLocked(int pMedalsNeeded)
	{
		PopupManager.Popup_Show_IAP(string.Empty, LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.PowerSurgeLocked.Message").Replace("<HOWMANY>", pMedalsNeeded.ToString()), LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.BackButton"), LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.UnlockButton"), delegate(Popup pPopup)
		{
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(pPopup.LeftButton), null, new DeviceManager.AndroidButtonEvent(pPopup.LeftButton));
		}, delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, null, delegate
		{
			MoneyManager.Purchase(IAPProduct.PowerSurge, PackUnlock_Purchase_Callback);
		});
	}

	/// <summary>
	/// Purchase result handler for the PackUnlock popups. On success the product picks the
	/// confirmation: the four star-gated products have dedicated popups, while the three medal
	/// products reuse Popup_Reward_PackUnlock with RewardType.Purchase, so their count reads "0".
	/// Products not listed get no popup.
	/// </summary>
	private static void PackUnlock_Purchase_Callback(IAPProduct pProduct, bool pSuccess)
	{
		if (pSuccess)
		{
			switch (pProduct)
			{
			case IAPProduct.Rampage:
				Popup_PackUnlock_RampagePurchaseConfirmed();
				break;
			case IAPProduct.Puzzle:
				Popup_PackUnlock_PuzzlePurchaseConfirmed();
				break;
			case IAPProduct.Frankenfizzy:
				Popup_PackUnlock_FrankenfizzyPurchaseConfirmed();
				break;
			case IAPProduct.BalancedBreakfast:
				Popup_PackUnlock_BalancedBreakfastPurchaseConfirmed();
				break;
			case IAPProduct.UltimateBagger:
				Popup_Reward_PackUnlock(Managers.Game.GetShiftPackFromID(4), RewardType.Purchase);
				break;
			case IAPProduct.EndlessRampage:
				Popup_Reward_PackUnlock(Managers.Game.GetShiftPackFromID(5), RewardType.Purchase);
				break;
			case IAPProduct.PowerSurge:
				Popup_Reward_PackUnlock(Managers.Game.GetShiftPackFromID(6), RewardType.Purchase);
				break;
			}
		}
		else if (Managers.Game.gameState == GameState.GAMEPLAY)
		{
			Managers.Game.SetState(GameState.SHIFT_SELECT);
		}
	}

	/// <summary>
	/// Lite-build notice with only a Back button: the right label is empty and both button
	/// callbacks are null, so nothing is sold or navigated.
	/// </summary>
	public static void Popup_Lite_RampageLocked(int pStarsNeeded)
	{
		PopupManager.Popup_Show_IAP(string.Empty, LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.RampageLocked.MessageShorter").Replace("<HOWMANY>", pStarsNeeded.ToString()), LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.BackButton"), string.Empty, delegate(Popup pPopup)
		{
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(pPopup.LeftButton), null, new DeviceManager.AndroidButtonEvent(pPopup.LeftButton));
		}, delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, null, null);
	}

	/// <summary>
	/// Puzzle version of the lite notice; only the message key differs.
	/// </summary>
	public static void Popup_Lite_PuzzleLocked(int pStarsNeeded)
	{
		PopupManager.Popup_Show_IAP(string.Empty, LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.PuzzleLocked.MessageShorter").Replace("<HOWMANY>", pStarsNeeded.ToString()), LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.BackButton"), string.Empty, delegate(Popup pPopup)
		{
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(pPopup.LeftButton), null, new DeviceManager.AndroidButtonEvent(pPopup.LeftButton));
		}, delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, null, null);
	}

	/// <summary>
	/// Frankenfizzy version of the lite notice; only the message key differs.
	/// </summary>
	public static void Popup_Lite_FrankenfizzyLocked(int pStarsNeeded)
	{
		PopupManager.Popup_Show_IAP(string.Empty, LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.FrankenfizzyLocked.MessageShorter").Replace("<HOWMANY>", pStarsNeeded.ToString()), LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.BackButton"), string.Empty, delegate(Popup pPopup)
		{
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(pPopup.LeftButton), null, new DeviceManager.AndroidButtonEvent(pPopup.LeftButton));
		}, delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, null, null);
	}

	/// <summary>
	/// Balanced Breakfast version of the lite notice; only the message key differs.
	/// </summary>
	public static void Popup_Lite_BalancedBreakfastLocked(int pStarsNeeded)
	{
		PopupManager.Popup_Show_IAP(string.Empty, LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.BalancedBreakfastLocked.MessageShorter").Replace("<HOWMANY>", pStarsNeeded.ToString()), LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.BackButton"), string.Empty, delegate(Popup pPopup)
		{
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(pPopup.LeftButton), null, new DeviceManager.AndroidButtonEvent(pPopup.LeftButton));
		}, delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, null, null);
	}

	/// <summary>
	/// Shown when the next level is unavailable in the lite build. Both buttons load the next
	/// shift; LetsGo first records the NextLevelLocked analytics event and opens the paid-version
	/// link.
	/// </summary>
	public static void Popup_Lite_NextLevelLocked()
	{
		PopupManager.Popup_Show_IAP(string.Empty, LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.ContentUnavailable.NextLevel.Message"), LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.NotNowButton"), LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.LetsGoButton"), delegate(Popup pPopup)
		{
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(pPopup.LeftButton), null, new DeviceManager.AndroidButtonEvent(pPopup.LeftButton));
		}, delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, delegate
		{
			Managers.Game.currentShiftPack.LoadNextShift();
		}, delegate
		{
			AnalyticsManager.Lite_Set(AnalyticsManager.AnalyticsLite.NextLevelLocked);
			LiteManager.LinkToPaidVersion();
			Managers.Game.currentShiftPack.LoadNextShift();
		});
	}

	public static void Popup_Lite_CompletedAllLevels()
	{
		// Shows the lite upsell at most once: the flag is set before showing, so later calls do
		// nothing even if the first popup was never answered.
		if (!Managers.Profile.Lite_SawGameFinishedPopup_Get())
		{
			Managers.Profile.Lite_SawGameFinishedPopup_Set(sawIt: true);
			Popup_Lite_Upsell(AnalyticsManager.AnalyticsLite.AllLevelsComplete);
		}
	}

	/// <summary>
	/// pWhere is recorded only when LetsGo is pressed, just before linking to the paid version;
	/// NotNow only closes.
	/// </summary>
	public static void Popup_Lite_Upsell(AnalyticsManager.AnalyticsLite pWhere)
	{
		// The Incross build target uses its own message key; every other target gets the standard
		// upsell text.
		PopupManager.Popup_Show_IAP(pTitle: string.Empty, pMessage: (BuildSettings.BuildTarget == HVBuildTarget.Incross) ? LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.Upsell.Message.Incross") : LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.Upsell.Message"), pLeftButtonText: LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.NotNowButton"), pRightButtonText: LanguageManager.String_TryGetValue("LiteGameUnlock.PopUp.LetsGoButton"), pOpenedCallback: delegate(Popup pPopup)
		{
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(pPopup.LeftButton), null, new DeviceManager.AndroidButtonEvent(pPopup.LeftButton));
		}, pClosedCallback: delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, pLeftButtonCallback: null, pRightButtonCallback: delegate
		{
			AnalyticsManager.Lite_Set(pWhere);
			LiteManager.LinkToPaidVersion();
		});
	}

	/// <summary>
	/// Free coin gift. The localized message is a format string whose {0} receives the count,
	/// grouped with N0 (12500 becomes "12,500" where the culture groups with commas) and wrapped in
	/// color tags that reset afterward.
	/// </summary>
	public static void Popup_Coins_Freebie(int pFreeCoinCount)
	{
		string message = LanguageManager.String_TryGetValue("Popup.FreeCoins.Message");
		message = string.Format(message, "[#FFDE59]" + pFreeCoinCount.ToString("N0") + "[#FFFFFF]");
		PopupManager.Popup_Show_Coin(LanguageManager.String_TryGetValue("Popup.FreeCoins.Title"), message, LanguageManager.String_TryGetValue("GameCenter.PopUp.Disabled.Button"), null, Vector3.one, Vector3.zero, delegate(Popup popup)
		{
			// Applies this key's font template to the coin popup's message label, keeping its
			// current position.
			CoinPopup coinPopup = popup as CoinPopup;
			LanguageManager.FontTemplate_Set("Popup.FreeCoins.Message", ref coinPopup.messageLabel, coinPopup.messageLabel.transform.localPosition);
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(popup.LeftButton), null, new DeviceManager.AndroidButtonEvent(popup.LeftButton));
		}, delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, null);
	}

	/// <summary>
	/// Earned-coin summary. Returns if FrenzyMode.inst is null, because the icon prefab comes from
	/// its resources; the message is empty and the four numbers go to the CoinsEarnedUI on the
	/// spawned icon once it is revealed.
	/// </summary>
	public static void Popup_Coins_PerformanceFreebie(int pStarCount, int pMedalCount, int pStarCoins, int pMedalCoins)
	{
		if (FrenzyMode.inst == null)
		{
			return;
		}
		PopupManager.Popup_Show_Coin(LanguageManager.String_TryGetValue("Popup.FreeCoins.Title"), string.Empty, LanguageManager.String_TryGetValue("GameCenter.PopUp.Disabled.Button"), FrenzyMode.inst.resources.tutorialCoinsEarnedPrefab, Vector3.one, Vector3.zero, delegate(Popup popup)
		{
			// The icon exists only after reveal, so the data is pushed in here rather than before
			// showing.
			popup.GetIcon().GetComponent<CoinsEarnedUI>().SetData(pStarCount, pMedalCount, pStarCoins, pMedalCoins);
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(popup.LeftButton), null, new DeviceManager.AndroidButtonEvent(popup.LeftButton));
		}, delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, null);
	}

	/// <summary>
	/// Tutorial popups take a title, a button label, and a prefab from FrenzyMode.inst.resources
	/// that carries the content, so FrenzyMode.inst must be set before any of them is called.
	/// </summary>
	public static void Popup_Tutorial_Welcome()
	{
		PopupManager.Popup_Show_Tutorial(LanguageManager.String_TryGetValue("Tutorial.Welcome.Title"), LanguageManager.String_TryGetValue("GameCenter.PopUp.Disabled.Button"), FrenzyMode.inst.resources.tutorialWelcomePrefab, Vector3.one, Vector3.zero, delegate(Popup popup)
		{
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(popup.LeftButton), null, new DeviceManager.AndroidButtonEvent(popup.LeftButton));
		}, delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, null);
	}

	public static void Popup_Tutorial_Match3()
	{
		PopupManager.Popup_Show_Tutorial(LanguageManager.String_TryGetValue("Tutorial.Match3.Title"), LanguageManager.String_TryGetValue("GameCenter.PopUp.Disabled.Button"), FrenzyMode.inst.resources.tutorialMatch3Prefab, Vector3.one, Vector3.zero, delegate(Popup popup)
		{
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(popup.LeftButton), null, new DeviceManager.AndroidButtonEvent(popup.LeftButton));
		}, delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, null);
	}

	/// <summary>
	/// Reuses the Match3 title key with the 345 prefab.
	/// </summary>
	public static void Popup_Tutorial_Match345()
	{
		PopupManager.Popup_Show_Tutorial(LanguageManager.String_TryGetValue("Tutorial.Match3.Title"), LanguageManager.String_TryGetValue("GameCenter.PopUp.Disabled.Button"), FrenzyMode.inst.resources.tutorialMatch345Prefab, Vector3.one, Vector3.zero, delegate(Popup popup)
		{
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(popup.LeftButton), null, new DeviceManager.AndroidButtonEvent(popup.LeftButton));
		}, delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, null);
	}

	/// <summary>
	/// Untitled; the prefab carries all the content.
	/// </summary>
	public static void Popup_Tutorial_Multiplier()
	{
		PopupManager.Popup_Show_Tutorial(string.Empty, LanguageManager.String_TryGetValue("GameCenter.PopUp.Disabled.Button"), FrenzyMode.inst.resources.tutorialMultiplierPrefab, Vector3.one, Vector3.zero, delegate(Popup popup)
		{
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(popup.LeftButton), null, new DeviceManager.AndroidButtonEvent(popup.LeftButton));
		}, delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, null);
	}

	public static void Popup_Tutorial_Coins()
	{
		PopupManager.Popup_Show_Tutorial(LanguageManager.String_TryGetValue("Tutorial.Coins.Title"), LanguageManager.String_TryGetValue("GameCenter.PopUp.Disabled.Button"), FrenzyMode.inst.resources.tutorialCoinsPrefab, Vector3.one, Vector3.zero, delegate(Popup popup)
		{
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(popup.LeftButton), null, new DeviceManager.AndroidButtonEvent(popup.LeftButton));
			// Written on reveal, so the profile marks the coin tutorial as seen only once it has
			// opened.
			Managers.Profile.Tutorial_SawCoinsTutorial_Set(pSawIt: true);
		}, delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, null);
	}

	public static void Popup_Frenzy_Restart(Action<Popup> pRestartCallback)
	{
	}

	/// <summary>
	/// Leaderboard reset result: placeholders in the prefab's text are filled after reveal. The
	/// score is colored and formatted through Util.FormatScore, coins go through Util.FormatCoins,
	/// and rank and friend count use plain ToString.
	/// </summary>
	public static void Popup_LeaderboardReset_Success(int pScore, int pRank, int pActiveFriends, int pBonusCoins)
	{
		PopupManager.Popup_Show_Tutorial(string.Empty, LanguageManager.String_TryGetValue("Tutorial.Coins.Message.3"), Settings.Gui.leaderboardResetSuccessPrefab, Vector3.one, Vector3.zero, delegate(Popup popup)
		{
			popup.ReplaceText("<SCORE>", "[#FFDE59]" + Util.FormatScore(pScore) + "[#FFFFFF]");
			popup.ReplaceText("<RANK>", pRank.ToString());
			popup.ReplaceText("<FRIENDCOUNT>", pActiveFriends.ToString());
			popup.ReplaceText("<BONUSCOINS>", Util.FormatCoins(pBonusCoins));
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(popup.LeftButton), null, new DeviceManager.AndroidButtonEvent(popup.LeftButton));
		}, delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, null);
	}

	/// <summary>
	/// The failure variant fills only &lt;BONUSCOINS&gt;.
	/// </summary>
	public static void Popup_LeaderboardReset_Failure(int pBonusCoins)
	{
		PopupManager.Popup_Show_Tutorial(string.Empty, LanguageManager.String_TryGetValue("GameCenter.PopUp.Disabled.Button"), Settings.Gui.leaderboardResetFailurePrefab, Vector3.one, Vector3.zero, delegate(Popup popup)
		{
			popup.ReplaceText("<BONUSCOINS>", Util.FormatCoins(pBonusCoins));
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(popup.LeftButton), null, new DeviceManager.AndroidButtonEvent(popup.LeftButton));
		}, delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, null);
	}

	/// <summary>
	/// Challenge confirmation. The message is the localized "to" label, a space and the friend
	/// name, two newlines, then the challenge text with &lt;POINTS&gt; replaced by the colored
	/// score string as given.
	/// </summary>
	public static void Popup_Challenge_Sent(string pFriendName, string pPlayerScore)
	{
		string recipient = LanguageManager.String_TryGetValue("GameCenter.Challenge.Confirmation.To");
		string challenge = LanguageManager.String_TryGetValue("GameCenter.Challenge.Message");
		recipient = recipient + " " + pFriendName;
		challenge = challenge.Replace("<POINTS>", "[#FFDE59]" + pPlayerScore + "[#FFFFFF]");
		PopupManager.PopUp_Show_Generic(pTitle: string.Empty, pIconPrefab: FrenzyMode.inst.resources.gameCenterIconPrefab, pIconScale: Vector3.one, pIconOffset: Vector3.up, pMessage: recipient + "\n\n" + challenge, pOkayButtonText: LanguageManager.String_TryGetValue("GameCenter.PopUp.Disabled.Button"), pCancelButtonText: string.Empty, pSound: null, pOnReveal: delegate(Popup popup)
		{
			// Direct cast, so the popup must be a GenericPopup for its label to be styled.
			GenericPopup genericPopup = (GenericPopup)popup;
			LanguageManager.FontTemplate_Set("GameCenter.Challenge.Confirmation.Message", ref genericPopup.messageLabel, genericPopup.messageLabel.transform.localPosition);
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(popup.LeftButton), null, new DeviceManager.AndroidButtonEvent(popup.LeftButton));
		}, pOnHide: delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, pOkayCallback: null, pCancelCallback: null);
	}

	/// <summary>
	/// Shows nothing while the current shift is in PLACEMENT; the title is the literal "Facebook".
	/// Okay (Retry) runs pRetryCallback and Cancel only closes.
	/// </summary>
	public static void Popup_Facebook_CantConnect_Retry(Action<Popup> pRetryCallback)
	{
		if (Managers.Game.currentShift != null && Managers.Game.currentShift.gameplayState == GameplayState.PLACEMENT)
		{
			return;
		}
		PopupManager.PopUp_Show_Generic(pTitle: "Facebook", pIconPrefab: Resources.Load("Common/Icons/ui_popup_icon_quit") as GameObject, pIconScale: Vector3.one * 0.8f, pIconOffset: Vector3.up, pMessage: LanguageManager.String_TryGetValue("Facebook.CantConnect"), pOkayButtonText: LanguageManager.String_TryGetValue("Button.Retry"), pCancelButtonText: LanguageManager.String_TryGetValue("Button.Cancel"), pSound: null, pOnReveal: delegate(Popup popup)
		{
			GenericPopup genericPopup = popup as GenericPopup;
			LanguageManager.FontTemplate_Set("Facebook.CantConnect", ref genericPopup.messageLabel, genericPopup.messageLabel.transform.localPosition);
			DeviceManager.Android_Buttons_Save();
			// The first device slot presses the left button and the third presses the right one.
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(popup.LeftButton), null, new DeviceManager.AndroidButtonEvent(popup.RightButton));
		}, pOnHide: delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, pOkayCallback: pRetryCallback, pCancelCallback: null);
	}

	/// <summary>
	/// Same guard and text as the retry version, but a single button that only closes.
	/// </summary>
	public static void Popup_Facebook_CantConnect()
	{
		if (Managers.Game.currentShift != null && Managers.Game.currentShift.gameplayState == GameplayState.PLACEMENT)
		{
			return;
		}
		PopupManager.PopUp_Show_Generic(pTitle: "Facebook", pIconPrefab: Resources.Load("Common/Icons/ui_popup_icon_quit") as GameObject, pIconScale: Vector3.one * 0.8f, pIconOffset: Vector3.up, pMessage: LanguageManager.String_TryGetValue("Facebook.CantConnect"), pOkayButtonText: LanguageManager.String_TryGetValue("GameCenter.PopUp.Disabled.Button"), pCancelButtonText: string.Empty, pSound: null, pOnReveal: delegate(Popup popup)
		{
			GenericPopup genericPopup = popup as GenericPopup;
			LanguageManager.FontTemplate_Set("Facebook.CantConnect", ref genericPopup.messageLabel, genericPopup.messageLabel.transform.localPosition);
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(popup.LeftButton), null, new DeviceManager.AndroidButtonEvent(popup.RightButton));
		}, pOnHide: delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, pOkayCallback: null, pCancelCallback: null);
	}

	/// <summary>
	/// Logout confirmation: okay runs pOkCallback, cancel only closes; the first and third device
	/// slots map to left and right.
	/// </summary>
	public static void Popup_Facebook_Logout(Action<Popup> pOkCallback)
	{
		PopupManager.PopUp_Show_Generic(pTitle: LanguageManager.String_TryGetValue("Facebook.Logout.Title"), pIconPrefab: FrenzyMode.inst.resources.facebookIconPrefab, pIconScale: Vector3.one, pIconOffset: Vector3.zero, pMessage: LanguageManager.String_TryGetValue("Facebook.Logout.Message"), pOkayButtonText: LanguageManager.String_TryGetValue("GameCenter.PopUp.Disabled.Button"), pCancelButtonText: LanguageManager.String_TryGetValue("Button.Cancel"), pSound: null, pOnReveal: delegate(Popup popup)
		{
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(popup.LeftButton), null, new DeviceManager.AndroidButtonEvent(popup.RightButton));
		}, pOnHide: delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, pOkayCallback: pOkCallback, pCancelCallback: null);
	}

	/// <summary>
	/// Cross-promotion: TryIt, in the okay slot, makes frenzyPack current and enters GAMEPLAY
	/// directly; NotNow only closes.
	/// </summary>
	public static void Popup_Seedy_Lite_Upsell()
	{
		string message = LanguageManager.String_TryGetValue("Popup.BootyPromo.Message.1");
		PopupManager.PopUp_Show_Generic(LanguageManager.String_TryGetValue("Popup.BootyPromo.Title"), Settings.Gui.tryFrenzyPrefab, Vector3.one, Vector3.zero, message, LanguageManager.String_TryGetValue("Reward.UnlockedPack.Button.TryIt"), LanguageManager.String_TryGetValue("Reward.UnlockedPack.Button.NotNow"), null, delegate(Popup popup)
		{
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(popup.LeftButton), null, new DeviceManager.AndroidButtonEvent(popup.LeftButton));
		}, delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, delegate
		{
			Managers.Game.currentShiftPack = Managers.Game.frenzyPack;
			Managers.Game.SetState(GameState.GAMEPLAY);
		}, null);
	}

	/// <summary>
	/// Coin purchase receipt, formatted like the free coin gift but with the coins icon.
	/// </summary>
	public static void Popup_Upsell_Coins(int pAddedCoins)
	{
		string message = LanguageManager.String_TryGetValue("Upsell.PurchasedCoins");
		message = string.Format(message, "[#FFDE59]" + pAddedCoins.ToString("N0") + "[#FFFFFF]");
		PopupManager.Popup_Show_Coin(LanguageManager.String_TryGetValue("Upsell.PurchaseComplete"), message, LanguageManager.String_TryGetValue("GameCenter.PopUp.Disabled.Button"), FrenzyMode.inst.resources.coinsIconPrefab, Vector3.one, Vector3.zero, delegate(Popup popup)
		{
			CoinPopup coinPopup = (CoinPopup)popup;
			LanguageManager.FontTemplate_Set("Upsell.PurchasedCoins", ref coinPopup.messageLabel, coinPopup.messageLabel.transform.localPosition);
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(popup.LeftButton), null, new DeviceManager.AndroidButtonEvent(popup.LeftButton));
		}, delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, null);
	}

	/// <summary>
	/// Doubler purchase receipt; the icon is raised half a unit.
	/// </summary>
	public static void Popup_Upsell_Doubler()
	{
		PopupManager.Popup_Show_Coin(LanguageManager.String_TryGetValue("Upsell.PurchaseComplete"), LanguageManager.String_TryGetValue("Upsell.PurchasedDoubler"), LanguageManager.String_TryGetValue("GameCenter.PopUp.Disabled.Button"), FrenzyMode.inst.resources.coinsIconPrefab, Vector3.one, Vector3.up * 0.5f, delegate(Popup popup)
		{
			CoinPopup coinPopup = (CoinPopup)popup;
			LanguageManager.FontTemplate_Set("Upsell.PurchasedDoubler", ref coinPopup.messageLabel, coinPopup.messageLabel.transform.localPosition);
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(popup.LeftButton), null, new DeviceManager.AndroidButtonEvent(popup.LeftButton));
		}, delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, null);
	}

	/// <summary>
	/// Spread-the-word coin reward with neither title nor icon, formatted like the coin gift.
	/// </summary>
	public static void Popup_Upsell_SpreadWord(int pAddedCoins)
	{
		string message = LanguageManager.String_TryGetValue("Upsell.SpreadWord");
		message = string.Format(message, "[#FFDE59]" + pAddedCoins.ToString("N0") + "[#FFFFFF]");
		PopupManager.Popup_Show_Coin(string.Empty, message, LanguageManager.String_TryGetValue("GameCenter.PopUp.Disabled.Button"), null, Vector3.one, Vector3.zero, delegate(Popup popup)
		{
			CoinPopup coinPopup = (CoinPopup)popup;
			LanguageManager.FontTemplate_Set("Upsell.SpreadWord", ref coinPopup.messageLabel, coinPopup.messageLabel.transform.localPosition);
			DeviceManager.Android_Buttons_Save();
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(popup.LeftButton), null, new DeviceManager.AndroidButtonEvent(popup.LeftButton));
		}, delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, null);
	}

	/// <summary>
	/// Purchase error with the fail sound and a quit icon scaled (1.1, 1.1, 0.8) and raised one
	/// unit; a single okay button with no callback.
	/// </summary>
	public static void Popup_Error_Purchase()
	{
		AudioClip sound = (AudioClip)Resources.Load("Gameplay/SFX/sfx_level_fail");
		string titleKey = "Popup.Error.Purchase.Title";
		string messageKey = "Popup.Error.Purchase.Message";
		PopupManager.PopUp_Show_Generic(pTitle: LanguageManager.String_TryGetValue(titleKey), pIconPrefab: Resources.Load("Common/Icons/ui_popup_icon_quit") as GameObject, pIconScale: new Vector3(1.1f, 1.1f, 0.8f), pIconOffset: new Vector3(0f, 1f, 0f), pMessage: LanguageManager.String_TryGetValue(messageKey), pOkayButtonText: LanguageManager.String_TryGetValue("Popup.Error.Purchase.Button.Okay"), pCancelButtonText: string.Empty, pSound: sound, pOnReveal: delegate(Popup pPopup)
		{
			// Labels the popup through its data field.
			pPopup.data = "Error Pop-Up";
			DeviceManager.Android_Buttons_Save();
			// Only the first device slot is bound, and it hides the popup directly instead of
			// pressing a button; the other two slots are null.
			DeviceManager.Android_Buttons_Set(new DeviceManager.AndroidButtonEvent(delegate
			{
				pPopup.Hide();
			}), null, null);
		}, pOnHide: delegate
		{
			DeviceManager.Android_Buttons_Restore();
		}, pOkayCallback: null, pCancelCallback: null);
	}

	/// <summary>
	/// Game Center login error: one okay button, no callbacks, and no device-button save or
	/// restore.
	/// </summary>
	public static void Popup_GameCenter_LoginError()
	{
		PopupManager.PopUp_Show_Generic(pTitle: LanguageManager.String_TryGetValue("GameCenter.PopUp.Disabled.Title"), pIconPrefab: Resources.Load("Common/Icons/ui_popup_icon_quit") as GameObject, pIconScale: Vector3.one * 0.6f, pIconOffset: Vector3.zero, pMessage: LanguageManager.String_TryGetValue("GameCenter.PopUp.Disabled.Description"), pOkayButtonText: LanguageManager.String_TryGetValue("GameCenter.PopUp.Disabled.Button"), pCancelButtonText: string.Empty, pSound: null, pOnReveal: null, pOnHide: null, pOkayCallback: null, pCancelCallback: null);
	}
}
