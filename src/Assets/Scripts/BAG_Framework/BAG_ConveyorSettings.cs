using UnityEngine;

// Can edit these any time in the BAG_GlobalSettings
public class BAG_ConveyorSettings : MonoBehaviour
{
    // If prepopulate is false, the conveyor will start with groceries triggering the GroceryAdded event when they spawn.
    public ConveyorType conveyorType;
    public bool prepopulateConveyor = false;
    public bool addDeathTrap = false;
    public float delayBeforeConveyorStarts = 0f;
    public float delayUntilAcceleration = 0f;
    public float timeBetweenSpawns = 2f;
    public float conveyorSpeed = 2f;
    public float maxConveyorSpeed = 8f;
    public float conveyorAcceleration = 0f;
    public float conveyorRestartDelay = 0f;
}
