// The Frenzy pack's shift (lvl_frenzy_1): FrenzyMode with its resources and belt settings, a minute on the clock
// (time up ends the round without failing it), the score as its star goal, two medal goals, the bag, and the
// customer whose groceries loop on the belt: five milks (three, four or five of them side by side make a match),
// then the multiplier tutorial's groups in its order (milk and juice, two melons, three juices), then the others.
// FrenzyMode builds the rest.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BagIt.Content
{
	public static partial class Scenes
	{
		/// <summary>
		/// Belt order, looped: the first five milks are the opening run, and the sixth pairs with
		/// the first OJ as the tutorial's milk-and-juice group.
		/// </summary>
		static readonly string[] frenzyGroceries = {
			"Milk", "Milk", "Milk", "Milk", "Milk", "Milk", "OJ", "Watermelon", "Watermelon", "OJ", "OJ", "OJ",
			"Eggs", "Eggs", "Chips", "Soda", "Baguette", "Cereal", "BananaL", "BananaR" };

		static partial void RegisterFrenzy()
		{
			Register("lvl_frenzy_1", Frenzy);
		}

		static void Frenzy()
		{
			GameObject root = Kit.Go("Frenzy", null);
			BAG_ConveyorSettings conveyor = root.AddComponent<BAG_ConveyorSettings>();
			conveyor.conveyorSpeed = conveyor.maxConveyorSpeed = 2.5f;
			// With a spawn every 0.8 s, the minute holds up to 75 spawns, so the 20-item list
			// comes round almost four times.
			conveyor.timeBetweenSpawns = 0.8f;
			FrenzyMode mode = root.AddComponent<FrenzyMode>();
			mode.resources = Prefabs.FrenzyResourceSet();

			GameObject goals = Kit.Go("Goals", null);
			goals.tag = "Goals";
			mode.goalList = goals.AddComponent<BAG_GoalList>();
			mode.goalList.starGoal = Score(10f, 20000f, 50000f)(Kit.Go("Star_Goal", goals.transform));
			mode.goalList.goals = new[] { Bagged(5)(Kit.Go("Silver_Goal", goals.transform)).gameObject, Fullness(50f)(Kit.Go("Gold_Goal", goals.transform)).gameObject };
			// Sixty seconds. When they run out the shift ends at once and progression is left as
			// it is, so running out of time does not fail the shift.
			mode.endConditions = new[] { TimeLimit(60f, true, GameplayResult.EndShift_Immediate, ProgressionResult.No_Effect)(Kit.Go("End_Condition", goals.transform)).gameObject };

			GameObject customers = Kit.Go("Customers", null);
			customers.tag = "Customers";
			BAG_Customer customer = Kit.Add<BAG_Customer>(customers.transform, "Customer");
			customer.customerData = new CustomerData { bags = new List<BagData>() };
			customer.loopingGroceryList = true;
			// Each name is loaded as "Groceries/<name>", so a new entry in frenzyGroceries needs a
			// prefab of exactly that name.
			customer.groceries = Array.ConvertAll(frenzyGroceries, g => Prefabs.Get("Groceries/" + g));
			customers.AddComponent<BAG_CustomerList>().customers = new[] { customer.gameObject };

			UnityEngine.Object.Instantiate(Settings.Gameplay.bagPrefab);
		}
	}
}
