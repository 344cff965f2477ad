using UnityEngine;

/// <summary>
/// Contains allocations for various different event types
/// </summary>
public enum EventKind {
	EventGrocerySpawned,			//When a grocery spawns
	EventGroceryAdded,				//When a grocery is added (dragged)
	EventGroceryBroken,				//When a grocery breaks
	EventGroceryFellOffConveyor,	//When a grocery falls off the conveyors
	EventFinalGrocerySettled,		//Last grocery of an autobag stopped dropping
	EventFizzyDestructionCombo,		//When you break something with a fizzy
	EventGroceryGrouping,			//Forms a group
	EventBagStarted,				//When a new bag spawns
	EventBagMinFull,				//When the current bag has at least the minimum number of groceries
	EventBagCheckStarted,			//When the bag check has started
	EventBagCheckFinished,			//When the bag check is finished
	EventBagFinished,				//When a bag is sent down the belt
	EventCustomerStarted,			//When a new customer arrives
	EventCustomerFinished,			//When the customer leaves
	EventLevelStarted,				//When the current level is starting up
	EventShiftStarted,				//When the current shift is starting up
	EventShiftFinished,				//When the current shift is finished
	EventLevelFinished,
	EventOutOfTime,					//When the current Shift runs out of time
	EventGamePaused,				//When the game is paused
	EventGameStateChanged,			//The GameState has changed, with a new GameState stored in the event data
	TotalEvents						//Total number of events currently in the system
};
