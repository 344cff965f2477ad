using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// The bag at the register (Settings.Gameplay.bagPrefab, tag "Bag", parent of its BAG_Grid). It keeps the BagData
// of the groceries put in it, tells when the final grocery of the shift has settled in it, runs the bag check
// (physics and tilt gravity on, then the bag-check and bag-finished events) and is sent down the belt for a new bag.
public class Bag : MonoBehaviour
{
    public BagData bagData = new BagData();

    [HideInInspector]
    public BAG_Grid grid;
    [HideInInspector]
    public bool beingBagged; // the bag check has begun; a bag is checked once
    [HideInInspector]
    public bool physicsActive; // the groceries in it are rigid bodies

    private BAG_GroceryGyro gyro;
    private List<GameObject> decals = new List<GameObject>();
    private float settleTimer;
    private bool finalGrocerySettled;

    void Awake()
    {
        tag = "Bag";
        bagData.Init(this);
        grid = GetComponentInChildren<BAG_Grid>();

        gyro = GetComponent<BAG_GroceryGyro>();
        if (gyro == null)
        {
            gyro = gameObject.AddComponent<BAG_GroceryGyro>();
        }
    }

    void OnEnable()
    {
        EventManager.AddListener(OnGroceryAdded, EventKind.EventGroceryAdded);
    }

    void OnDisable()
    {
        EventManager.RemoveListener(OnGroceryAdded, EventKind.EventGroceryAdded);
    }

    void OnDestroy()
    {
        for (int i = 0; i < decals.Count; i++)
        {
            if (decals[i] != null)
            {
                Destroy(decals[i]);
            }
        }
    }

    // Keeps the fullness current until the bag check. Once no grocery is left to come, none is dragged and none
    // in the bag falls for a moment, the final grocery has settled: the single and multi-bag modes autobag on that.
    void Update()
    {
        if (!beingBagged)
        {
            bagData.fullnessPercent = bagData.GetFullnessPercentage();
        }

        BAG_BaseMode shift = Managers.Game.currentShift;
        if (finalGrocerySettled || shift == null || shift.bag != this || shift.gameplayState != GameplayState.PLACEMENT)
        {
            return;
        }

        bool settled = !shift.CustomersHaveGroceries() && !shift.conveyor.HasGroceries() && !Managers.GroceryDrag.IsDraggingGrocery();
        for (int i = 0; i < bagData.groceries.Count && settled; i++)
        {
            settled = !bagData.groceries[i].owner.falling && bagData.groceries[i].owner.gravityDelay <= 0;
        }

        settleTimer = settled ? settleTimer + Time.deltaTime : 0.0f;
        if (settleTimer >= Settings.Gameplay.grocerySettleTime)
        {
            finalGrocerySettled = true;
            EventManager.FireEvent(new EventBase(EventKind.EventFinalGrocerySettled, bagData));
        }
    }

    private void OnGroceryAdded(EventBase evt)
    {
        if (Managers.Game.currentShift != null && Managers.Game.currentShift.bag == this)
        {
            AddGrocery(((EventGroceryAdded)evt).groceryData.owner);
        }
    }

    public void AddGrocery(BAG_Grocery grocery)
    {
        bagData.groceries.Add(grocery.groceryData);
        grocery.transform.parent = transform;

        if (physicsActive)
        {
            grocery.SetPhysics(true);
            gyro.SetAffectedGroceries(bagData.groceries);
        }
    }

    public void RemoveGrocery(BAG_Grocery grocery)
    {
        bagData.groceries.Remove(grocery.groceryData);
        grocery.transform.parent = null;
    }

    // Keeps a decal (splat, hole) to be removed with the bag.
    public void AddDecal(GameObject decal)
    {
        decals.Add(decal);
    }

    // Turns the groceries into rigid bodies under the tilt gravity; when the shift has failed they burst out of the bag.
    public void ApplyPhysics(bool success)
    {
        physicsActive = true;
        for (int i = 0; i < bagData.groceries.Count; i++)
        {
            if (success)
            {
                bagData.groceries[i].owner.SetPhysics(true);
            }
            else
            {
                bagData.groceries[i].owner.ExplodeFromBag();
            }
        }
        gyro.SetAffectedGroceries(bagData.groceries);
    }

    public IEnumerator DoBagCheck(float duration)
    {
        beingBagged = true;

        ApplyPhysics(true);
        Managers.Audio.PlaySound((AudioClip)ResourceManager.gameplayBundle.RetrieveAsset("sfx_baggingMode"));
        EventManager.FireEvent(new EventBase(EventKind.EventBagCheckStarted, bagData));

        yield return new WaitForSeconds(duration);

        bagData.fullnessPercent = bagData.GetFullnessPercentage();
        bagData.bagEndTime = Time.timeSinceLevelLoad;
        if (bagData.fullnessPercent > 99)
        {
            AchievementManager.instance.achGameFullBags.Increment(1);
        }
        EventManager.FireEvent(new EventBase(EventKind.EventBagCheckFinished, bagData));
        EventManager.FireEvent(new EventBase(EventKind.EventBagFinished, bagData));

        if (Managers.Game.currentShift.ShouldSpawnNewBag())
        {
            Managers.Audio.PlaySound((AudioClip)ResourceManager.gameplayBundle.RetrieveAsset("sfx_bag_exit"));
            StartCoroutine(DoBagFinish());
            Managers.Game.currentShift.NewBag();
        }
    }

    // Sends the bag, with its groceries, down the belt and off the screen, then removes it.
    public IEnumerator DoBagFinish()
    {
        AnimatePosition.Do(gameObject, EZAnimation.ANIM_MODE.By, Vector3.left * 40f, EZAnimation.circIn, 1.0f, 0.0f, null, null);
        yield return new WaitForSeconds(1.0f);
        Destroy(gameObject);
    }
}
