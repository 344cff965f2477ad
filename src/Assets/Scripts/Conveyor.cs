/*
 * Declares ConveyorType, the three conveyor kinds, numbered from zero.
 */
using UnityEngine;

public enum ConveyorType
{
    Stops = 0,
    Edge,
    Circular
}
