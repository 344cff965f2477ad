/*
 * A trigger volume that removes any rigidbody that enters it. Groceries are removed through their
 * own Destruct, and they fire a fell-off-conveyor event first when conveyorEdge is set. Any other
 * body has its game object destroyed.
 */
using UnityEngine;

public class BAG_KillGroceries : MonoBehaviour
{
    public bool conveyorEdge = false;

    void OnTriggerEnter(Collider other)
    {
        if (other.attachedRigidbody != null)
        {
            BAG_Grocery grocery = other.attachedRigidbody.GetComponent<BAG_Grocery>();

            if (grocery != null)
            {
                if (conveyorEdge)
                {
                    EventManager.FireEvent(new EventGroceryFellOffConveyor(grocery.groceryData));
                }

                grocery.Destruct();
            }
            else
            {
                Destroy(other.attachedRigidbody.gameObject);
            }
        }
    }
}
