/*
 * Checks each mode's scoring thresholds by calling the hooks on `shift.scoringRules` directly,
 * with no play needed, and then reading either `starGoal.goalValue` or the time-limit clock.
 * `Start(pack, shift)` opens a shift, and `Clock` is looked up afresh on each use. `TimeBonus`
 * measures one hook call at a time. It can only report that call's own bonus if `AddTime(-100)`
 * leaves the clock at zero, which the zero expectations below depend on. The survival-star and
 * medal-icon checks read the shift's goal and intro panel without scoring anything.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static BagIt.Tests.Game;
using static BagIt.Tests.GameplayShift;

namespace BagIt.Tests
{
	// The rules the modes rest on: each scoring hook's thresholds, the survival clock's stars and the medal icons.
	public class ModesScoringTests
	{
		static BAG_GoalTimeLimit Clock { get { return Object.FindObjectOfType<BAG_GoalTimeLimit>(); } }

		/// <summary>
		/// `GameObject.Find` returns the first object with this name, so with several strikes on
		/// screen this is the one `Strike` marks and later wins back.
		/// </summary>
		static PackedSprite FirstStrike { get { return GameObject.Find("Strike(Clone)").GetComponent<PackedSprite>(); } }

		// Breaks the first grocery on the belt (a strike where strikes show) and returns the strike it marked.
		static PackedSprite Strike()
		{
			// Waits until the belt holds something, so that index 0 exists before it is broken.
			RunUntil(() => Current.conveyor.HasGroceries());
			Current.conveyor.groceriesOnConveyor[0].Break();
			Assert.Equal((int)StrikeState.Employee_Mistake, FirstStrike.CurAnimIndex);
			return FirstStrike;
		}

		// The seconds a hook call adds to an empty clock.
		static float TimeBonus(System.Action hook)
		{
			Clock.AddTime(-100f);
			hook();
			return Clock.GetTime();
		}

		[Fact]
		public void ExpressLaneScoresBagsByFullnessAndWinsBackAStrikePerBag()
		{
			BAG_BaseMode shift = Start(4, 0);
			// Each pair sits on one side of a boundary: 100 scores 50, 99 and 95 score 20, 94 and
			// 85 score 5, and 84 scores 0. This puts the bands at 100, 95 and 85, each inclusive.
			float[] fullness = { 100, 99, 95, 94, 85, 84 };
			float[] points = { 50, 20, 20, 5, 5, 0 };
			for (int i = 0; i < fullness.Length; i++)
			{
				// The goal is reset before every bag, so each assertion sees one bag's points
				// rather than a running total.
				shift.starGoal.goalValue = 0f;
				shift.scoringRules.BagFinished(new BagData { fullnessPercent = fullness[i] });
				Assert.Equal(points[i], shift.starGoal.goalValue);
			}

			PackedSprite strike = Strike();
			// A 50% bag scores nothing, yet it still collapses the strike, so winning a strike
			// back does not depend on points.
			shift.scoringRules.BagFinished(new BagData { fullnessPercent = 50 });
			Assert.Equal((int)StrikeState.Collapsed_Strike, strike.CurAnimIndex);
		}

		[Fact]
		public void PowerSurgeBuysTimeByFullnessChargesBreaksAndWinsBackAStrikePerBagSent()
		{
			BAG_BaseMode shift = Start(6, 0);
			RunUntil(() => shift.conveyor.HasGroceries());
			// The bands are 95 or more for 30 seconds, 75 or more for 10, and 50 or more for 5; 49
			// earns 0.
			float[] fullness = { 100, 95, 94, 75, 74, 50, 49 };
			float[] seconds = { 30, 30, 10, 10, 5, 5, 0 };
			for (int i = 0; i < fullness.Length; i++)
				Assert.Equal(seconds[i], TimeBonus(() => shift.scoringRules.BagFinished(new BagData { fullnessPercent = fullness[i] })));

			// The 49% bag left the clock at 0, so it now holds 20. The break takes 5 of those,
			// giving 15, and one point off the goal, taking it from 5 to 4.
			Clock.AddTime(20f);
			shift.starGoal.goalValue = 5f;
			PackedSprite strike = Strike();
			Assert.Equal(15f, Clock.GetTime());
			Assert.Equal(4f, shift.starGoal.goalValue);
			// Here it is the bag button hook, not `BagFinished`, that wins the strike back,
			// passing the bag currently on screen.
			shift.scoringRules.BagButtonPressed(shift.bag.bagData);
			Assert.Equal((int)StrikeState.Collapsed_Strike, strike.CurAnimIndex);
		}

		[Fact]
		public void RampageGivesFivePointsOncePerComboOfFive()
		{
			BAG_BaseMode shift = Start(2, 0);
			int[] combo = { 4, 5, 6, 7 };
			// Combo 4 gives 0 and combo 5 gives 5. Combos 6 and 7 add nothing more, so the bonus
			// comes once per combo.
			float[] points = { 0, 5, 5, 5 };
			for (int i = 0; i < combo.Length; i++)
			{
				shift.scoringRules.GroceryBrokenCombo(combo[i]);
				Assert.Equal(points[i], shift.starGoal.goalValue);
			}
			// Ending the combo re-arms the bonus, so a second combo of five lifts the goal from 5
			// to 10.
			shift.scoringRules.GroceryBrokenComboEnded(7);
			shift.scoringRules.GroceryBrokenCombo(5);
			Assert.Equal(10, shift.starGoal.goalValue);
		}

		[Fact]
		public void EndlessRampageAddsTimeAtCombosOfFiveTenAndFifteen()
		{
			BAG_BaseMode shift = Start(5, 0);
			// Combos 1 to 16 are each measured from an empty clock. Only 5, 10 and 15 add time (5,
			// 8 and 15 seconds), and 16 adds none.
			float[] added = Enumerable.Range(1, 16).Select(n => TimeBonus(() => shift.scoringRules.GroceryBrokenCombo(n))).ToArray();
			Assert.Equal(new float[] { 0, 0, 0, 0, 5, 0, 0, 0, 0, 8, 0, 0, 0, 0, 15, 0 }, added);
		}

		[Fact]
		public void TheComboRulesAddEightSecondsAtEveryTenInARow()
		{
			BAG_BaseMode shift = Start(2, 3);
			// Only whether a bonus was added is checked, at every n from 1 to 31; the expected
			// positions are 10, 20 and 30.
			int[] bonusAt = Enumerable.Range(1, 31).Where(n => TimeBonus(() => shift.scoringRules.GroceryBrokenCombo(n)) > 0f).ToArray();
			Assert.Equal(new[] { 10, 20, 30 }, bonusAt);
		}

		[Fact]
		public void ASurvivalClockGivesNoStarBeforeItsFirstTime()
		{
			BAG_BaseMode shift = Start(5, 0, false);
			// The boundaries are 25, 40 and 55 seconds, each inclusive, so 24.9 seconds still
			// earns no star.
			float[] seconds = { 24.9f, 25, 40, 55 };
			int[] stars = { 0, 1, 2, 3 };
			for (int i = 0; i < seconds.Length; i++)
			{
				shift.starGoal.goalValue = seconds[i];
				Assert.Equal(stars[i], shift.starGoal.GetStarsAchieved());
			}
		}

		[Fact]
		public void TheSidewaysAndAverageFullnessMedalsShowTheirOwnIcons()
		{
			// Each medal icon is spawned as the first child of its icon position on the intro
			// panel.
			Assert.Equal("Medal_Not_Upright(Clone)", Start(7, 0, false).introPanel.medalsComponent.goldMedalIconPosition.GetChild(0).name);
			Assert.Equal("Medal_Bag_Fullness(Clone)", Start(4, 0, false).introPanel.medalsComponent.silverMedalIconPosition.GetChild(0).name);
		}
	}
}
