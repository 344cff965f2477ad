/*
 * Plays frenzy rounds through the screens a player uses, after joining with a chosen count of
 * earlier rounds, coins and high score. The helpers here read the round's timer, score and the
 * shown against saved coins, find pickups of a kind, and tap a pickup until it goes. Tests cover
 * the intro and tutorial cards, scoring of matches and gold groceries, pickups, the multiplier and
 * its groups, the powerup shop and coin shop, each powerup, pause, and the results at time up. The
 * first round (none before) shows three cards and no multiplier; a round after one or more earlier
 * rounds shows fewer cards.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using UnityEngine;
using Xunit;
using static BagIt.Tests.Game;
using static BagIt.Tests.Frenzy;

namespace BagIt.Tests
{
	public class FrenzyTests
	{
		/// <summary>
		/// The leaderboard's entries in hierarchy order; Rows[0] is the player's.
		/// </summary>
		static FrenzyLeaderboardEntry[] Rows { get { return Mode.leaderboard.GetComponentsInChildren<FrenzyLeaderboardEntry>(); } }
		static float TimeLeft { get { return BAG_HUD.instance.timer.GetTime(); } }
		static float Score { get { return Mode.starGoal.goalValue; } }
		/// <summary>
		/// Shown coins include pending adjustments such as powerups chosen but not yet paid for;
		/// saved coins are only what has been committed.
		/// </summary>
		static int CoinsShown { get { return CurrencyManager.GetCurrency(); } }
		static int CoinsSaved { get { return CurrencyManager.Currency_Get(); } }

		static FrenzyPickup[] Pickups(FrenzyPickup.FrenzyPickupType type)
		{
			return Object.FindObjectsOfType<FrenzyPickup>().Where(p => p.pickupType == type).ToArray();
		}

		// Taps the pickup until it is collected, each time once nothing (the tentacle, a grocery) passes in front of it.
		static void Collect(FrenzyPickup pickup)
		{
			Camera cam = Camera.main;
			RunUntil(() =>
			{
				// Aims a ray from the camera through the screen point of the pickup's collider
				// centre and taps only when the first hit is the pickup's own object.
				if (pickup && Physics.RaycastAll(cam.ScreenPointToRay(cam.WorldToScreenPoint(pickup.GetComponent<Collider>().bounds.center)), Mathf.Infinity, -1)[0].collider.gameObject == pickup.gameObject)
					Tap(pickup.name);
				// Done once the pickup is destroyed, which Unity-style null treats as false.
				return !pickup;
			}, 120);
		}

		[Fact]
		public void ChallengeShowsTheIntroWithTheLeaderboardAndTheFirstRoundOpensWithItsTutorialCards()
		{
			Join();
			Assert.True(Shown(Mode.frenzyIntro));
			// The sixth row holds a single space.
			Assert.Equal(new[] { "YOU", "SEEDY", "THE MANAGER", "THE CASHIER", "A CUSTOMER", " " }, Rows.Take(6).Select(r => r.nameLabel.Text));
			Assert.Equal("42,000", Rows[1].scoreLabel.Text);
			Tap("FB_Login_Button");
			Assert.Equal(FacebookControl.FacebookState.LoggedOut, FacebookControl.GetState());
			// The login fails and the button stays on screen.
			Assert.True(Frontend.Shows("FB_Login_Button"));
			Tap("Frenzy_Intro_Tutorial");
			// The tutorial from the intro shows all four cards, the Multiplier one included.
			CloseCards("Welcome", "Match345", "Coins", "Multiplier");

			Play();
			Assert.Equal(GameplayState.PLACEMENT, Mode.gameplayState);
			// The first round itself shows only three; it has no multiplier, which is checked
			// below.
			CloseCards("Welcome", "Match345", "Coins");
			float left = TimeLeft;
			Engine.RunFrames(30);
			Assert.True(TimeLeft < left);
			// Play picked no powerup, yet the clear bag is in the round.
			Assert.NotNull(GameObject.Find("Powerup_ClearBag(Clone)"));
			Assert.Null(Mode.multiplierHUD);
			Assert.True(Managers.Profile.Tutorial_SawCoinsTutorial_Get());
		}

		[Fact]
		public void MatchesOfThreeAndFourScoreDoubledForEachGoldGroceryAndDropCoins()
		{
			Join();
			FirstComesGold();
			Play();
			CloseCards("Welcome", "Match345", "Coins");
			Bag("Milk", 0.5f, 1f);
			// FirstComesGold made only this first milk gold.
			Assert.Equal(GroceryFrenzyState.GOLD, GameplayShift.InBag("Milk").frenzyState);
			Bag("Milk", 1.5f, 1f);
			Bag("Milk", 2.5f, 1f);
			// Three milks at 10 each, plus 1000 for the match of three doubled: 30 + 2000 = 2030.
			Assert.Equal(30f + 1000f * 2, Score);
			RunUntil(() => Pickups(FrenzyPickup.FrenzyPickupType.COIN).Length == 1);
			int coins = CoinsSaved;

			// Two milks, a juice and the melons beside and on them; then juices on the juice and the melon, the last
			// joining a pair and a single: a match of four, whose lowest juice turns gold.
			Bag("Milk", 0.5f, 1f);
			Bag("Milk", 1.5f, 1f);
			Bag("OJ", 5.5f, 1f);
			Bag("Watermelon", 3.5f, 1f);
			Bag("Watermelon", 1.5f, 3f);
			Bag("OJ", 5.5f, 3f);
			Bag("OJ", 3.5f, 3f);
			float before = Score;
			Bag("OJ", 4.5f, 3f);
			// The fourth juice adds 10 for itself and 5000 × 2 for the match of four, 10,010 on
			// top of before.
			Assert.Equal(before + 10f + 5000f * 2, Score);
			Assert.Equal(GroceryFrenzyState.GOLD, GameplayShift.InBag("OJ").frenzyState);
			Assert.Equal(5, Mode.bag.bagData.groceries.Count);

			// The coin of the gold milk floats away and is collected on its own, for less.
			RunUntil(() => Pickups(FrenzyPickup.FrenzyPickupType.COIN).Length == 0);
			// The coin collected on its own gives the amount set for Pickup_Coin_Big_Auto.
			Assert.Equal(coins + CurrencyManager.GetAmount("Pickup_Coin_Big_Auto"), CoinsSaved);
		}

		[Fact]
		public void AMatchOfFiveEmptiesTheBagAndItsPickupsGiveTimeAndCoins()
		{
			Join();
			FirstComesGold();
			Play();
			CloseCards("Welcome", "Match345", "Coins");
			Bag("Milk", 0.5f, 1f);
			Bag("Milk", 1.5f, 1f);
			Bag("Milk", 3.5f, 1f);
			Bag("Milk", 4.5f, 1f);
			// The fifth milk fills the gap at 2.5 and completes the row of five: 5 × 10 + 10000 ×
			// 2 = 20,050.
			Bag("Milk", 2.5f, 1f);
			Assert.Equal(50f + 10000f * 2, Score);
			Assert.Empty(Mode.bag.bagData.groceries);

			// The tentacle knocks the gold milk away for a big coin; the match leaves a time bonus.
			RunUntil(() => Pickups(FrenzyPickup.FrenzyPickupType.COIN).Length == 1, 60);
			float left = TimeLeft;
			Collect(Pickups(FrenzyPickup.FrenzyPickupType.TIME).Single());
			// The bonus adds between 2.5 and 3 seconds, shown as "+3sec!".
			Assert.InRange(TimeLeft - left, 2.5f, 3f);
			int coins = CoinsSaved;
			Collect(Pickups(FrenzyPickup.FrenzyPickupType.COIN).Single());
			// Collected by tapping, the big coin gives 100.
			Assert.Equal(coins + 100, CoinsSaved);
			string[] shown = Object.FindObjectsOfType<BAG_TextEffect>().Select(t => t.GetComponent<SpriteText>().Text).ToArray();
			Assert.Contains("+3sec!", shown);
			Assert.Contains("+100", shown);
		}

		[Fact]
		public void TheSecondRoundTeachesTheMultiplierWhoseGroupsAndPowerupDoubleItUpToEight()
		{
			// One earlier round makes this the second, which teaches the multiplier.
			Join(1);
			Play("Multiplier");
			CloseCards("Multiplier");
			Assert.Equal("Milk and juice!", MultiplierRoller.CurrentGroup.triggerVFXTextLocalized);
			BagMilkAndJuice();
			Assert.Equal(2, Mode.scoringRules.GetMultiplier());
			RunUntil(() => MultiplierRoller.CurrentGroup != null);
			Assert.Equal("Two melons!", MultiplierRoller.CurrentGroup.triggerVFXTextLocalized);
			Bag("Watermelon", 1.5f, 1f);
			Bag("Watermelon", 1.5f, 3f);
			// Each lucky group made doubles the multiplier: 2, then 4, then 8.
			Assert.Equal(4, Mode.scoringRules.GetMultiplier());
			RunUntil(() => MultiplierRoller.CurrentGroup != null);
			Assert.Equal("Juice bar!", MultiplierRoller.CurrentGroup.triggerVFXTextLocalized);
			Bag("OJ", 5.5f, 3f);
			Bag("OJ", 3.5f, 3f);
			float before = Score;
			Bag("OJ", 4.5f, 3f);
			Assert.Equal(8, Mode.scoringRules.GetMultiplier());
			// At eight no further group is rolled.
			Assert.Null(MultiplierRoller.CurrentGroup);
			Assert.True(Score >= before + 1000f * 8);

			Tap("Powerup_Multiplier(Clone)(Clone)");
			Engine.RunFrames(40);
			// Tapped at eight, the multiplier powerup leaves it at eight.
			Assert.Equal(8, Mode.scoringRules.GetMultiplier());
		}

		[Fact]
		public void ThePowerupShopHoldsItsPricesUntilPlayRefundsThemOnBackAndSellsARerollOfTheLuckyGroup()
		{
			Join(2);
			// Stars on the first shift add a second popup after the free coins.
			Managers.Game.shiftPacks[0].shifts[0].starsEarned = 3;
			Tap("Frenzy_Intro_Next");
			RunUntil(() => PopupManager.GetPopupQueueLength() == 2);
			Assert.Equal("Free coins!", GameObject.Find("Title").GetComponent<SpriteText>().Text);
			TapPopup("Popup_Left_Button");
			Assert.Equal("30", GameObject.Find("Stars_Coins").GetComponent<SpriteText>().Text);
			TapPopup("Popup_Left_Button");
			// The save had no coins: 1000 free and 30 for the stars make 1030.
			Assert.Equal(1030, CoinsSaved);

			Tap("Choose_ClearBag");
			Tap("Choose_GoldBomb");
			// Chosen powerups lower only the shown coins: 1030 − 250 − 500 = 280, while 1030 stays
			// saved.
			Assert.Equal(1030 - 250 - 500, CoinsShown);
			Assert.Equal(1030, CoinsSaved);
			Tap("Frenzy_Powerups_Back");
			Assert.True(Shown(Mode.frenzyIntro));
			Assert.Equal(1030, CoinsShown);

			Tap("Frenzy_Intro_Next");
			Group group = MultiplierRoller.CurrentGroup;
			Tap("Roll_Button");
			Assert.NotSame(group, MultiplierRoller.CurrentGroup);
			Assert.Equal(MultiplierRoller.CurrentGroup.triggerVFXTextLocalized.ToUpper(), GameObject.Find("Lucky_Group_Choice").GetComponent<SpriteText>().Text);
			// The reroll takes 100 from the saved balance at once: 1030 − 100 = 930.
			Assert.Equal(930, CoinsSaved);
			Tap("Choose_FreezeTime");
			Tap("Frenzy_Powerups_Next");
			// Only FreezeTime is chosen now, since Back refunded the others; Next charges it: 930
			// − 250 = 680.
			Assert.Equal(680, CoinsSaved);
			RunUntil(() => Mode.gameplayState == GameplayState.PLACEMENT);
			// The third round shows only the Coins card.
			CloseCards("Coins");
			Assert.NotNull(GameObject.Find("Powerup_FreezeTime(Clone)(Clone)"));
		}

		[Fact]
		public void TheCoinShopOpensOnAShortfallAndFromTheCounterAndNothingUnpaidOrSignedOutGivesCoins()
		{
			Join(2);
			Tap("Frenzy_Intro_Next");
			TapPopup("Popup_Left_Button");
			Tap("Choose_ClearBag");
			Tap("Choose_GoldBomb");
			Tap("Choose_FreezeTime");
			Tap("Frenzy_Powerups_Next");
			Engine.RunFrames(2);
			Assert.True(Shown(Mode.frenzyUpsell));
			// The coin shop opens over the powerup screen, which stays shown.
			Assert.True(Shown(Mode.frenzyPowerups));
			Assert.Equal("NEED MORE COINS!", GameObject.Find("Upsell_Title").GetComponent<SpriteText>().Text);
			// The shop asks the server for its prices; with no server there, it shows its own once the request fails.
			Game.WaitUntil(() => GameObject.Find("Coins_Tier1_Price").GetComponent<SpriteText>().Text == "0.99");

			foreach (string item in new[] { "Coins_Tier1", "Coins_Tier2", "Coins_Tier3", "Coins_Tier4", "Coin_Doubler" })
			{
				Tap(item);
				RunUntil(() => PopupManager.GetPopupQueueLength() == 1);
				Assert.Equal("Purchase failed", GameObject.Find("Title").GetComponent<SpriteText>().Text);
				// Each failed purchase leaves a popup that must be closed before the next tap.
				TapPopup("Popup_Right_Button");
			}
			Tap("Facebook_Wall");
			Tap("Facebook_Share");
			Assert.Equal(1000, CoinsSaved);
			// Neither Facebook tap, signed out, gives coins or sets a flag.
			Assert.False(CurrencyManager.CurrencyDoubler_Get() || CurrencyManager.CurrencyFacebookWall_Get() || CurrencyManager.CurrencyFacebookShare_Get());

			Tap("Upsell_Close");
			Assert.False(Shown(Mode.frenzyUpsell));
			Tap("Coins_Button");
			Engine.RunFrames(2);
			Assert.True(Shown(Mode.frenzyUpsell));
			// Opened from the counter, the shop has a different title from the shortfall one.
			Assert.Equal("GET COINS", GameObject.Find("Upsell_Title").GetComponent<SpriteText>().Text);

			// Closed while the server has still to answer for the prices, the shop takes its sync overlay with it.
			Game.WaitUntil(() => !Managers.Gui.IsProcessing(), 10000);
			Tap("Upsell_Close");
			using (HttpListener server = new HttpListener())
			{
				// The listener accepts the price request but never answers it, so the request
				// waits while the shop is open.
				server.Prefixes.Add(Settings.Debug.serverURL);
				server.Start();
				Tap("Coins_Button");
				Assert.True(Managers.Gui.IsProcessing());
				// Closing the listener at the end of the block ends the request; the wait below is
				// for that.
				Tap("Upsell_Close");
			}
			Game.WaitUntil(() => CurrencyManager.prices.GetRemoteRequestState() != JsonNetFile.RequestState.WAITING);
			Assert.False(Shown(Mode.frenzyUpsell));
			Assert.False(Managers.Gui.IsProcessing());
		}

		[Fact]
		public void ClearBagFreezeTimeAndBonusTimeWorkWhenTapped()
		{
			Join(1);
			Play("ClearBag", "FreezeTime", "BonusTime");
			CloseCards("Multiplier");
			Bag("Milk", 0.5f, 1f);
			// A gap is left at 1.5, so the two milks make no match.
			Bag("Milk", 2.5f, 1f);

			Tap("Powerup_FreezeTime(Clone)(Clone)");
			Engine.RunFrames(20);
			float frozen = TimeLeft;
			Engine.RunFrames(60);
			// Twenty frames after the tap time is frozen, and it stays so for the next sixty.
			Assert.Equal(frozen, TimeLeft);
			Engine.RunFrames(150);
			Assert.True(TimeLeft < frozen);

			float left = TimeLeft;
			Tap("Powerup_BonusTime(Clone)(Clone)");
			Engine.RunFrames(90);
			Assert.True(TimeLeft > left);
			// Within 90 frames the bonus brings the timer up to between 59 and 60.
			Assert.InRange(TimeLeft, 59f, 60f);

			float score = Score;
			Bag bag = Mode.bag;
			Tap("Powerup_ClearBag(Clone)(Clone)");
			// The score rises by 20,000 at once, with no frame run.
			Assert.Equal(score + 10000f * 2, Score);
			// The old bag is destroyed and a new one takes its place.
			RunUntil(() => bag == null && Mode.bag != null);
			Assert.Empty(Mode.bag.bagData.groceries);
		}

		[Fact]
		public void TheStreakSendsFiveOfAKindGoldRushGildsTheBagAndGoldBombBlastsIt()
		{
			List<string> spawned = new List<string>();
			Join(1);
			// Names without "(Clone)", so they can be passed to Bag.
			EventManager.AddListener(e => spawned.Add(((BAG_Grocery)e.userInfo).name.Replace("(Clone)", "")), EventKind.EventGrocerySpawned);
			Play("GoldRush", "GoldBomb", "ConveyorStreak");
			CloseCards("Multiplier");
			RunUntil(() => spawned.Count >= 2);
			Bag("Milk", 0.5f, 1f);
			Bag(spawned[1], 4f, 1.5f);
			Bag(spawned[1], 4f, 4f);
			RunUntil(() => spawned.Count >= 6);
			// The second through sixth groceries spawned are all of one kind.
			Assert.Single(spawned.Skip(1).Take(5).Distinct());

			Tap("Powerup_GoldRush(Clone)(Clone)");
			// All three groceries in the bag turn gold.
			Assert.Equal(3, Mode.bag.bagData.groceries.Count(g => g.owner.frenzyState == GroceryFrenzyState.GOLD));
			Tap("Powerup_GoldBomb(Clone)(Clone)");
			Assert.Empty(Mode.bag.bagData.groceries);
			// Three coins come out, as many as gold groceries were blasted.
			Assert.Equal(3, Pickups(FrenzyPickup.FrenzyPickupType.COIN).Length);
		}

		[Fact]
		public void PauseStopsTheRoundShowsTheBestScoreAndQuitsToThePowerupShop()
		{
			Join(1, 0, 12345);
			Play();
			CloseCards("Multiplier");
			Tap("Pause_Button");
			Assert.True(Shown(Mode.frenzyPause));
			Assert.Equal(0f, Time.timeScale);
			// The high score from the save shows with a thousands separator.
			Assert.Equal("12,345", GameObject.Find("Frenzy_Best_Score").GetComponent<SpriteText>().Text);
			Tap("Frenzy_Pause_Tutorial");
			CloseCards("Welcome", "Match345", "Coins", "Multiplier");
			Tap("Frenzy_Resume_Button");
			Assert.Equal(1f, Time.timeScale);
			Assert.False(Shown(Mode.frenzyPause));

			FrenzyMode round = Mode;
			Tap("Pause_Button");
			Tap("Frenzy_Quit_Button");
			RunUntil(() => Mode != null && Mode != round && Shown(Mode.frenzyPowerups));
			// Quitting does not count the round: the one earlier round from Join(1) is still the
			// count.
			Assert.Equal(1, Mode.shiftData.successfulPlaythroughs);
			// Time runs again after the quit.
			Assert.Equal(1f, Time.timeScale);
		}

		[Fact]
		public void TimeUpTalliesTheScorePaysForAHighScoreAndGoesOnOrBack()
		{
			string dir = Join();
			Play();
			CloseCards("Welcome", "Match345", "Coins");
			Bag("Milk", 0.5f, 1f);
			RunUntil(() => Shown(Mode.frenzyResults), 3000);
			// Waits for the coins tally and the Facebook button to be ready before reading the
			// results.
			Game.WaitUntil(() => Mode.frenzyResults.coinsLabel.Text == "+ 250 coins" && GameObject.Find("FB_Login_Button").GetComponent<UIButton3D>().controlIsEnabled, 15000);

			// Time up set off the clear bag: the milk scored 10 and was blasted for 10,000.
			Assert.Equal("10,010", Mode.frenzyResults.tallyLabel.Text);
			Assert.Equal(Vector3.one, Mode.frenzyResults.highScoreStamp.transform.localScale);
			// The tally becomes the new high score, and this round counts as the first played
			// through.
			Assert.Equal(10010, Mode.shiftData.highScore);
			Assert.Equal(1, Mode.shiftData.successfulPlaythroughs);
			// The player's row shows the new score.
			Assert.Equal("10,010", Rows[0].scoreLabel.Text);
			Assert.Equal(250, CoinsSaved);

			FrenzyMode round = Mode;
			Tap("Frenzy_Results_Next");
			RunUntil(() => Mode != null && Mode != round && Shown(Mode.frenzyPowerups));
			// The payout was written to c.data by the time the next round's powerup screen is up.
			Assert.Contains("currency=250", System.IO.File.ReadAllText(System.IO.Path.Combine(dir, "c.data")));
			Tap("Frenzy_Powerups_Back");
			Tap("Frenzy_Intro_Back");
			RunUntil(() => Managers.Game.gameState == GameState.MAIN_MENU && Application.loadedLevelName == "lvl_frontend");
			Assert.Empty(Engine.Errors);
		}
	}
}
