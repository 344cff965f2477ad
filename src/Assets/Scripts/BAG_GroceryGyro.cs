using UnityEngine;
using System.Collections.Generic;

public class BAG_GroceryGyro : MonoBehaviour {
	private List<BAG_Grocery>	affectedGroceries;	//the list of BAG_Groceries that will be affected by this script
	private Vector3				initialReading;		//Save the acceleration at the start
	private Vector3				currentReading;		//the most recent acceleration
	
	void Start() {
		//save the first gyro reading
		initialReading = Input.acceleration;
		currentReading = Vector3.down;
	}
	
	void OnDisable() {
		if(affectedGroceries != null) {
			foreach(BAG_Grocery grocery in affectedGroceries) {
				grocery.gravity = Physics.gravity;
			}
		}
	}
	
	void Update() {
		//we want to lerp our physics.gravity value by the gyro value
		Vector3 lerpedGravity = Vector3.down;
		
		
		if(affectedGroceries != null) {
			//only calculate new gravity when there is new input
			if(Input.acceleration != Vector3.zero) {
				Vector3 currentReading = Input.acceleration;
				
				//get the angle difference
				float angleDiff = Vector3.Angle(initialReading, currentReading);
				
				//determine the sign of the angle
				float sign = 0;
				
				sign = initialReading.x - currentReading.x;
				
				if(sign != 0.0f) {
					angleDiff *= (sign / Mathf.Abs(sign));	
	
					if(DeviceManager.orientation == DeviceOrientation.Portrait) {
						angleDiff *= -1;	
					}					
				}
				
				//use our angle difference to lerp our gravity
				lerpedGravity.x = Mathf.Lerp(-1f, 1f, ((angleDiff) + 45f) / 90.0f);
				lerpedGravity.y = -1f;
				
				lerpedGravity.x *= 30f;
				lerpedGravity.y *= Mathf.Abs(Physics.gravity.y);
				
				//assign our affected groceries
				foreach(BAG_Grocery grocery in affectedGroceries) {
					grocery.gravity = lerpedGravity;
				}
			}
		}
	}
	
	
	public void SetAffectedGroceries(List<GroceryData> groceryDataList) {
		affectedGroceries = new List<BAG_Grocery>(groceryDataList.Count);
		
		for(int i = 0; i < groceryDataList.Count; ++i) {
			BAG_Grocery grocery = groceryDataList[i].owner;
			if(affectedGroceries.Contains(grocery) == false) {
				affectedGroceries.Add(grocery);
				grocery.gravity = Physics.gravity;
			}
		}
	}
}
