/*
 * Supplies the conveyor with grocery prefabs from an inspector list and collects the bags finished
 * while this customer is active. Awake copies the array into a working list that
 * GetNextGroceryObject draws from, and three flags decide whether picks are random, whether picked
 * items leave the list and whether an emptied list refills. BeginCustomer and EndCustomer toggle
 * enabled, which through OnEnable and OnDisable adds or removes the bag-finished listener.
 */
using System.Collections.Generic;
using UnityEngine;

public class BAG_Customer : MonoBehaviour
{
    public CustomerData      customerData;
    public bool              loopingGroceryList;
    public bool              randomGroceries;
    public bool              removeFromListWhenSpawned;
    public GameObject[]      groceries;

    private List<GameObject> groceriesToBeSpawned;

    void Awake()
    {
        groceriesToBeSpawned = new List<GameObject>(groceries);
    }

    void Start()
    {

    }

    void OnEnable()
    {
        EventManager.AddListener(OnBagFinished, EventKind.EventBagFinished);
    }

    void OnDisable()
    {
        EventManager.RemoveListener(OnBagFinished, EventKind.EventBagFinished);
    }

    private void OnBagFinished(EventBase evt)
    {
        BagData bagData = (BagData)evt.userInfo;
        // bags must already exist; each bag reported while this customer is enabled is appended.
        customerData.bags.Add(bagData);
    }

    public void BeginCustomer()
    {
        enabled = true;
        EventManager.FireEvent(new EventBase(EventKind.EventCustomerStarted));
    }

    public void EndCustomer()
    {
        enabled = false;
        EventManager.FireEvent(new EventBase(EventKind.EventCustomerFinished, customerData));
    }

    /// <summary>
    /// Callers check HasGroceries first, because indexing an empty working list throws.
    /// </summary>
    public GameObject GetNextGroceryObject()
    {
        GameObject grocery;

        // Get a random grocery from the list to be spawned
        if (randomGroceries)
        {
            int randomIndex = Random.Range(0, groceriesToBeSpawned.Count);
            grocery = groceriesToBeSpawned[randomIndex];
        }
        // Get the next grocery in the list to be spawned
        else
        {
            grocery = groceriesToBeSpawned[0];
        }

        // Should we remove the grocery from the list?
        if (loopingGroceryList && randomGroceries)
        {
            // A looping random list keeps the pick unless removeFromListWhenSpawned is set; every
            // other combination removes it.
            if (removeFromListWhenSpawned)
            {
                groceriesToBeSpawned.Remove(grocery);
            }
        }
        else
        {
            groceriesToBeSpawned.Remove(grocery);
        }

        // If we have reached the end of the list, start over
        if (loopingGroceryList && groceriesToBeSpawned.Count <= 0)
        {
            // The refill copies the inspector array again, so a sequential looping list starts
            // over from its first entry.
            groceriesToBeSpawned = new List<GameObject>(groceries);
        }

        // Send back new grocery
        return grocery;
    }

    public bool HasGroceries()
    {
        // A looping customer never runs out.
        if (!loopingGroceryList)
        {
            return groceriesToBeSpawned.Count > 0;
        }
        else
        {
            return true;
        }
    }
}
