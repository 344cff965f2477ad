/*
 * Two grocery modes: NORMAL at zero and GOLD at one.
 */
using UnityEngine;

public enum GroceryFrenzyState
{
    NORMAL = 0,
    GOLD
}
