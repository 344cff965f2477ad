/*
 * Controls when and how groceries enter the conveyor at this object's position. Update decides
 * each frame whether the spawn area is clear of the last spawned grocery and counts down the
 * cooldown, and SpawnReady combines both for BAG_Conveyor to check before spawning. SpawnGrocery
 * instantiates the prefab, announces it, readies it for the belt and rolls for a gold variant in
 * frenzy shifts, then blocks spawning until the grocery moves clear and timeBetweenSpawns passes.
 */
using UnityEngine;

public class BAG_GrocerySpawner : MonoBehaviour
{
    private bool spawnIsClear;
    private float remainingWaitTime;

    private BAG_Grocery lastSpawnedGrocery;

    void Awake()
    {
        spawnIsClear = true;
        remainingWaitTime = 0;
    }

    void Update()
    {
        if (lastSpawnedGrocery != null)
        {      
            // A bagged grocery no longer blocks the spawn area.
            if (!lastSpawnedGrocery.isBagged)
            {
                Bounds groceryBounds = lastSpawnedGrocery.GetColliderBounds();
                Vector3 groceryCenter = groceryBounds.center;
                if (lastSpawnedGrocery.state == GroceryState.DRAGGED)
                {
                    // While dragged, the grocery is judged at the x slot the conveyor would give
                    // it rather than its current position; only the centre x changes, the size
                    // stays.
                    groceryCenter.x = Managers.Game.currentShift.conveyor.CalculateXPlacement(lastSpawnedGrocery, lastSpawnedGrocery.transform.position);
                    groceryBounds.center = groceryCenter;
                }

                // Blocked while the grocery's left edge is still left of the spawner collider's
                // right edge.
                if (groceryBounds.min.x < collider.bounds.max.x)
                {
                    spawnIsClear = false;
                }
                else
                {
                    spawnIsClear = true;
                }
            }
            else
            {
                spawnIsClear = true;
            }
        }
        else
        {
            spawnIsClear = true;
        }

        // Wait between spawns
        if (remainingWaitTime > 0)
        {
            remainingWaitTime -= Time.deltaTime;
        }
    }

    public bool SpawnReady()
    {
        return spawnIsClear && remainingWaitTime <= 0 ;
    }

    public GameObject SpawnGrocery(GameObject groceryPrefab)
    {
        GameObject newGrocery = GameObject.Instantiate(groceryPrefab, transform.position, groceryPrefab.transform.rotation) as GameObject;

        if (newGrocery == null)
        {
            Debug.LogError("Conveyor failed to spawn next grocery in BAG_Conveyor.SpawnGrocery.");
            return null;
        }
        lastSpawnedGrocery = newGrocery.GetComponent<BAG_Grocery>();
        EventManager.FireEvent(new EventBase(EventKind.EventGrocerySpawned, lastSpawnedGrocery));

        newGrocery.name = groceryPrefab.name; // Remove the "(clone)" from the object prefab name

        // Disable the children's colliders
        foreach (Transform child in lastSpawnedGrocery.transform)
        {
            if (child.tag == "Collision_Dynamic")
            {
                // Children tagged Collision_Dynamic are deactivated while the grocery is on the
                // conveyor.
                child.gameObject.SetActiveRecursively(false);
            }
        }

        lastSpawnedGrocery.GotoState(GroceryState.ONCONVEYOR);
        if(Managers.Game.currentShift != null)
        {
            if(Managers.Game.currentShift.levelType == LevelType.Frenzy)
            {
                FrenzyMode frenzyShiftRef = Managers.Game.currentShift as FrenzyMode;
                float thresholdToSpawnGold = frenzyShiftRef.goldGrocerySpawnChance;
                float roll = Random.value;
                // Random.value lies in [0,1], so a chance of 0.25 makes about a quarter of frenzy
                // groceries gold.
                if(roll <= thresholdToSpawnGold)
                {
                    lastSpawnedGrocery.SetGoldState(GroceryFrenzyState.GOLD, frenzyShiftRef.GetGoldMaterial(lastSpawnedGrocery.groceryData.groceryType));
                }                
            }
        }

        // Blocked at once; Update clears this when the new grocery has moved past the spawner.
        spawnIsClear = false;
        remainingWaitTime = Managers.Game.currentShift.conveyorSettings.timeBetweenSpawns;

        return newGrocery;
    }
}
