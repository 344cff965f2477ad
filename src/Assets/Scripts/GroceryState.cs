/*
 * A grocery's states: on the conveyor, dragged, released, or asleep, with NONE as zero.
 */
using UnityEngine;

public enum GroceryState
{
    NONE = 0,
    ONCONVEYOR,
    DRAGGED,
    RELEASED,
	SLEEP
}
