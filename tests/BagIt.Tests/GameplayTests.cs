/*
 * Plays shifts through GameplayShift. Each test boots the game, loads a shift by pack and index,
 * and drags groceries by name so that their middles land on cells of the bag's grid. It then waits
 * for the results panel, for up to 20000 frames. The asserts cover saved shift data, the results
 * texts, the score, the achievements written on suspend, and the grid's placement rules. Some
 * tests set the score or the goal value directly to check one rule without playing a whole shift.
 */
using System.Linq;
using BagIt.Player;
using UnityEngine;
using Xunit;
using static BagIt.Tests.Game;
using static BagIt.Tests.GameplayShift;

namespace BagIt.Tests
{
	public class GameplayTests
	{
		// First Day: the six groceries of the customer, milk beside the cereal and the bananas together.
		static void BagFirstDay()
		{
			// Each pair is where the grocery's middle lands, in grid cells from the bag's lower
			// left.
			Bag("Milk", 0.5f, 1f);
			Bag("Cereal", 2f, 1.5f);
			Bag("Chips", 4f, 1f);
			Bag("OJ", 5.5f, 1f);
			Bag("BananaL", 4f, 2.5f);
			Bag("BananaR", 5f, 3.5f);
		}

		// The achievements as the suspend saves them.
		static DataFile SavedAchievements()
		{
			// Pausing the application makes the game save the achievements file, which is then
			// read from the persistent data path.
			Engine.SendApplicationPause(true);
			return new DataFile(System.IO.Path.Combine(Application.persistentDataPath, "achievements.txt"));
		}

		[Fact]
		public void AStandardShiftPlayedToSuccessSavesStarsHighScoreAndMedalsAndOpensTheNextShift()
		{
			BAG_BaseMode shift = Start(1, 0);
			BagFirstDay();
			WaitForResultsButtons();

			ShiftData saved = Managers.Game.currentShiftPack.shifts[0];
			int score = (int)shift.starGoal.goalValue;
			// The stars and high score held in memory are zeroed before GetData, so the asserts
			// see only what was read back from the save.
			saved.starsEarned = saved.highScore = 0;
			saved.GetData();
			Assert.Equal("Shift complete!", shift.resultsPanel.levelCompleteLabel.Text);
			Assert.Equal(shift.starGoal.GetStarsAchieved(), saved.starsEarned);
			Assert.True(saved.starsEarned > 0);
			Assert.Equal(score, saved.highScore);
			Assert.True(saved.earnedSilverMedal && saved.earnedGoldMedal);
			Assert.True(Managers.Game.currentShiftPack.IsShiftUnlocked(1));
		}

