using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class BAG_GroceryDrag : MonoBehaviour {
	
	public float		tapTimeout = 0.5f;
	public float		selectionRadius = 0.6f;
	public float		rotateAngle = 20f;
	public float		rotateDistanceThreshold = 2f;
	public string[]		nonMultitouchDevices;
	public GameObject	noRotationPrefab;
	
	private BAG_Grocery selectedGrocery;		//the BAG_Grocery that is being dragged by the player (this is the physics object that represents the grocery)
	[HideInInspector]
	public BAG_Grocery draggedGrocery;	//the grocery being dragged on screen
	[HideInInspector]
	public bool dropOnConveyor;
	
	//private vars for keeping track of touches
	private bool		usingMultitouch = true;
	private int			primaryTouchId = -1;
	private float		primaryTouchTime;
	private Vector3		primaryTouchInitialPosition;
	private int			secondaryTouchId = -1;
	private bool		rotateTouchIsTap;
	private float		rotateTouchTime;
	private Vector3		rotateTouchInitialPosition;
	private bool		draggingEnabled = true;
	
	//single touch vars(iPod touch, etc.)
	private int			lastTouchCount;					//used to detect touch events on non-multitouch devices (InputManager doesn't queue touch events)
	private Vector2		lastTouchPosScreenSpace;		//this is used in the coroutine so that we can ignore new touch events (ie in non-multitouch)
	private Vector3		lastTouchPosWorldSpace;			//the world space projection of the last touch on the physical grocery plane for multitouch/single touch

	//used for Physics.RaycastAll when trying to pick up a grocery
	private int selectMask;
	
	private GameObject	noRotationGO;		//the GO that displays the slashed circle to indicate that the current grocery can't rotate anymore
	private float		noRotationTimer;
	
	private Touch		touch;
	
	//used to track the where the grocery should goto and when placed
	public Vector3		safePosition;
	private Vector3		stepPosition;	
	//---------------------------------------------------
	//Event functions
	//---------------------------------------------------	

	void Awake() {
		int conveyorMask = 1<<LayerMask.NameToLayer("OnConveyor");
		int bagMask = 1<<LayerMask.NameToLayer("InBag");
		int hudMask = 1<<LayerMask.NameToLayer("HUD");
		 
		selectMask = conveyorMask | bagMask | hudMask;	//do collisions with objects only on the conveyor, the bag and the HUD
	}

	void Start() {
		noRotationGO = Instantiate(noRotationPrefab) as GameObject;
		noRotationGO.GetComponent<PackedSprite>().SetAnchor( SpriteRoot.ANCHOR_METHOD.MIDDLE_CENTER );
		noRotationGO.transform.localScale *= 2f;
		noRotationGO.active = false;
		
		foreach (Transform obj in noRotationGO.transform) {
			Destroy(obj.gameObject);
		}
		
		DontDestroyOnLoad(noRotationGO);
		
		usingMultitouch = true;
		
		for(int i = 0; i < nonMultitouchDevices.Length; ++i) {
			if(string.Compare(SystemInfo.deviceModel, nonMultitouchDevices[i], true) == 0) {
				usingMultitouch = false;
			}
		}
	}
	
	void OnLevelWasLoaded(int pLevel) {
		EnableDragging();
	}
	
	void Update () {
		if(usingMultitouch) {
			MultitouchUpdate ();
		}
		else {
			NonMultitouchUpdate();
		}

		lastTouchCount = Input.touchCount;
		
		//cleanup
		if(lastTouchCount == 0 && draggedGrocery != null)
			StopDragging();
	}
	
	//This is the function that processes input from multitouch capable devices
	void MultitouchUpdate() {
		int i;
		for(i = 0; i < Input.touches.Length; ++i) {
			//await the touch phases
			touch = Input.GetTouch(i);
			
			if(touch.phase == TouchPhase.Began) {
				//check if we can establish a primary touch
				if(primaryTouchId == -1) {
					selectedGrocery = SelectNearestGrocery(touch.position);								
					if(selectedGrocery != null) {
						BeginPrimaryTouch(touch.fingerId, touch.position);						
						if(CanDrag()) {
							StartDragging(selectedGrocery);
							StartCoroutine("DragGrocery");
						}
					}
				}
				else if(secondaryTouchId == -1) {
					secondaryTouchId = touch.fingerId;
					rotateTouchInitialPosition = touch.position;
					rotateTouchIsTap = true;
					rotateTouchTime = 0f;
				}
			}
			else if(touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary) {
				if(touch.fingerId == primaryTouchId) {
					lastTouchPosScreenSpace = touch.position;
					primaryTouchTime += touch.deltaTime;
					if(primaryTouchTime > tapTimeout) {
					}
				}
				else if(touch.fingerId == secondaryTouchId) {
					UpdateSwipeRotation ();
					rotateTouchTime += touch.deltaTime;
					if(rotateTouchTime > tapTimeout) {
						rotateTouchIsTap = false;
					}
				}
			}
			else if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				if(touch.fingerId == primaryTouchId) {
					StopDragging();					
				}
				else if(touch.fingerId == secondaryTouchId) {
					if(rotateTouchIsTap) {
						RotateGrocery(true);	
					}
					secondaryTouchId = -1;
				}
			}
		}
	}
	
	//This is the function that processes input from single-touch only devices
	void NonMultitouchUpdate() {
		if(Input.touchCount == 1) {
			Touch touch = Input.GetTouch(0);
			if(lastTouchCount == 0) {
				selectedGrocery = SelectNearestGrocery(touch.position);
				if(selectedGrocery != null) {
					BeginPrimaryTouch(touch.fingerId, touch.position);
					lastTouchPosScreenSpace = touch.position;
					if(CanDrag()) {
						StartDragging(selectedGrocery);
						StartCoroutine("DragGrocery");
					}
				}
			}
			if(lastTouchCount == 1) {
				lastTouchPosScreenSpace = touch.position;
				
			}
			if(lastTouchCount == 2) {
				RotateGrocery(true);
			}
		}
		else if(Input.touchCount == 0 && lastTouchCount > 0) {
			StopDragging();
		}
		lastTouchCount = Input.touchCount;
	}	
	
	void UpdateSwipeRotation () {
		//calculate the angle between the inital touch position and current touch position using the center of the grocery as the base
		if(draggedGrocery != null) {
			Vector3 init	= Camera.main.ScreenToWorldPoint(rotateTouchInitialPosition) - draggedGrocery.GetColliderBounds().center;
			Vector3 cur		= Camera.main.ScreenToWorldPoint(touch.position) - draggedGrocery.GetColliderBounds().center;
			
			init.z = 0f;
			cur.z = 0f;
			
			init.Normalize();
			cur.Normalize ();
			
			float angle = Vector3.Angle (init,cur);
			if(angle > rotateAngle) {
				Vector3 cross = Vector3.Cross(init, cur);	//using the cross product to determine direction
				float dot = Vector3.Dot (cross, Vector3.back);
				
				if(dot > 0)
					RotateGrocery(true);
				else
					RotateGrocery(false);
				
				rotateTouchInitialPosition = touch.position;
			}
		}
	}
	
	//---------------------------------------------------
	//Multitouch functions
	//---------------------------------------------------
	void BeginPrimaryTouch(int fingerId, Vector3 position) {
		primaryTouchId = fingerId;
		lastTouchPosScreenSpace = position;
	}
	
	void EndPrimaryTouch() {
		primaryTouchId = -1;
	}
	//---------------------------------------------------
	//Dragging
	//---------------------------------------------------
	
	//This function fires a ray to determine which BAG_Grocery we are dragging
	private BAG_Grocery SelectNearestGrocery(Vector3 screenPosition) {
		BAG_Grocery nearestGrocery = null;
		Ray touchRay = Camera.main.ScreenPointToRay(screenPosition);
		
		if(Managers.Game.currentShift != null) {
			if(Managers.Game.currentShift.gameplayState == GameplayState.PLACEMENT)
				nearestGrocery = SelectNearestGroceryPlacement(touchRay);
			else if(Managers.Game.currentShift.gameplayState == GameplayState.BAGCHECK)
				nearestGrocery = SelectNearestGroceryBagging(touchRay);
		}

		return nearestGrocery;
	}
	
	private BAG_Grocery SelectNearestGroceryPlacement(Ray touchRay) {
		BAG_Grocery			nearestGrocery = null;
		float				nearestGroceryDistance = float.PositiveInfinity;
		List<BAG_Grocery>	groceryQuery = new List<BAG_Grocery>();
		
		if(Managers.Game.currentShift.conveyor != null)
			groceryQuery.AddRange(Managers.Game.currentShift.conveyor.groceriesOnConveyor);

		if(Managers.Game.currentShift.bag != null) {
			List<GroceryData> groceries = Managers.Game.currentShift.bag.bagData.groceries;
			for(int i = 0; i < groceries.Count; ++i) {
				groceryQuery.Add (groceries[i].owner);
			}
		}

		if (Managers.Game.currentShift.levelType == LevelType.Frenzy) {
			RaycastHit[] raycasts = Physics.RaycastAll(touchRay);		
			for (int i = 0; i < raycasts.Length; i++) {
				FrenzyPickup pickup = raycasts[i].collider.GetComponent<FrenzyPickup>();
				if (pickup != null) {
					return null;
				}
			}
		}

		for(int i = 0; i < groceryQuery.Count; ++i) {
			AABounds[] aaboundsArray = groceryQuery[i].GetAABounds();
			Bounds bounds = groceryQuery[i].GetColliderBounds();
			Vector3 planarProjection = touchRay.GetPoint(Mathf.Abs(touchRay.origin.z - bounds.center.z));
			
			float thisDistance = float.PositiveInfinity;
			for(int j = 0; j < aaboundsArray.Length; ++j) {
				float tempDistance = aaboundsArray[j].GetBounds().SqrDistance(planarProjection);
				if(tempDistance < thisDistance) {
					thisDistance = tempDistance;
				}
			}
			
			if(thisDistance <= selectionRadius * selectionRadius && thisDistance < nearestGroceryDistance) {
				nearestGrocery = groceryQuery[i];
				nearestGroceryDistance = thisDistance;
			}
		}
		
		return nearestGrocery;
	}
	
	private BAG_Grocery SelectNearestGroceryBagging(Ray touchRay) {
		BAG_Grocery		nearestGrocery		= null;
		RaycastHit		nearestGroceryHit	= new RaycastHit();
		bool			found				= false;
		
		RaycastHit[] hits = Physics.SphereCastAll(touchRay, selectionRadius, 100f, selectMask);	//explicitly test against collider layers that we care about
		
		if (hits.Length == 1) {
			nearestGroceryHit = hits[0];
			found = true;
		}
		else if (hits.Length > 1) {
			Vector3 planarProjection = touchRay.GetPoint(Mathf.Abs(touchRay.origin.z-hits[0].collider.transform.position.z));
			float nearestDistance = (planarProjection - hits[0].collider.transform.position).sqrMagnitude;
			int nearestIndex = 0;
			
			for(int i = 1; i < hits.Length; ++i) {
				float tempDistance = (planarProjection - hits[i].collider.transform.position).sqrMagnitude;
				if(tempDistance < nearestDistance) {
					nearestDistance	= tempDistance;
					nearestIndex = i;
				}			
			}
			nearestGroceryHit = hits[nearestIndex];
			found = true;
		}

		if(found) {
            for(Transform t = nearestGroceryHit.transform; t != null && nearestGrocery == null; t = t.transform.parent)
                nearestGrocery = t.GetComponent<BAG_Grocery>();
		}
		return nearestGrocery;
	}	

	//This function should be used to determine if we can take a touch input as a drag input
	bool CanDrag() {
		//can't drag if dragging is disabled
		if(draggingEnabled == false)
			return false;
		
		//can't drag if game is paused
		if(Managers.Game.gamePaused)
			return false;
		
		//can only drag while the game state is GAMEPLAY
		if(Managers.Game.gameState != GameState.GAMEPLAY) 
			return false;
		
		//can't drag in the frontend level
		if (Application.loadedLevelName == "lvl_frontend") return false;
		
		//can only drag while the shift is in the PLACEMENT state
		if(Managers.Game.currentShift != null) {
			if(Managers.Game.currentShift.gameplayState != GameplayState.PLACEMENT)
				return false;
		}
		return true;
	}
	
	//This function will set the BAG_GroceryDrag.draggedGrocery to be the specified BAG_Grocery.. This means that the BAG_Grocery IS the draggedGrocery
	void StartDragging(BAG_Grocery grocery) {
		if(grocery != null) {
			draggedGrocery = grocery;
			draggedGrocery.GotoState(GroceryState.DRAGGED);
			
			if(draggedGrocery.isBagged == false) {
				dropOnConveyor = true;
				draggedGrocery.conveyorPosition = draggedGrocery.transform.position;
				draggedGrocery.conveyorOrientation = draggedGrocery.groceryData.orientation;
				draggedGrocery.conveyorBounds = draggedGrocery.GetColliderBounds();
			}

			Vector3 pos = draggedGrocery.transform.position;
			pos.z = 0;
			draggedGrocery.transform.position = pos;
			safePosition = draggedGrocery.transform.position - draggedGrocery.centerToTransform;
			
			Managers.Audio.PlaySound((AudioClip)ResourceManager.gameplayBundle.RetrieveAsset("sfx_grocery_pickup"));
		}
	}

	//This coroutine calculates the new grocery position based upon user input
	IEnumerator DragGrocery() {
		while(IsDraggingGrocery()) {
			lastTouchPosWorldSpace = Camera.main.ScreenToWorldPoint(lastTouchPosScreenSpace);
			lastTouchPosWorldSpace.z = 0f;
			
			UpdateSafePosition();
			UpdateStepPosition();
			UpdateDraggedPosition();
			
			//update the NO-ROTATE GO position
			if(noRotationGO.active) {
				noRotationGO.transform.position = draggedGrocery.GetColliderBounds().center + Vector3.back * 3f;
				noRotationTimer -= Time.deltaTime;
				if(noRotationTimer <= 0f) {
					noRotationGO.active = false;
				}
			}
			yield return null;
		}
	}
	
	void UpdateSafePosition() {
		//Determine the "safe" position of our BAG_Grocery
		Vector3 newSafePosition = safePosition;
		bool groceryOnBag = Managers.Game.currentShift.grid.GetNearestValidGridPosition(lastTouchPosWorldSpace + draggedGrocery.centerToTransform, draggedGrocery, draggedGrocery.groceryData.orientation, ref newSafePosition);
		
		//determine the camera's world values for the viewport
		Vector3 cameraMin = Camera.main.ViewportToWorldPoint(Vector3.zero);
		Vector3 cameraMax = Camera.main.ViewportToWorldPoint(Vector3.one);
        
        //the conveyor has a raised lip.. this is the world-space position of that lip (with some leniency)
        float conveyorLipUpper = Managers.Game.currentShift.conveyor.transform.position.y + 1f;

        //the grocery is put back on the conveyor if its above the conveyor lip or if its outside the bag area
		if((lastTouchPosWorldSpace.y > conveyorLipUpper || groceryOnBag == false) && draggedGrocery.isBagged == false) {
                //use these flags to mark that the grocery placement occurs on the conveyor belt
                safePosition = Managers.Game.currentShift.conveyor.CalculateYZPlacement(draggedGrocery);
				safePosition.x = Managers.Game.currentShift.conveyor.CalculateXPlacement(draggedGrocery, lastTouchPosWorldSpace) + draggedGrocery.centerToTransform.x;
				safePosition.x = Mathf.Clamp(safePosition.x, Camera.main.ViewportToWorldPoint(Vector3.zero).x + draggedGrocery.conveyorBounds.extents.x, Camera.main.ViewportToWorldPoint(Vector3.one).x - draggedGrocery.conveyorBounds.extents.x);
					
				dropOnConveyor = true;
		}
		else if(groceryOnBag) {
			safePosition = newSafePosition;
			Managers.Game.currentShift.grid.SnapPositionToGrid(safePosition, true, true);
			dropOnConveyor = false;
		}
	}
	
	//determine the step position based on safe position
	void UpdateStepPosition() {					
		//The stepped position..
		Vector3 step = Vector3.MoveTowards(draggedGrocery.transform.position, safePosition, ((draggedGrocery.transform.position - safePosition).sqrMagnitude * 300f / 100f + 10f) * Time.deltaTime);

		//check for free to step ahead
		Vector3 stepResult = draggedGrocery.transform.position;
		if(Managers.Game.currentShift.grid.IsPositionFree(step, draggedGrocery))
			stepResult = step;
		else
			stepResult = safePosition;
		
		stepPosition = stepResult;	//output of this function
		stepPosition.z = 0f;		//force Z to 0 for dragged groceries
	}
	
	//updates the dragged grocery's position to the step
	void UpdateDraggedPosition() {
		//recalculate position
		draggedGrocery.transform.position = stepPosition;
	}
	
	//This function should be called when we want to release the current BAG_Grocery that is being dragged
	//If a BAG_Grocery is not being dragged at the time (draggedGrocery == null) then this function immediately exits
	public void StopDragging() {
		EndPrimaryTouch();
		secondaryTouchId = -1;
		
		if(noRotationGO.active)
			noRotationGO.active = false;
			
		if(IsDraggingGrocery()) {
			StopCoroutine("DragGrocery");	
			
			if(dropOnConveyor) {
				PutBackOnConveyor();
			}
			else {
				//execute this block if the BAG_Grocery was dropped on the bag
				DropGroceryInBag();	
			}
			
			Managers.Audio.PlaySound((AudioClip)ResourceManager.gameplayBundle.RetrieveAsset("sfx_grocery_drop"));
		}
		
		selectedGrocery = null;
		draggedGrocery = null;
	}
	
	//This function determines how we should treat the draggedGrocery when we drop it inside of the bag
	void DropGroceryInBag() {
		draggedGrocery.transform.position = safePosition;
		if(!draggedGrocery.isBagged) {
			EventManager.FireEvent(new EventGroceryAdded(draggedGrocery.groceryData));
			Managers.Game.currentShift.conveyor.RemoveGrocery(draggedGrocery);
			draggedGrocery.isBagged = true;
		}
		draggedGrocery.GotoState(GroceryState.RELEASED);
	}
	
	//This function determines how we should treat the draggedGrocery when we want to release it in the conveyor belt
	void PutBackOnConveyor() {
		draggedGrocery.conveyorPosition.x = Managers.Game.currentShift.conveyor.CalculateXPlacement(draggedGrocery, lastTouchPosWorldSpace);
		draggedGrocery.conveyorPosition.z = 4f;
		draggedGrocery.transform.position = draggedGrocery.conveyorPosition;
		
		//restore old orientation
		draggedGrocery.SetOrientation(draggedGrocery.conveyorOrientation);
		draggedGrocery.GotoState(GroceryState.ONCONVEYOR);
	}

	//This function attempts to rotate the dragged grocery
	void RotateGrocery(bool clockwise) {
		if(draggedGrocery == null)
			return;
		
		noRotationGO.active = false;
		
		Orientation oldOrientation = draggedGrocery.groceryData.orientation;
		bool foundValidPlacement = false;
		while(foundValidPlacement == false) {

            Bounds oldBounds = draggedGrocery.GetColliderBounds();
			
			//this rotates the grocery to next orientation
			if(clockwise)
				draggedGrocery.RotateClockwise();
			else
				draggedGrocery.RotateCounterclockwise();
			
			//if this grocery is on the bag and reached it's max rotation, then lets cancel the rotating completely and show the rotate circle
			if(draggedGrocery.groceryData.orientation == oldOrientation) {
				noRotationTimer = 1f;
				noRotationGO.active = true;
				return;
			}
			
			if(dropOnConveyor) {
				foundValidPlacement = true;
			}
			else {
				//check to see if the new rotation works by placing the BAG_Grocery inside of the bag square-cast	
				Vector3 candidate = Vector3.zero;
				if(Managers.Game.currentShift.grid.GetNearestValidGridPosition(lastTouchPosWorldSpace + draggedGrocery.centerToTransform, draggedGrocery, draggedGrocery.groceryData.orientation, ref candidate)) {
					
					//save old position
					Vector3 oldPosition = draggedGrocery.transform.position;
					
					draggedGrocery.transform.position = candidate;
					
					Bounds newBounds = draggedGrocery.GetColliderBounds();
					//use a really crappy distance heuristic for the touch position 
					if((newBounds.center - lastTouchPosWorldSpace).sqrMagnitude < rotateDistanceThreshold * rotateDistanceThreshold) {
						foundValidPlacement = true;
					}
					//If the new rotation is a subset of the old rotation, then also render it valid
					else if((newBounds.center - oldBounds.center).sqrMagnitude < rotateDistanceThreshold * rotateDistanceThreshold) {
						foundValidPlacement = true;
					}
					else {
						//if the previous check fails, then restore our old position
						draggedGrocery.transform.position = oldPosition;	
					}
				}
			}
		}
		if(foundValidPlacement) {
			Managers.Audio.PlaySound((AudioClip)ResourceManager.gameplayBundle.RetrieveAsset("sfx_grocery_rotate"));
		}
	}
	//---------------------------------------------------
	//Utilities
	//---------------------------------------------------

	//This function returns whether or not we are dragging a grocery
	public bool IsDraggingGrocery() {
		return draggedGrocery != null;
	}
	
	public Vector3 GetWorldSpaceTouchPosition() {
		return lastTouchPosWorldSpace;
	}
	
	public void EnableDragging() {
		draggingEnabled = true;	
	}
	
	public void DisableDragging() {
		if(draggedGrocery != null)
			StopDragging();
		
		draggingEnabled = false;
	}
}
