/*
 * Checks the coin and lucky-group rules under the frenzy screens: earning, spending and the
 * doubler, saved across a quit and a fresh Host.Start; a pending balance that shows at once but is
 * saved only on commit; and rerolls or a made group when one lucky group is left. Each test sets
 * the save and groups first, then joins through the Frenzy helpers.
 */
using System.IO;
using BagIt.Player;
using UnityEngine;
using Xunit;
using static BagIt.Tests.Game;
using static BagIt.Tests.Frenzy;

namespace BagIt.Tests
{
	public class FrenzyRulesTests
	{
		[Fact]
		public void CoinsEarnedAndSpentAreSavedAndTheDoublerDoublesOnlyTheEarningsThatAskForIt()
		{
			string dir = Frenzy.Boot();
			// Before the doubler, an earning that asks for doubling still gives 100.
			Assert.Equal(100, CurrencyManager.Earn(100, true));
			CurrencyManager.Spend(30);
			CurrencyManager.PurchaseDoubler();
			Assert.Equal(200, CurrencyManager.Earn(100, true));
			Assert.Equal(100, CurrencyManager.Earn(100, false));
			// 370 = 100 − 30 + 200 + 100, so buying the doubler takes nothing from the balance
			// here.
			Assert.Equal(370, CurrencyManager.GetCurrency());
			Application.Quit();
			Assert.Contains("currency=370", File.ReadAllText(Path.Combine(dir, "c.data")));

			// Starts the game again on the same folder, so the balance and the doubler below come
			// from the saved files.
			MoneyManager.Dispose();
			Host.Start(dir);
			Game.WaitUntil(() => Managers.instance != null && Managers.Game.gameState == GameState.MAIN_MENU, 20000);
			Assert.Equal(370, CurrencyManager.GetCurrency());
			// The doubler is still owned after the restart: 10 asked to be doubled gives 20.
			Assert.Equal(20, CurrencyManager.Earn(10, true));
		}

		[Fact]
		public void APendingBalanceShowsAtOnceButIsSavedOnlyWhenCommittedAndCancelDropsIt()
		{
			Boot(0, 300);
			CurrencyManager.AdjustBalance(-250);
			CurrencyManager.AdjustBalance(-100);
			// 300 − 250 − 100 shows as −50 and counts as broke, while the saved balance stays 300.
			Assert.Equal(-50, CurrencyManager.GetCurrency());
			Assert.True(CurrencyManager.IsBroke());
			Assert.Equal(300, CurrencyManager.Currency_Get());
			CurrencyManager.AdjustBalance(100);
			CurrencyManager.CommitBalance();
			// The pending total, −250 after the +100, is committed: 300 − 250 = 50.
			Assert.Equal(50, CurrencyManager.Currency_Get());

			CurrencyManager.AdjustBalance(-50);
			CurrencyManager.CancelBalance();
			Assert.Equal(50, CurrencyManager.GetCurrency());
			CurrencyManager.Earn(10, false);
			// Earn goes straight to the saved balance: 50 + 10 = 60.
			Assert.Equal(60, CurrencyManager.Currency_Get());
		}

		[Fact]
		public void ARerollWithASingleLuckyGroupLeftKeepsItAndStillCosts()
		{
			Boot(3, 500);
			foreach (Group group in Managers.Grouping.groups)
				group.useInFrenzy = group.name == "Snacks";
			Challenge();
			Tap("Frenzy_Intro_Next");
			Assert.Equal("Snacks", MultiplierRoller.CurrentGroup.name);
			Tap("Roll_Button");
			Assert.Equal("Snacks", MultiplierRoller.CurrentGroup.name);
			// The reroll took 100 of the 500 from the saved balance, though the group did not
			// change.
			Assert.Equal(400, CurrencyManager.Currency_Get());
		}

		[Fact]
		public void MakingTheOnlyLuckyGroupLeavesNoneToRollFor()
		{
			Boot(3, 500);
			foreach (Group group in Managers.Grouping.groups)
				group.useInFrenzy = group.name == "MilkAndJuice";
			Challenge();
			Play();
			CloseCards("Coins");
			BagMilkAndJuice();
			Assert.Equal(2, Mode.scoringRules.GetMultiplier());
			// Waits, up to 300, for the label to finish scaling in before reading it.
			RunUntil(() => Mode.multiplierHUD.groupLabel.transform.localScale == Vector3.one, 300);
			Assert.Null(MultiplierRoller.CurrentGroup);
			Assert.Equal(string.Empty, Mode.multiplierHUD.groupLabel.Text);
		}
	}
}
