/*
 * Moves spawned groceries along the conveyor in +x each frame, holding each one back until the gap
 * ahead of it is wide enough, and destructs those that reach the laser or the far end of the belt.
 * groceriesOnConveyor is ordered front to back: index 0 was added first and sits nearest the right
 * end, and AddGrocery appends new items at the back. Update gates all movement behind startDelay,
 * which Start fills from the shift settings and MoveConveyor re-arms whenever an item has to wait,
 * so one stalled item pauses the whole belt and also blocks ReadyToSpawnGrocery. Awake fixes both
 * ends of the belt, so it must run before Prepopulate or any placement call.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BAG_Conveyor : MonoBehaviour
{
    /// <summary>
    /// Minimum clear gap along x kept between neighbouring groceries by the movement, placement and
    /// prepopulate logic.
    /// </summary>
    private const float DISTANCE_BETWEEN_GROCERIES = 1.5f;
    /// <summary>
    /// Margin the front grocery keeps from rightEnd before it stops.
    /// </summary>
    private const float DISTANCE_CONVEYOR_END = 1.0f;
	
	public GameObject laser;
    public UIPanel laserPanel;
    public BoxCollider conveyorEnd;
    public UIProgressBar conveyorGraphic;
	public GameObject conveyorGoldVFX;
    
    /// <summary>
    /// Found among the children in Awake; its position becomes leftEnd and it does the actual
    /// instantiation.
    /// </summary>
    private BAG_GrocerySpawner grocerySpawner = null;
    /// <summary>
    /// Front-to-back queue with index 0 nearest rightEnd; Awake replaces it with a fresh empty
    /// list.
    /// </summary>
    [HideInInspector] 
    public List<BAG_Grocery> groceriesOnConveyor;

    /// <summary>
    /// Right end of the belt: the max corner of the first collider on this object or its children,
    /// with x pulled in to the screen's right edge when the collider reaches past it.
    /// </summary>
    private Vector3 rightEnd;
    private Vector3 leftEnd;
    /// <summary>
    /// Multiplier in 0..1 set by SetSpeedPercent and applied on top of speed.
    /// </summary>
    private float speedModifier = 1.0f;

    [SerializeField]
    private float speed;
    /// <summary>
    /// Seconds before the belt moves; reused as the restart pause after a stall and zeroed by
    /// ForceConveyorStart.
    /// </summary>
    private float startDelay;
    /// <summary>
    /// Seconds of movement before speed starts rising toward the shift's maximum.
    /// </summary>
    private float accelerationDelay;
    private bool turnedOn = true;
    
    private bool laserActive = false;
    /// <summary>
    /// Laser collider bounds captured once in Start; only used while laserActive is true.
    /// </summary>
    private Bounds laserBounds;

    private AudioClip laserKillSound;

    void Awake()
    {
        groceriesOnConveyor = new List<BAG_Grocery>();
        grocerySpawner = GetComponentInChildren<BAG_GrocerySpawner>();

        rightEnd = GetComponentInChildren<Collider>().bounds.max;
        // Viewport point (1,1,1) gives the world position of the top-right screen corner one unit
        // in front of the camera; only its x is used.
        Vector3 viewportAtCamera = Camera.main.ViewportToWorldPoint(Vector3.one);
        if (viewportAtCamera.x < rightEnd.x)
        {
            rightEnd.x = viewportAtCamera.x;
        }
        // Prepopulate stops filling once its cursor reaches this x.
        leftEnd = grocerySpawner.transform.position;
    }

    void Start()
    {
        // Without a current shift the delays and speed keep their defaults and the laser stays as
        // set up in the scene.
        if(Managers.Game.currentShift != null)
        {
            startDelay = Managers.Game.currentShift.conveyorSettings.delayBeforeConveyorStarts;
            speed = Managers.Game.currentShift.conveyorSettings.conveyorSpeed;
            accelerationDelay = Managers.Game.currentShift.conveyorSettings.delayUntilAcceleration;
                
            if(Managers.Game.currentShift.conveyorSettings.addDeathTrap == false)
            {
                // Shifts without the death trap hide the laser and its children, and the laser
                // check in UpdateConveyorDeaths never fires.
                laser.SetActiveRecursively(false);
                laserActive = false;
            }
            else
            {
                laserActive = true;
                laserBounds = laser.collider.bounds;
                laserPanel.BringIn();

                laserKillSound = (AudioClip)ResourceManager.gameplayBundle.RetrieveAsset("sfx_laser_kill");
            }
        }
    }

    void Update()
    {
        if (Managers.Game.currentShift != null && Managers.Game.currentShift.gameplayState != GameplayState.NONE)
        {
            // While a start or restart pause runs, neither movement nor the laser and belt-end
            // checks happen.
            if (startDelay > 0.0f)
            {
                startDelay -= Time.deltaTime;
            }

            else
            {
                if (turnedOn)
                {
                    //acceleration after x seconds
                    if(accelerationDelay > 0.0f)
                    {
                        accelerationDelay -= Time.deltaTime;
                    }
                    else
                    {
                        // Speed grows by conveyorAcceleration per second; the check comes before
                        // the step, so the last step can land slightly above maxConveyorSpeed.
                        if(speed < Managers.Game.currentShift.conveyorSettings.maxConveyorSpeed)
                            speed += Managers.Game.currentShift.conveyorSettings.conveyorAcceleration * Time.deltaTime;
                    }
                    
                    // Moving first means the death checks see this frame's positions.
                    MoveConveyor();
                    UpdateConveyorDeaths();
                }
            }
        }
    }

    private void MoveConveyor()
    {
        // During RESULTS nothing moves and Y/Z snapping stops too.
        if (Managers.Game.currentShift != null && Managers.Game.currentShift.gameplayState != GameplayState.RESULTS)
        {
            for (int i = 0; i < groceriesOnConveyor.Count; i++)
            {
                // Items in other states, such as DRAGGED, are not moved here but still affect the
                // spacing of the item behind them.
                if (groceriesOnConveyor[i].state == GroceryState.ONCONVEYOR)
                {
                    // Stays false when the item ahead is in any state other than ONCONVEYOR or
                    // DRAGGED, which stalls this item.
                    bool isMoving = false;
                    if (i == 0)
                    {
                        // The front item advances while more than DISTANCE_CONVEYOR_END remains to
                        // rightEnd; e.g. rightEnd.x 10 and max.x 8.5 leave 1.5 > 1.0, so it moves.
                        if (rightEnd.x - groceriesOnConveyor[i].GetColliderBounds().max.x > DISTANCE_CONVEYOR_END)
                        {
                            isMoving = true;
                        }
                    }
                    else if (groceriesOnConveyor[i - 1].state == GroceryState.ONCONVEYOR)
                    {
                        float distBetween = groceriesOnConveyor[i - 1].GetColliderBounds().min.x - groceriesOnConveyor[i].GetColliderBounds().max.x;

                        if (distBetween > DISTANCE_BETWEEN_GROCERIES)
                        {
                            isMoving = true;
                        }
                    }
                    else if (groceriesOnConveyor[i - 1].state == GroceryState.DRAGGED)
                    {
                        // Same logic as ONCONVEYOR case but with dragged grocery's conveyor bounds
                        if (i == 1)
                        {
                            // A dragged front item still reserves its conveyorBounds width plus a
                            // gap: with width 2 this item needs more than 1.0 + 2 + 1.5 = 4.5 to
                            // rightEnd.
                            float distBetween = rightEnd.x - groceriesOnConveyor[i].GetColliderBounds().max.x;
                            if (distBetween > DISTANCE_CONVEYOR_END + groceriesOnConveyor[i - 1].conveyorBounds.size.x + DISTANCE_BETWEEN_GROCERIES)
                            {
                                isMoving = true;
                            }
                        }
                        else
                        {
                            // Measures to the item two ahead instead, needing two gaps plus the
                            // dragged item's snapshot width between them.
                            float distBetween = groceriesOnConveyor[i - 2].GetColliderBounds().min.x - groceriesOnConveyor[i].GetColliderBounds().max.x;
                            if (distBetween > DISTANCE_BETWEEN_GROCERIES + DISTANCE_BETWEEN_GROCERIES + groceriesOnConveyor[i - 1].conveyorBounds.size.x)
                            {
                                isMoving = true;
                            }
                        }
                    }
					
	                // Edge conveyors ignore all spacing: every ONCONVEYOR item moves during
	                // PLACEMENT and none in any other state.
	                if(Managers.Game.currentShift.conveyorSettings.conveyorType == ConveyorType.Edge)
	                {                    
	                    if(Managers.Game.currentShift.gameplayState == GameplayState.PLACEMENT)
	                    {
	                        isMoving = true;
	                    }
	                    else
	                    {
	                        isMoving = false;
	                    }
	                }

                    if (isMoving)
                    {
                        Vector3 newPos = groceriesOnConveyor[i]._transform.position;
                        newPos.x += speed * speedModifier * Time.deltaTime;
                        groceriesOnConveyor[i]._transform.position = newPos;
                    }
                    else
                    {
                        // A stalled item re-arms startDelay, so Update skips movement and death
                        // checks for the whole belt until conveyorRestartDelay runs out; items
                        // later in this loop still move this frame.
                        startDelay = Managers.Game.currentShift.conveyorSettings.conveyorRestartDelay;
                    }
                    // Y/Z are re-seated on the belt surface every frame, whether or not the item
                    // moved.
                    groceriesOnConveyor[i]._transform.position = CalculateYZPlacement(groceriesOnConveyor[i]);
                }
            }
        }
    }
    
    private void UpdateConveyorDeaths()
    {
        // Walking from the end keeps earlier indices valid if an entry leaves the list during the
        // loop; the range check below covers the list shrinking by more than one.
        for(int i = groceriesOnConveyor.Count -1 ; i >= 0 ; i--)
        {
            bool destroyObject = false;
            bool destroyedByLaser = false;
            if (i < 0 || i >= groceriesOnConveyor.Count)
                continue;
            
            if(groceriesOnConveyor[i] != null)
            {
                if (groceriesOnConveyor[i].state == GroceryState.ONCONVEYOR)
                {
                    Bounds groceryBounds = groceriesOnConveyor[i].GetColliderBounds();

                    //deadly laser
                    if (groceryBounds.max.x > laserBounds.min.x && laserActive == true)
                    {
                        destroyObject = true;
                        destroyedByLaser = true;
                    }       
                    //end of conveyor
                    if (groceryBounds.max.x > conveyorEnd.bounds.min.x)
                    {
                        // The end check runs after the laser check and clears destroyedByLaser, so
                        // an item past both gets no laser effect or sound.
                        destroyObject = true;
						destroyedByLaser = false;
                        
                    }
                    if(destroyObject)
                    {
                        // Fired for both laser and belt-end removals, before the grocery is
                        // destructed.
                        EventManager.FireEvent( new EventGroceryFellOffConveyor(groceriesOnConveyor[i].groceryData) );

						if(destroyedByLaser)
						{
                            groceriesOnConveyor[i].fragility.PlayBrokenGroceryVFX();
                            Managers.Audio.PlaySound(laserKillSound);
						}

                        groceriesOnConveyor[i].Destruct();

                        // Counts every destroyed grocery, whether the laser or the belt end caused
                        // it.
                        AchievementManager.instance.achGameObjectsDestroyed.Increment(1);                        
                    }
                }
            }
        }
    }

    public void ForceConveyorStart()
    {
        // Ends the current start or restart pause, so Update resumes movement on the next frame.
        startDelay = 0;
    }

    /// <summary>
    /// Returns the transform position that seats the grocery on the belt: x kept from its bounds
    /// centre, z set to the conveyor's and y raised by half the bounds height; e.g. conveyor y 2
    /// and extents.y 0.5 give centre y 2.5, with the bottom at 2.
    /// </summary>
    public Vector3 CalculateYZPlacement(BAG_Grocery grocery)
    {
        Bounds collisionBounds;
        if (grocery.state == GroceryState.DRAGGED)
        {
            // Dragged items use the bounds snapshot taken in AddGrocery rather than their live
            // collider.
            collisionBounds = grocery.conveyorBounds;
        }
        else
        {
            collisionBounds = grocery.GetColliderBounds();
        }
        Vector3 newCenter = collisionBounds.center;
        newCenter.z = transform.position.z;
        newCenter.y = transform.position.y + collisionBounds.extents.y;

        return grocery.CenterToTransformPoint(newCenter);
    }

    /// <summary>
    /// Returns the x that fits the grocery between its list neighbours, or defaultPos.x when it is
    /// the only entry or is not in the list.
    /// </summary>
    public float CalculateXPlacement(BAG_Grocery grocery, Vector3 defaultPos)
    {
        float newXPos = defaultPos.x;
        for (int i = 0; i < groceriesOnConveyor.Count; i++)
        {
            if (groceriesOnConveyor[i] == grocery)
            {
                if (groceriesOnConveyor.Count > 1)
                {
                    // Grocery is first in line
                    if (i == 0) // Closest to spawner
                    {
                        // Index 0 sits to the right of item 1: item 1's right edge, plus the gap,
                        // plus half this item's snapshot width.
                        newXPos = (groceriesOnConveyor[i + 1].GetColliderBounds().max.x + DISTANCE_BETWEEN_GROCERIES) + groceriesOnConveyor[i].conveyorBounds.extents.x;
                    }
                    // Grocery is in the middle
                    else if (i > 0 && i < groceriesOnConveyor.Count - 1)
                    {
                        // Middle items are centred between the back neighbour's right edge and the
                        // front neighbour's left edge.
                        newXPos = (groceriesOnConveyor[i + 1].GetColliderBounds().max.x + groceriesOnConveyor[i - 1].GetColliderBounds().min.x) / 2;
                    }
                    // Grocery is last in line
                    else if(i == groceriesOnConveyor.Count - 1) // Last one in line
                    {
                        // The last item sits behind the one ahead; e.g. ahead min.x 10, gap 1.5
                        // and half-width 1 give a centre at 7.5.
                        newXPos = (groceriesOnConveyor[i - 1].GetColliderBounds().min.x - DISTANCE_BETWEEN_GROCERIES) - groceriesOnConveyor[i].conveyorBounds.extents.x;
                    }
                }
            }
        }
        return newXPos;
    }
    
    /// <summary>
    /// Fills the belt from the right at once: each grocery's right edge goes on a cursor that
    /// starts one gap left of rightEnd, and the cursor then moves left by the item's width plus a
    /// gap. The item that takes the cursor to or past leftEnd is still placed before the loop
    /// stops; the loop also stops when the customer runs out.
    /// </summary>
    public void Prepopulate(BAG_Customer customer)
    {
        // Spawn the entire list
        bool loopCondition = true;
        Vector3 leftEndBackwards = rightEnd;
        leftEndBackwards.x -= DISTANCE_BETWEEN_GROCERIES;
        while (customer.HasGroceries() && loopCondition)
        {
            // SpawnGrocery already appends the item and may reposition it; the position set below
            // replaces that.
            BAG_Grocery grocery = SpawnGrocery(customer.GetNextGroceryObject());

            Bounds bounds = grocery.GetColliderBounds();
            float spawnLocationX = leftEndBackwards.x - bounds.extents.x;
            // Y/Z use the conveyor's origin here; MoveConveyor re-seats them on the belt surface
            // later.
            grocery.transform.position = new Vector3(spawnLocationX, transform.position.y,transform.position.z);
            // E.g. with rightEnd.x 10, the cursor starts at 8.5, a 2-wide item is centred at 7.5
            // and the cursor moves on to 8.5 - 2 - 1.5 = 5.
            leftEndBackwards.x -= bounds.size.x;
            leftEndBackwards.x -= DISTANCE_BETWEEN_GROCERIES;

            if (leftEndBackwards.x <= leftEnd.x)
            {
                // Can't fit anymore on conveyor, stop prepopulating
                loopCondition = false;
            }
        }
    }

    /// <summary>
    /// Appends the grocery at the back and snapshots its bounds into conveyorBounds, which the
    /// placement and spacing code uses while it is dragged.
    /// </summary>
    public void AddGrocery(BAG_Grocery grocery)
    {
        groceriesOnConveyor.Add(grocery);
        grocery.isLastGrocery = false;
        grocery.conveyorBounds = grocery.GetColliderBounds();

        if (groceriesOnConveyor.Count > 1)
        {
            // If its right edge plus a gap would reach the left edge of the item ahead, it is
            // pushed back to CalculateXPlacement's last-in-line slot.
            if (grocery.conveyorBounds.max.x + DISTANCE_BETWEEN_GROCERIES > groceriesOnConveyor[groceriesOnConveyor.Count - 2].GetColliderBounds().min.x)
            {
                Vector3 pos = grocery.transform.position;
                pos.x = CalculateXPlacement(grocery, pos);
                grocery.transform.position = pos;
            }
        }
    }

    /// <summary>
    /// isLastGrocery is set only when this removal empties the list and the shift has reached its
    /// end; it is cleared when other groceries remain and left alone if the grocery was not listed.
    /// </summary>
    public void RemoveGrocery(BAG_Grocery grocery)
    {
        if (groceriesOnConveyor.Remove(grocery))
        {
            if (groceriesOnConveyor.Count < 1)
            {
                if (Managers.Game.currentShift.ReachedShiftEnd())
                {
                    grocery.isLastGrocery = true;
                }
            }
            else
            {
                grocery.isLastGrocery = false;
            }
        }
    }

    /// <summary>
    /// Spawning waits out any start or restart pause, then defers to the spawner's clear-area and
    /// cooldown check.
    /// </summary>
    public bool ReadyToSpawnGrocery()
    {
        if (startDelay > 0.0f)
        {
            return false;
        }

        return grocerySpawner.SpawnReady();
    }

    public BAG_Grocery SpawnGrocery(GameObject groceryPrefab)
    {
        GameObject newGrocery = grocerySpawner.SpawnGrocery(groceryPrefab);
        BAG_Grocery grocery = newGrocery.GetComponent<BAG_Grocery>();
        AddGrocery(grocery);

        return grocery; 
    }

    public bool HasGroceries()
    {
        return groceriesOnConveyor.Count > 0;
    }

    public void TurnOn()
    {
        turnedOn = true;
    }
    
    /// <summary>
    /// Clamped to 0..1, so it can slow or stop the belt but never push it past speed.
    /// </summary>
    public void SetSpeedPercent(float percent)
    {
        speedModifier = Mathf.Clamp01(percent);
    }    

    /// <summary>
    /// While off, startDelay still counts down, but acceleration, movement and the death checks
    /// pause.
    /// </summary>
    public void TurnOff()
    {
        turnedOn = false;
    }

    public void Show()
    {
    }

    public void Hide()
    {
        // Slide right off screen (away from register)
        for (int i = 0; i < groceriesOnConveyor.Count; i++)
        {
            // Parenting the groceries to the conveyor makes them slide away with it.
            groceriesOnConveyor[i].transform.parent = transform;
        }

        AnimatePosition.Do(gameObject, EZAnimation.ANIM_MODE.FromTo, Vector3.left * 40.0f, EZAnimation.linear, 0.5f, 0.0f, null, null);
    }

    /// <summary>
    /// Coroutine that fills conveyorGraphic from 0 toward 1 over duration seconds, one step per
    /// frame, then spawns conveyorGoldVFX at the conveyor. The last value shown is just under 1,
    /// and a duration of zero or less skips straight to the spawn.
    /// </summary>
    public IEnumerator GoldConveyorVFX(float duration)
    {
        float timeTaken = 0.0f;
        while (timeTaken < duration)
        {
            conveyorGraphic.Value = timeTaken / duration;
            timeTaken += Time.deltaTime;
            yield return null;
        }
        Instantiate(conveyorGoldVFX, transform.position, Quaternion.identity);
    }
}
