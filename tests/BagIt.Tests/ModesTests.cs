/*
 * Plays each special mode's shift the way a player would. `Bag` places groceries at grid cells,
 * `Fingers` taps and drags, and `RunUntil` and `WaitForResultsButtons` advance the engine until a
 * condition holds or the results screen is up. Assertions read back the shift's state: bags sent,
 * goal value, medals, strikes, gameplay state and the floating text effects. `Shows` matches a
 * text effect's label exactly, newline included, so every expected string must be written out in
 * full.
 */
using System.Linq;
using BagIt.Player;
using UnityEngine;
using Xunit;
using static BagIt.Tests.Game;
using static BagIt.Tests.GameplayShift;

namespace BagIt.Tests
{
	// The multi-bag and rampage modes, each from its pack's shift as the player joins it.
	public class ModesTests
	{
		static bool Shows(string text)
		{
			return Object.FindObjectsOfType<BAG_TextEffect>().Any(t => t.GetComponent<SpriteText>().Text == text);
		}

		static BAG_GoalTimeLimit Clock { get { return Object.FindObjectOfType<BAG_GoalTimeLimit>(); } }

		// Drags a grocery already in the bag so that its middle comes to (x, y) in cells of the bag's grid.
		static void Move(string grocery, float x, float y)
		{
			// Grid coordinates are turned into world space and then into screen space, because
			// `Fingers.Drag` takes a screen point.
			Vector3 screen = Camera.main.WorldToScreenPoint(Current.grid.transform.TransformPoint(new Vector3(x, y, 0f)));
			Fingers.Drag(grocery, new Vector2(screen.x, screen.y));
		}

		// Bags the first eight groceries of Power Surge's customer: 28 of the 36 cells.
		static void BagSurgeOn()
		{
			Bag("Milk", 0.5f, 1f);
			Bag("Cereal", 2f, 1.5f);
			Bag("Chips", 4f, 1f);
			Bag("OJ", 5.5f, 1f);
			Bag("Watermelon", 4.5f, 3f);
			Bag("Baguette", 0.5f, 3.5f);
			Bag("Eggs", 2f, 3.5f);
			Bag("BananaL", 2f, 5f);
		}

