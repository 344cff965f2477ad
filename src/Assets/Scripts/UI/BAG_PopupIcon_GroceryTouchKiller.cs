using UnityEngine;
using System.Collections.Generic;

// Originally, PopupIcons would allow touch on their groceries. When EZGUI was put into place, it was required
// that the items be CollisionDynamic to record tap events again. This class serves as the prefab's default behavior
// by clearing the needed components after instantiation.

public class BAG_PopupIcon_GroceryTouchKiller : MonoBehaviour 
{
	public List<BAG_Grocery> groceries;
	
	void Awake()
	{
		// Each grocery must have both children, or FindChild returns null and this throws.
		for(int i = 0; i < groceries.Count; i++)
		{
			Destroy(groceries[i].transform.FindChild("Collision_Dynamic").gameObject);
			Destroy(groceries[i].transform.FindChild("Collision_Placement").gameObject);
			
			// Without the rigidbody and fragility, popup groceries do not move or react.
			DestroyObject(groceries[i].GetComponent<Rigidbody>());
			DestroyObject(groceries[i].GetComponent<BAG_Fragility>());
		}
	}
}
