// The shifts of the packs, built by one builder from a table: each scene holds the mode (single-bag for Standard and
// Puzzle, multi-bag for Ultimate Bagger and Power Surge, rampage for Rampage and Endless Rampage; Frankenfizzy and
// Balanced Breakfast mix them) with its conveyor settings and scoring rules, its end conditions, the goals (a star
// goal and the silver and gold medal goals), and the customer with the groceries it hands to the belt (over and
// over in the endless shifts). BAG_BaseMode builds the rest (environment, belt, bag, HUD and panels).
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
			public Type mode = typeof(BAG_SingleBagMode), hooks = typeof(BAG_SingleBagScoringHooks);
			public bool puzzle, laser, tutorial, looping;
			public float reprieve;	// the time bonus of a reprieve (Power Surge, Endless Rampage); none if 0
			public float speed = 2f;
			public StarGoal star;
			public Goal silver, gold;
			public Goal[] ends = new Goal[0];
			public string[] groceries;
		}

		static readonly Type Multi = typeof(BAG_MultiBagMode), Rampage = typeof(BAG_RampageMode);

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
			// Rampage: groceries are smashed under heavy ones in the bag (or by a soda's blast) before the clock runs out.
			new ShiftSpec { scene = "lvl_rampage_1", mode = Rampage, hooks = typeof(BAG_RampageScoringHooks), star = Destroy(20, 40, 60),
				ends = new[] { TimeLimit(60f, true, GameplayResult.Autobag_And_EndShift, ProgressionResult.No_Effect) },
				silver = Break(2, GroceryType.EGGS), gold = SmashStreak(3, 2f),
				groceries = new[] { "Eggs", "Eggs", "Eggs", "Watermelon", "Watermelon", "Milk", "Chips", "Milk" } },
			new ShiftSpec { scene = "lvl_rampage_2", mode = Rampage, hooks = typeof(BAG_RampageScoringHooks), star = Destroy(30, 50, 70),
				ends = new[] { TimeLimit(60f, true, GameplayResult.Autobag_And_EndShift, ProgressionResult.No_Effect) },
				silver = Combo(2), gold = DontBreak(0, GroceryType.WATERMELON),
				groceries = new[] { "Eggs", "Eggs", "Watermelon", "Chips", "Milk", "Eggs", "Chips", "Watermelon", "OJ" } },
			new ShiftSpec { scene = "lvl_rampage_3", mode = Rampage, hooks = typeof(BAG_RampageScoringHooks), laser = true, star = Destroy(30, 60, 90),
				ends = new[] { TimeLimit(60f, true, GameplayResult.Autobag_And_EndShift, ProgressionResult.No_Effect) },
				silver = ConveyorEmpty(), gold = Combo(3),
				groceries = new[] { "Chips", "Eggs", "Eggs", "Chips", "Watermelon", "Milk", "Eggs", "Watermelon", "Milk" } },
			new ShiftSpec { scene = "lvl_rampage_4", mode = Rampage, hooks = typeof(BAG_RampageLaneComboScoringHooks), looping = true,
				star = Destroy(5, 10, 15), ends = new[] { TimeLimit(30f, true, GameplayResult.Autobag_And_EndShift, ProgressionResult.No_Effect) },
				silver = SmashStreak(5, 2f), gold = Combo(10),
				groceries = new[] { "Eggs", "Eggs", "Chips", "Soda", "Eggs", "Eggs", "Chips", "Milk" } },
			// Ultimate Bagger: bag after bag, sent with the bag button (three at most), fuller bags scoring more.
			new ShiftSpec { scene = "lvl_ultimatebagger_1", mode = Multi, hooks = typeof(BAG_ExpressLaneScoringHooks), star = Score(100, 150, 200),
				ends = new[] { BagCount(3, ProgressionResult.Block_Progression_OnFailure), DontBreak(2, GroceryType.NONE, GameplayResult.EndShift_Immediate, ProgressionResult.Block_Progression_OnFailure) },
				silver = AverageFullness(60f), gold = BagCount(2),
				groceries = new[] { "Watermelon", "Cereal", "Milk", "OJ", "Chips", "Baguette", "Eggs", "Milk", "Cereal", "Watermelon", "BananaL", "BananaR" } },
			// Endless Rampage: combos of smashes add time; a bag checked as the clock runs out may win a reprieve.
			new ShiftSpec { scene = "lvl_endlessrampage_1", mode = Rampage, hooks = typeof(BAG_RampageLaneScoringHooks), reprieve = 5f, looping = true,
				star = Elapsed(25f, 40f, 55f), ends = new[] { TimeLimit(20f, true, GameplayResult.Autobag_And_EndShift, ProgressionResult.No_Effect) },
				silver = Break(8, GroceryType.NONE), gold = Combo(5),
				groceries = new[] { "Eggs", "Eggs", "Eggs", "Eggs", "Eggs", "Watermelon", "Milk", "Chips" } },
			// Power Surge: full bags buy time; the bag checked as the clock runs out may win a reprieve; three strikes end it.
			new ShiftSpec { scene = "lvl_powersurge_1", mode = Multi, hooks = typeof(BAG_PowerSurgeScoringHooks), reprieve = 5f, looping = true,
				star = ItemsBagged(8, 12, 16), ends = new[] { TimeLimit(30f, true, GameplayResult.Autobag_And_EndShift, ProgressionResult.No_Effect),
					DontBreak(2, GroceryType.NONE, GameplayResult.EndShift_Immediate, ProgressionResult.Block_Progression_OnFailure) },
				silver = Fullness(75f), gold = Bagged(12),
				groceries = new[] { "Milk", "Cereal", "Chips", "OJ", "Watermelon", "Baguette", "Eggs", "BananaL", "BananaR" } },
			// Frankenfizzy: shaken sodas blow up and smash what is around them.
			new ShiftSpec { scene = "lvl_frankenfizzy_1", star = Score(200, 400, 600),
				ends = new[] { DontBreak(0, GroceryType.SODA, GameplayResult.EndShift_Immediate, ProgressionResult.Block_Progression_OnFailure) },
				silver = Bagged(6), gold = Sideways(GroceryType.SODA),
				groceries = new[] { "Soda", "Milk", "Cereal", "Soda", "Chips", "OJ" } },
			new ShiftSpec { scene = "lvl_frankenfizzy_2", mode = Rampage, hooks = typeof(BAG_RampageScoringHooks), star = Destroy(30, 50, 70),
				ends = new[] { TimeLimit(60f, true, GameplayResult.Autobag_And_EndShift, ProgressionResult.No_Effect) },
				silver = FizzyCombo(5), gold = Combo(5),
				groceries = new[] { "Chips", "Eggs", "Milk", "Cereal", "Soda", "Eggs", "Chips", "Soda" } },
			// Balanced Breakfast: the bag is checked as soon as it holds a proper breakfast (and nothing else) for a second.
			new ShiftSpec { scene = "lvl_balancedbreakfast_1", mode = Multi, hooks = typeof(BAG_MultiBagScoringHooks), star = Score(100, 400, 700),
				ends = new[] { BagContents(1f, GroceryType.MILK, GroceryType.CEREAL, GroceryType.BANANA_L, GroceryType.BANANA_R) },
				silver = Grouping(0), gold = BagCount(1),
				groceries = new[] { "Milk", "Chips", "Cereal", "BananaL", "Watermelon", "BananaR", "OJ" } },
			new ShiftSpec { scene = "lvl_balancedbreakfast_2", star = Score(30, 150, 300),
				ends = new[] { BagContents(1f, GroceryType.CEREAL, GroceryType.MILK, GroceryType.OJ) },
				silver = Grouping(0), gold = Fullness(50f),
				groceries = new[] { "Cereal", "Chips", "Milk", "Eggs", "OJ", "Baguette" } },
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
			root.AddComponent(spec.hooks);
			BAG_BaseMode mode = (BAG_BaseMode)root.AddComponent(spec.mode);
			mode.puzzleMode = spec.puzzle;
			if (mode is BAG_MultiBagMode)
			{
				((BAG_MultiBagMode)mode).allowReprieve = spec.reprieve > 0f;
				((BAG_MultiBagMode)mode).reprieveTimeBonus = spec.reprieve;
			}
			else if (mode is BAG_RampageMode)
			{
				((BAG_RampageMode)mode).allowReprieve = spec.reprieve > 0f;
				((BAG_RampageMode)mode).reprieveTimeBonus = spec.reprieve;
			}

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
			customer.loopingGroceryList = spec.looping;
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

		// No more than `allowed` groceries (or of one type, which then glows) broken or lost; strikes show where they end the shift.
		static Goal DontBreak(int allowed, GroceryType type = GroceryType.NONE, GameplayResult result = GameplayResult.No_Effect, ProgressionResult progression = ProgressionResult.No_Effect)
		{
			return go =>
			{
				BAG_GoalDontBreakGrocery dontBreak = Visual(go.AddComponent<BAG_GoalDontBreakGrocery>(), type == GroceryType.NONE ? "Medal.DontBreak" : "Medal.DontBreak." + (int)type);
				dontBreak.maxBrokenGroceries = allowed;
				dontBreak.groceryToAvoidBreaking = type;
				dontBreak.shouldTargetsGlow = type != GroceryType.NONE;
				dontBreak.showStrikes = type != GroceryType.NONE || result == GameplayResult.EndShift_Immediate;
				dontBreak.gameplayResult = result;
				dontBreak.progressionResult = progression;
				return dontBreak;
			};
		}

		static StarGoal Destroy(int one, int two, int three)
		{
			return go =>
			{
				BAG_GoalDestroyGroceries destroy = go.AddComponent<BAG_GoalDestroyGroceries>();
				destroy.destroyedForOneStar = one;
				destroy.destroyedForTwoStars = two;
				destroy.destroyedForThreeStars = three;
				return destroy;
			};
		}

		// At most `max` bags: a medal, or (with a progression result) an end condition that the bag button shows as par.
		static Goal BagCount(int max, ProgressionResult progression = ProgressionResult.No_Effect)
		{
			return go =>
			{
				BAG_GoalBagCount count = Visual(go.AddComponent<BAG_GoalBagCount>(), "Medal.BagCount." + max);
				count.maxNumBags = max;
				count.gameplayResult = GameplayResult.No_Effect;
				count.progressionResult = progression;
				return count;
			};
		}

		// Checks the bag and ends the shift once the bag has held just these groceries for the seconds.
		static Goal BagContents(float seconds, params GroceryType[] types)
		{
			return go =>
			{
				BAG_GoalBagContents contents = go.AddComponent<BAG_GoalBagContents>();
				contents.groceries = types;
				contents.timeLimit = seconds;
				contents.gameplayResult = GameplayResult.Autobag_And_EndShift;
				contents.progressionResult = ProgressionResult.No_Effect;
				return contents;
			};
		}

		static Goal AverageFullness(float percent)
		{
			return go =>
			{
				BAG_GoalAverageBagFullness fullness = Visual(go.AddComponent<BAG_GoalAverageBagFullness>(), "Medal.AverageFullness." + percent);
				fullness.bagFullnessThreshold = percent;
				return fullness;
			};
		}

		// Smash `count` groceries (or of one type, which then glows).
		static Goal Break(int count, GroceryType type)
		{
			return go =>
			{
				BAG_GoalBreakGrocery smash = Visual(go.AddComponent<BAG_GoalBreakGrocery>(), "Medal.Break." + count + (type == GroceryType.NONE ? "" : "." + (int)type));
				smash.numBrokenGroceries = count;
				smash.groceryToBreak = type;
				smash.shouldTargetsGlow = type != GroceryType.NONE;
				return smash;
			};
		}

		// Smash `count` groceries, each within `seconds` of the one before.
		static Goal SmashStreak(int count, float seconds)
		{
			return go =>
			{
				BAG_GoalSmashStreak streak = Visual(go.AddComponent<BAG_GoalSmashStreak>(), "Medal.SmashStreak." + count);
				streak.numBrokenGroceries = count;
				streak.timeLimit = seconds;
				return streak;
			};
		}

		// A combo of `length` groceries smashed in the bag (the scoring rules' highest combo).
		static Goal Combo(int length)
		{
			return go =>
			{
				BAG_GoalDestructionCombo combo = Visual(go.AddComponent<BAG_GoalDestructionCombo>(), "Medal.Combo." + length);
				combo.comboLength = length;
				return combo;
			};
		}

		// A soda's blast (with the blasts it sets off) counting at least `size`.
		static Goal FizzyCombo(int size)
		{
			return go =>
			{
				BAG_GoalFizzyCombo fizzy = Visual(go.AddComponent<BAG_GoalFizzyCombo>(), "Medal.FizzyCombo." + size);
				fizzy.comboSize = size;
				return fizzy;
			};
		}

		static Goal ConveyorEmpty()
		{
			return go => Visual(go.AddComponent<BAG_GoalConveyorEmpty>(), "Medal.ConveyorEmpty");
		}

		static Goal Sideways(GroceryType type)
		{
			return go =>
			{
				BAG_GoalGroceriesSideways sideways = Visual(go.AddComponent<BAG_GoalGroceriesSideways>(), "Medal.Sideways." + (int)type);
				sideways.groceryToHaveSideway = type;
				return sideways;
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