		[Fact]
		public void UltimateBaggerSendsBagsWithTheParButtonAndEndsWhenTheCustomerIsBagged()
		{
			BAG_BaseMode shift = Start(4, 0);
			Bag("Watermelon", 1.5f, 1f);
			BAG_BagButton button = BAG_HUD.instance.bagButton;
			UIButton control = button.GetComponent<UIButton>();
			// The par label reads 3 before any bag is sent. With only the watermelon in the bag,
			// the button stays disabled.
			Assert.Equal("3", button.bagParLabel.Text);
			Assert.False(control.controlIsEnabled);
			Bag("Cereal", 4f, 1.5f);
			Bag("Milk", 5.5f, 1f);
			Bag("OJ", 5.5f, 3f);
			// After four groceries the button becomes enabled and a highlight appears.
			Assert.True(control.controlIsEnabled);
			Assert.NotNull(GameObject.Find("Highlight(Clone)"));
			Bag("Chips", 1f, 3f);
			Bag("Baguette", 2.5f, 3.5f);
			Bag("Eggs", 4f, 3.5f);
			Bag("Milk", 0.5f, 5f);
			Bag("Cereal", 4.5f, 5f, 1);

			// The old bag is kept so the wait below can tell when a new bag has replaced it and
			// placement has resumed.
			Bag first = shift.bag;
			Fingers.Tap("Bag_Button_Par(Clone)");
			RunUntil(() => shift.bag != first && shift.gameplayState == GameplayState.PLACEMENT);
			// The precision argument of 0 rounds to whole percent. A bag at 92% falls in the 85–94
			// band that `ModesScoringTests` expects to score 5 for this shift.
			Assert.Equal(92f, shift.customers[0].customerData.bags[0].fullnessPercent, 0);
			Assert.True(Shows("Over 85% full!"));
			Assert.Equal("2", button.bagCountLabel.Text);
			Bag("Watermelon", 1.5f, 1f);
			Bag("BananaL", 4f, 1f);
			Bag("BananaR", 4f, 3f);
			// The three groceries finish the customer, which ends the shift.
			WaitForResultsButtons();

			Assert.Equal(2, shift.customers[0].customerData.bags.Count);
			// The `+ 5` is that 92% bag's fullness score.
			Assert.Equal(12 * 10 + 5 + 10 + 10 + 100, shift.starGoal.goalValue);	// + the milk beside the juice, a group
			Assert.True(shift.shiftData.earnedSilverMedal && shift.shiftData.earnedGoldMedal);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void PowerSurgeBuysTimeWithFullBagsWinsBackStrikesAndGrantsAReprieve()
		{
			BAG_BaseMode shift = Start(6, 0);
			// 28 of 36 cells is about 78% full. That is inside the 75–94 band that
			// `ModesScoringTests` expects to buy 10 seconds, hence the `+10 sec!` text.
			BagSurgeOn();
			Fingers.Tap("Bag_Button(Clone)");
			RunUntil(() => Shows("+10 sec!"));

			// Chips under a lone watermelon break: a strike and five seconds lost; the next bag sent wins the strike back.
			Bag("Chips", 1f, 1f);
			Bag("Cereal", 4f, 1.5f);
			Bag("Milk", 5.5f, 1f);
			Bag("OJ", 5.5f, 3f);
			Bag("Watermelon", 1.5f, 3f);
			PackedSprite strike = GameObject.Find("Strike(Clone)").GetComponent<PackedSprite>();
			// The strike only turns once the chips have broken under the watermelon, so this waits
			// for it.
			RunUntil(() => strike.CurAnimIndex == (int)StrikeState.Employee_Mistake);
			// The 5 seconds lost match the break penalty traced in `ModesScoringTests`.
			Assert.True(Shows("-5 sec"));
			Bag("Baguette", 3.5f, 4.5f);
			Fingers.Tap("Bag_Button(Clone)");
			// No frames are run between the tap and this check, so the strike collapses during the
			// tap itself.
			Assert.Equal((int)StrikeState.Collapsed_Strike, strike.CurAnimIndex);
			Assert.True(Shows("+1"));
			RunUntil(() => shift.gameplayState == GameplayState.PLACEMENT);

			// A bag over half full when the clock runs out earns time, and so a reprieve with a new bag.
			Bag("BananaR", 1f, 1f);
			Bag("Eggs", 3f, 0.5f);
			Bag("BananaL", 5f, 1f);
			Bag("BananaR", 3f, 2f);
			Bag("Milk", 0.5f, 3.5f);
			Bag("Cereal", 4.5f, 3.5f);
			RunUntil(() => Shows("Reprieve!\n+5sec!"));
			Assert.Equal(GameplayState.PLACEMENT, shift.gameplayState);
			// The bag count shown after the reprieve is 4.
			Assert.Equal("4", BAG_HUD.instance.bagButton.bagCountLabel.Text);
			WaitForResultsButtons();
			Assert.Equal(19, shift.starGoal.goalValue);
			Assert.False(shift.IsShiftFailed());
		}

		[Fact]
		public void RampageScoresTheEggsSmashedUnderWatermelonsUntilTheClockRunsOut()
		{
			BAG_BaseMode shift = Start(2, 0);
			RunUntil(() => shift.conveyor.groceriesOnConveyor.Count > 0);
			// The first grocery on the belt carries a glow component.
			Assert.NotNull(shift.conveyor.groceriesOnConveyor[0].GetComponent<BAG_ObjectGlow>());
			Bag("Eggs", 1f, 0.5f);
			Bag("Eggs", 3f, 0.5f);
			Bag("Eggs", 5f, 0.5f);
			Bag("Watermelon", 1.5f, 1.5f);
			Bag("Watermelon", 4.5f, 2.5f);
			// Goal index 1 is the one the test waits on until the clock runs out; goal index 0 is
			// already met by then.
			RunUntil(() => shift.goals[1].MedalConditionsMet());
			Assert.Equal(30, shift.starGoal.goalValue);
			Assert.True(shift.goals[0].MedalConditionsMet());
			WaitForResultsButtons();

			Assert.Equal(LevelType.Rampage, shift.levelType);
			Assert.Equal(1, shift.shiftData.starsEarned);
			Assert.Equal("Shift complete!", shift.resultsPanel.levelCompleteLabel.Text);
		}

		[Fact]
		public void EndlessRampageWinsAReprieveWhenStressedGroceriesBreakAsTheClockRunsOut()
		{
			BAG_BaseMode shift = Start(5, 0);
			Bag("Eggs", 1f, 0.5f);
			Bag("Eggs", 3f, 0.5f);
			Bag("Eggs", 5f, 0.5f);
			Bag("Eggs", 1f, 1.5f);
			Bag("Eggs", 3f, 1.5f);
			RunUntil(() => shift.conveyor.groceriesOnConveyor.Exists(g => g.name == "Milk"));
			// The groceries are placed with under 2.1 seconds left, so the bag check falls as the
			// clock runs out.
			RunUntil(() => Clock.GetTime() < 2.1f);
			Bag("Watermelon", 1.5f, 3f);
			Bag("Milk", 4.5f, 2f);

			// The five stressed eggs break together in the bag check: a combo of five adds time, and the reprieve more.
			RunUntil(() => Shows("+5 sec!"));
			RunUntil(() => Shows("Reprieve!\n+5sec!"));
			Assert.Equal(GameplayState.PLACEMENT, shift.gameplayState);
			// The reprieve starts a new, empty bag.
			Assert.Empty(shift.bag.bagData.groceries);
			Assert.True(shift.goals[1].MedalConditionsMet());
			WaitForResultsButtons();
			// Only a lower bound is checked, at 29.
			Assert.True(shift.starGoal.goalValue >= 29f);
			Assert.Equal(1, shift.shiftData.starsEarned);
		}

		[Fact]
		public void ASodaShakenInTheBagBlowsUpAndSmashesItsNeighbours()
		{
			BAG_BaseMode shift = Start(7, 1);
			int blasts = 0;
			// The listener keeps the count carried by the fizzy destruction event, so `blasts`
			// holds the last combo the blast reported.
			EventManager.AddListener(e => blasts = (int)e.userInfo, EventKind.EventFizzyDestructionCombo);
			Bag("Chips", 1f, 1f);
			Bag("Eggs", 3f, 0.5f);
			Bag("Milk", 4.5f, 1f);
			Bag("Cereal", 1f, 3.5f);
			Bag("Soda", 5.5f, 4f);
			// Moves the soda back and forth seven times between (0.5, 5.5) and (5.5, 4), shaking
			// it in the bag.
			for (int i = 0; i < 7; i++)
				Move("Soda", i % 2 == 0 ? 0.5f : 5.5f, i % 2 == 0 ? 5.5f : 4f);
			// Shaking alone breaks nothing and scores nothing.
			Assert.Equal(0, shift.starGoal.goalValue);
			// Dropping the shaken soda among the others sets off the blast.
			Move("Soda", 2.5f, 1.3f);

			// The bag held five groceries (chips, eggs, milk, cereal and the soda itself), and the
			// blast reports a combo of 5 and leaves the bag empty.
			Assert.Equal(5, blasts);
			Assert.Empty(shift.bag.bagData.groceries);
			RunUntil(() => Shows("5 in a row!\n+5"));
			// Five breaks at 10 each, plus the 5 shown for five in a row.
			Assert.Equal(5 * 10 + 5, shift.starGoal.goalValue);
			Assert.True(shift.goals[0].MedalConditionsMet());
			RunUntil(() => shift.goals[1].MedalConditionsMet());
		}

		[Fact]
		public void ABalancedBreakfastInTheBagChecksItAndEndsTheShift()
		{
			BAG_BaseMode shift = Start(9, 0);
			Bag("Milk", 0.5f, 1f);
			Bag("Cereal", 2f, 1.5f);
			Bag("BananaL", 4f, 1f);
			Bag("BananaR", 4f, 3f);
			WaitForResultsButtons();

			Assert.Single(shift.customers[0].customerData.bags);
			// The shift ends with groceries still on the belt, so it ends as soon as the breakfast
			// is bagged, not when the belt runs empty.
			Assert.True(shift.conveyor.HasGroceries());
			Assert.True(shift.shiftData.earnedSilverMedal && shift.shiftData.earnedGoldMedal);
			Assert.Empty(Engine.Errors);
		}
	}
}
