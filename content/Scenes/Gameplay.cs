// The single-bag shifts of pack 1 (Standard, lvl_standard_1..5) and pack 3 (Puzzle, lvl_puzzle_1..3), built by one
// builder from a table: each scene holds the mode (BAG_SingleBagMode with its conveyor settings and scoring rules),
// its end conditions, the goals (a star goal and the silver and gold medal goals), and the customer with the
// groceries it hands to the belt. BAG_BaseMode builds the rest (environment, belt, bag, HUD and panels).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BagIt.Content
{
	public static partial class Scenes
	{
		delegate BAG_StarGoal StarGoal(GameObject go);
		delegate BAG_Goal Goal(GameObject go);

		class ShiftSpec
		{
			public string scene;
			public bool puzzle, laser, tutorial;
			public float speed = 2f;
			public StarGoal star;
			public Goal silver, gold;
			public Goal[] ends = new Goal[0];
			public string[] groceries;
		}

		static readonly ShiftSpec[] shiftSpecs = {
			new ShiftSpec { scene = "lvl_standard_1", tutorial = true, star = Score(200, 400, 650),
				ends = new[] { TimeLimit(45f, true, GameplayResult.EndShift_Immediate, ProgressionResult.Block_Progression_OnFailure) },
				silver = Bagged(6), gold = Grouping(0),
				groceries = new[] { "Milk", "Cereal", "Chips", "OJ", "BananaL", "BananaR" } },
			new ShiftSpec { scene = "lvl_standard_2", speed = 2.5f, star = Score(150, 350, 550),
				ends = new[] { TimeLimit(45f, true, GameplayResult.Autobag, ProgressionResult.No_Effect) },
				silver = Bagged(5), gold = Fullness(60f),
				groceries = new[] { "Milk", "OJ", "Cereal", "Baguette", "Milk", "Chips", "BananaL" } },
			new ShiftSpec { scene = "lvl_standard_3", star = Score(150, 350, 550),
				ends = new[] { DontBreak(1, GroceryType.EGGS, GameplayResult.EndShift_Immediate, ProgressionResult.Block_Progression_OnFailure) },
				silver = DontBreak(0), gold = Upright(),
				groceries = new[] { "Eggs", "Milk", "Eggs", "Chips", "Watermelon", "Cereal" } },
			new ShiftSpec { scene = "lvl_standard_4", star = Score(200, 400, 600),
				ends = new[] { TimeLimit(120f, false, GameplayResult.EndShift_Immediate, ProgressionResult.Block_Progression_OnFailure) },
				silver = Grouping(2), gold = Grouping(1),
				groceries = new[] { "Watermelon", "Baguette", "OJ", "BananaL", "BananaR", "Milk", "Cereal" } },
			new ShiftSpec { scene = "lvl_standard_5", laser = true, speed = 3f, star = Score(500, 700, 900),
				silver = Fullness(80f), gold = Bagged(8),
				groceries = new[] { "Cereal", "Milk", "Chips", "Eggs", "Watermelon", "OJ", "Baguette", "BananaR" } },
			new ShiftSpec { scene = "lvl_puzzle_1", puzzle = true, star = Elapsed(120f, 60f, 30f),
				silver = Fullness(50f), gold = OnSide(GroceryType.MILK),
				groceries = new[] { "Cereal", "Watermelon", "Chips", "Milk", "OJ" } },
			new ShiftSpec { scene = "lvl_puzzle_2", puzzle = true, star = ItemsBagged(6, 7, 8),
				ends = new[] { TimeLimit(90f, true, GameplayResult.Autobag, ProgressionResult.No_Effect) },
				silver = Fullness(90f), gold = Upright(),
				groceries = new[] { "Watermelon", "Watermelon", "Cereal", "Cereal", "Chips", "Chips", "Milk", "OJ" } },
			new ShiftSpec { scene = "lvl_puzzle_3", puzzle = true, star = ItemsBagged(3, 4, 5),
				silver = Grouping(1), gold = DontBreak(0),
				groceries = new[] { "BananaL", "Eggs", "Baguette", "BananaR", "Chips" } },
		};

		static partial void RegisterGameplay()
		{
			foreach (ShiftSpec spec in shiftSpecs)
			{
				ShiftSpec s = spec;
				Register(s.scene, () => Shift(s));
			}
		}

		static void Shift(ShiftSpec spec)
		{
			GameObject root = Kit.Go("Shift", null);
			BAG_ConveyorSettings conveyor = root.AddComponent<BAG_ConveyorSettings>();
			conveyor.prepopulateConveyor = spec.puzzle;
			conveyor.addDeathTrap = spec.laser;
			conveyor.conveyorSpeed = spec.speed;
			conveyor.maxConveyorSpeed = spec.speed;
			conveyor.timeBetweenSpawns = 1f;
			root.AddComponent<BAG_SingleBagScoringHooks>();
			BAG_SingleBagMode mode = root.AddComponent<BAG_SingleBagMode>();
			mode.puzzleMode = spec.puzzle;

			GameObject goals = Kit.Go("Goals", null);
			goals.tag = "Goals";
			mode.goalList = goals.AddComponent<BAG_GoalList>();
			mode.goalList.starGoal = spec.star(Kit.Go("Star_Goal", goals.transform));
			mode.goalList.goals = new[] { spec.silver(Kit.Go("Silver_Goal", goals.transform)).gameObject, spec.gold(Kit.Go("Gold_Goal", goals.transform)).gameObject };
			mode.endConditions = Array.ConvertAll(spec.ends, end => end(Kit.Go("End_Condition", goals.transform)).gameObject);

			GameObject customers = Kit.Go("Customers", null);
			customers.tag = "Customers";
			BAG_Customer customer = Kit.Add<BAG_Customer>(customers.transform, "Customer");
			customer.customerData = new CustomerData { bags = new List<BagData>() };
			customer.groceries = Array.ConvertAll(spec.groceries, g => Prefabs.Get("Groceries/" + g));
			customer.gameObject.AddComponent<BAG_CustomerStateAnim>();
			customers.AddComponent<BAG_CustomerList>().customers = new[] { customer.gameObject };
			GameObject card = Kit.Go("CustomerCard", customers.transform, -3.8f, 5.8f, 2f);
			card.AddComponent<Animation>();
			card.AddComponent<SkinnedMeshRenderer>().sharedMaterial = Kit.Material("customers");

			if (spec.tutorial)
			{
				// The first shift's hint: it fades in as the shift starts and out as the bag is checked.
				GameObject hint = Kit.Go("Tutorial_Hint", null, 0f, 1f, -2f);
				hint.AddComponent<BAG_TutorialFadeInOut>();
				Kit.Sprite<PackedSprite>(hint.transform, "Tutorial_Arrow", 1f, 1.5f, 0f, 0.8f);
				Kit.LocalisedLabel(hint.transform, "Tutorial_Text", "Tutorial.Bagging", 0.45f);
			}
		}

		#region Goals
		static T Visual<T>(T goal, string key) where T : BAG_Goal
		{
			goal.visualElements = new[] { new GoalElement { text = key } };
			return goal;
		}

		static StarGoal Score(float one, float two, float three)
		{
			return go =>
			{
				BAG_GoalScore score = go.AddComponent<BAG_GoalScore>();
				score.oneStarThreshold = one;
				score.twoStarThreshold = two;
				score.threeStarThreshold = three;
				return score;
			};
		}

		static StarGoal ItemsBagged(int one, int two, int three)
		{
			return go =>
			{
				BAG_GoalItemsBagged bagged = go.AddComponent<BAG_GoalItemsBagged>();
				bagged.baggedForOneStar = one;
				bagged.baggedForTwoStars = two;
				bagged.baggedForThreeStars = three;
				return bagged;
			};
		}

		// Less time is better: the first star for finishing, the others for finishing within their seconds.
		static StarGoal Elapsed(float one, float two, float three)
		{
			return go =>
			{
				BAG_GoalTimeElapsed elapsed = go.AddComponent<BAG_GoalTimeElapsed>();
				elapsed.oneStarSeconds = one;
				elapsed.twoStarSeconds = two;
				elapsed.threeStarSeconds = three;
				return elapsed;
			};
		}

		static Goal TimeLimit(float seconds, bool show, GameplayResult result, ProgressionResult progression)
		{
			return go =>
			{
				BAG_GoalTimeLimit limit = Visual(go.AddComponent<BAG_GoalTimeLimit>(), "Medal.Time");
				limit.timeLimit = seconds;
				limit.showTimer = show;
				limit.gameplayResult = result;
				limit.progressionResult = progression;
				return limit;
			};
		}

		static Goal Bagged(int count)
		{
			return go =>
			{
				BAG_GoalGroceriesBagged bagged = Visual(go.AddComponent<BAG_GoalGroceriesBagged>(), "Medal.Bagged." + count);
				bagged.numberToBag = count;
				bagged.decrementOnGroceryBroken = true;
				return bagged;
			};
		}

		// A medal for making one of the grouping manager's groups (by its index there).
		static Goal Grouping(int group)
		{
			return go =>
			{
				BAG_GoalGroupGroceries grouping = go.AddComponent<BAG_GoalGroupGroceries>();
				grouping.selectedGroup = group;
				grouping.predefinedGroup = Managers.Grouping.groups[group];
				return Visual(grouping, "Medal.Group." + grouping.predefinedGroup.name);
			};
		}

		static Goal Fullness(float percent)
		{
			return go =>
			{
				BAG_GoalSingleBagFullness fullness = Visual(go.AddComponent<BAG_GoalSingleBagFullness>(), "Medal.Fullness." + percent);
				fullness.bagFullnessThreshold = percent;
				return fullness;
			};
		}

		// No more than `allowed` groceries (or of one type, which then glows and shows its strikes) broken or lost.
		static Goal DontBreak(int allowed, GroceryType type = GroceryType.NONE, GameplayResult result = GameplayResult.No_Effect, ProgressionResult progression = ProgressionResult.No_Effect)
		{
			return go =>
			{
				BAG_GoalDontBreakGrocery dontBreak = Visual(go.AddComponent<BAG_GoalDontBreakGrocery>(), "Medal.DontBreak");
				dontBreak.maxBrokenGroceries = allowed;
				dontBreak.groceryToAvoidBreaking = type;
				dontBreak.showStrikes = dontBreak.shouldTargetsGlow = type != GroceryType.NONE;
				dontBreak.gameplayResult = result;
				dontBreak.progressionResult = progression;
				return dontBreak;
			};
		}

		static Goal Upright()
		{
			return go => Visual(go.AddComponent<BAG_GoalGroceriesUpright>(), "Medal.Upright");
		}

		static Goal OnSide(GroceryType type)
		{
			return go =>
			{
				BAG_GoalGroceriesOnSide onSide = Visual(go.AddComponent<BAG_GoalGroceriesOnSide>(), "Medal.OnSide." + (int)type);
				onSide.groceryToHaveOnSide = type;
				return onSide;
			};
		}
		#endregion
	}
}