		[Fact]
		public void AStandardShiftFailsWhenItsClockRunsOut()
		{
			BAG_BaseMode shift = Start(1, 0);
			Bag("Milk", 0.5f, 1f);
			WaitForResultsButtons();

			// With only the milk bagged, the clock runs out. The try counts as failed, earns no
			// stars and leaves shift 1 locked.
			Assert.True(shift.IsShiftFailed());
			Assert.Equal("Out of time!", shift.resultsPanel.failureLabel.Text);
			Assert.Equal(1, shift.shiftData.failedPlaythroughs);
			Assert.Equal(0, shift.shiftData.starsEarned);
			Assert.False(Managers.Game.currentShiftPack.IsShiftUnlocked(1));
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void APuzzleShiftIsJudgedOnItsTimeAndTheMilkLaidOnItsSide()
		{
			// Logged events are cleared first, so the last success event found belongs to this
			// shift.
			FlurryBinding.LoggedEvents.Clear();
			BAG_BaseMode shift = Start(3, 0);
			Bag("Watermelon", 1.5f, 1f);
			Bag("Cereal", 4f, 1.5f);
			Bag("Chips", 1f, 3f);
			// A second finger's single tap during the drag turns the milk, which then lies to the
			// right.
			Bag("Milk", 3f, 3.5f, 1);
			Bag("OJ", 5.5f, 1f);
			WaitForResultsButtons();

			Assert.Equal(Orientation.RIGHT, InBag("Milk").groceryData.orientation);
			// A puzzle shift's score is its time, shown as 0: followed by the high score in two
			// digits.
			Assert.Equal("0:" + shift.shiftData.highScore.ToString("00"), shift.resultsPanel.GetComponentsInChildren<SpriteText>().First(t => t.name.Contains("ScoreLabel")).Text);
			Assert.Equal(3, shift.shiftData.starsEarned);
			Assert.True(shift.shiftData.earnedSilverMedal && shift.shiftData.earnedGoldMedal);
			Assert.Equal("3", FlurryBinding.LoggedEvents.Last(e => e.name.StartsWith("Level : Success")).parameters["Stars"]);
		}

		[Fact]
		public void ABagFilledToTheBrimCountsTowardsItsAchievement()
		{
			Start(3, 1);
			Bag("Watermelon", 1.5f, 1f);
			Bag("Watermelon", 4.5f, 1f);
			Bag("Cereal", 1f, 3.5f);
			Bag("Cereal", 3f, 3.5f);
			Bag("Chips", 5f, 3f);
			Bag("Chips", 5f, 5f);
			// Two of each grocery fill the bag, the milk and the OJ each turned once, and the
			// saved count of full bags becomes 1.
			Bag("Milk", 1f, 5.5f, 1);
			Bag("OJ", 3f, 5.5f, 1);
			WaitForResultsButtons();
			Assert.Equal(1, SavedAchievements().GetInt("GameFullBags??Count"));
		}

		[Fact]
		public void ThePausePanelResumesRestartsAndLeavesForTheShifts()
		{
			BAG_BaseMode shift = Start(1, 0);
			Bag("Milk", 0.5f, 1f);
			Fingers.Tap("Pause_Button");
			// Pausing stops time with a time scale of 0, and resuming sets it back to 1.
			Assert.Equal(0f, Time.timeScale);
			Fingers.Tap("Resume_Button");
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(GameplayState.PLACEMENT, shift.gameplayState);

			Fingers.Tap("Pause_Button");
			Fingers.Tap("Restart_Button");
			// Restart builds a new shift object in the same level, with an empty bag.
			RunUntil(() => Current != null && Current != shift && Current.gameplayState == GameplayState.PLACEMENT);
			Assert.Empty(Current.bag.bagData.groceries);
			Assert.Equal("lvl_standard_1", Application.loadedLevelName);

			Fingers.Tap("Pause_Button");
			Fingers.Tap("Pause_Levels_Button");
			RunUntil(() => Application.loadedLevelName == "lvl_frontend");
			Assert.Equal(GameState.SHIFT_SELECT, Managers.Game.gameState);
			// Leaving from the pause panel also sets the time scale back to 1.
			Assert.Equal(1f, Time.timeScale);
		}

		[Fact]
		public void TheResultsPanelReplaysGoesOnAndLeavesForTheShifts()
		{
			BAG_BaseMode shift = Start(1, 0);
			BagFirstDay();
			WaitForResultsButtons();
			Fingers.Tap("Replay_Button");
			RunUntil(() => Current != null && Current != shift && Current.gameplayState == GameplayState.PLACEMENT);
			Assert.Equal("lvl_standard_1", Application.loadedLevelName);

			shift = Current;
			BagFirstDay();
			WaitForResultsButtons();
			Fingers.Tap("Next_Button");
			// Next loads the following shift's level; the test taps play only once its intro panel
			// is on screen.
			RunUntil(() => Application.loadedLevelName == "lvl_standard_2" && Current.introPanel != null && Current.introPanel.transform.position.x > -1f);
			Fingers.Tap("Intro_Play_Button");

			// Rush Hour's clock checks the bag when it runs out.
			shift = Current;
			Bag("Milk", 0.5f, 1f);
			WaitForResultsButtons();
			// So the single milk leaves one bag recorded for the first customer.
			Assert.Single(shift.customers[0].customerData.bags);
			Fingers.Tap("Results_Levels_Button");
			RunUntil(() => Application.loadedLevelName == "lvl_frontend");
			Assert.Equal(GameState.SHIFT_SELECT, Managers.Game.gameState);
		}

		[Fact]
		public void MilkBesideCerealGivesTheBreakfastBonus()
		{
			BAG_BaseMode shift = Start(1, 0);
			Bag("Milk", 0.5f, 1f);
			Bag("Cereal", 2f, 1.5f);
			// The group's trigger count reaching 1 marks the milk and cereal as grouped.
			RunUntil(() => Managers.Grouping.groups[0].levelTriggerCount == 1);
			Assert.NotNull(Object.FindObjectsOfType<BAG_TextEffect>().FirstOrDefault(t => t.GetComponent<SpriteText>().Text == "Breakfast!"));
			Engine.RunFrames(30);
			// The expected score is 10 for each of the two groceries plus 100 for the group: 2 *
			// 10 + 100 = 120.
			Assert.Equal(2 * 10 + 100, shift.starGoal.goalValue);
			DataFile saved = SavedAchievements();
			Assert.Equal(1, saved.GetInt("GameObjectsGrouped??Count"));
			Assert.Equal(1, saved.GetInt("GameObjectsGroupedLevel??Count"));
		}

		[Fact]
		public void EggsUnderMilkBreakWhenTheirTimerRunsOut()
		{
			// In shift 2 of pack 1, milk on top of the eggs starts their fragility timer at 4.
			BAG_BaseMode shift = Start(1, 2);
			Bag("Eggs", 1f, 0.5f);
			Bag("Milk", 0.5f, 2f);
			BAG_FragilityTimer timer = Object.FindObjectOfType<BAG_FragilityTimer>();
			Assert.NotNull(timer);
			Assert.Equal("4", timer.timerLabel.Text);

			// When the timer runs out the eggs leave the bag and only the milk stays, so the score
			// is just the milk's 10 and the medal is missed.
			RunUntil(() => shift.bag.bagData.groceries.Count == 1);
			Assert.Equal("Milk", shift.bag.bagData.groceries[0].owner.name);
			Assert.Equal(10, shift.starGoal.goalValue);
			Assert.False(shift.goals[0].MedalConditionsMet());
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void TheGridTakesAGroceryOnlyWhereItsCellsAreFreeAndInsideTheBag()
		{
			BAG_BaseMode shift = Start(1, 0);
			Bag("Milk", 0.5f, 1f);
			BAG_Grocery milk = InBag("Milk");
			RunUntil(() => shift.conveyor.groceriesOnConveyor.Exists(g => g.name == "Cereal"));
			BAG_Grocery cereal = shift.conveyor.groceriesOnConveyor.Find(g => g.name == "Cereal");
			// cell00 is the world position of the grid's lower-left cell; adding a grocery's
			// lowerLeftToTransform turns a cell position into where that grocery's transform goes.
			Vector3 cell00 = shift.grid.transform.TransformPoint(Vector3.zero);
			Vector3 at = Vector3.zero;

			// Occupied: the milk's cells are not free for the cereal, the cells beside it are.
			Assert.False(shift.grid.IsPositionFree(cell00 + cereal.lowerLeftToTransform, cereal));
			// One cell to the right, past the milk's column, the cells are free.
			Assert.True(shift.grid.IsPositionFree(cell00 + new Vector3(1f, 0f) + cereal.lowerLeftToTransform, cereal));
			// Valid: the nearest place to the milk's is beside it, on the bottom.
			Assert.True(shift.grid.GetNearestValidGridPosition(cell00 + cereal.lowerLeftToTransform, cereal, Orientation.UP, ref at));
			Assert.Equal(cell00 + new Vector3(1f, 0f) + cereal.lowerLeftToTransform, at);
			// Outside: far right of the bag, the nearest place is against the bag's right side.
			Assert.True(shift.grid.GetNearestValidGridPosition(cell00 + new Vector3(20f, 0f) + cereal.lowerLeftToTransform, cereal, Orientation.UP, ref at));
			// The nearest fit is at column gridX - 2, where the cereal's two columns end at the
			// bag's right side; with a gridX of 6, for example, that is column 4.
			Assert.Equal(cell00 + new Vector3(shift.grid.gridX - 2, 0f) + cereal.lowerLeftToTransform, at);
			// None of these queries moves the milk.
			Assert.Equal(cell00 + milk.lowerLeftToTransform, milk.transform.position);
		}

		[Fact]
		public void TheScoreGoalGivesAStarAtEachThreshold()
		{
			BAG_BaseMode shift = Start(1, 0, false);
			// Stars come at 200, 400 and 650. A score just below a threshold keeps the lower
			// count, and one at it gains the star: 199 gives 0, 200 gives 1, 649 gives 2 and 650
			// gives 3.
			int[] expected = { 0, 1, 1, 2, 2, 3 };
			float[] scores = { 199, 200, 399, 400, 649, 650 };
			for (int i = 0; i < scores.Length; i++)
			{
				// The goal is zeroed each round, so after AddToScore it holds exactly the score
				// being tried.
				shift.starGoal.goalValue = 0f;
				shift.scoringRules.AddToScore(scores[i]);
				Assert.Equal(expected[i], shift.starGoal.GetStarsAchieved());
			}
		}

		[Fact]
		public void ATimeBonusReachesAClockThatIsNotShown()
		{
			BAG_BaseMode shift = Start(1, 3);
			// 90 frames let the shift's clock run down a little before the bonus.
			Engine.RunFrames(90);
			// The first end-condition goal of shift 3 is a time limit whose clock is not on
			// screen; ApplyTimeBonus(2) still adds 2 seconds to it.
			BAG_GoalTimeLimit clock = (BAG_GoalTimeLimit)shift.endConditionGoals[0];
			float left = clock.GetTime();
			shift.scoringRules.ApplyTimeBonus(2f);
			Assert.Equal(left + 2f, clock.GetTime(), 3);
		}
	}
}
