/*
 * Points a pair of child eyes toward a grocery. Each frame a non-puppet instance picks up whatever
 * grocery Managers.GroceryDrag reports as dragged and aims both eyes along the normalized
 * direction from this transform to that grocery's collider center. Once dragging ends and the
 * grocery is not falling, it resets the eyes. A puppet instance tracks puppetFollow instead. Pupil
 * scaling and idle glances are passed on to the left and right BAG_GroceryDynamicEye.
 */
using UnityEngine;

public class BAG_GroceryDynamicEyes : MonoBehaviour {
	public const int STATE_GROW =0;
	public const int STATE_DILATE=1;
		
	//Behaviour modes
	public enum FollowType {TOUCH, OBJECT};
	
	public Transform _transform;
	
	public	bool 				isActive = true;
	public 	int 				state;
	public	FollowType 			followType = FollowType.OBJECT;
	public  BAG_Grocery			followGrocery;
	private bool 				following;
	
	public BAG_GroceryDynamicEye left;
	public BAG_GroceryDynamicEye right;
	
	//procedural
	private bool			idleActive;
	private float			idleTime;
	private float			idleTimeTotal;	
	
	private static Range	GROW_SCALE = new Range(0.8f, 2.7f);
	private static Range 	IDLE_TIME = new Range(2, 5); //{min:2f, max:5f}
	private static float 	IDLE_WAITTIME = 3f;
	
	//puppet specific
	public bool isPuppet;
	public BAG_Grocery puppetFollow;
	
	//Calc Reuse Variables
	private Vector3		_position = new Vector3();
	private Vector3		_unit = new Vector3();
	
	void Update () {
		if(isActive && isPuppet == false) {
			// Only this path refreshes _transform; the puppet path uses whatever _transform
			// already holds.
			_transform = transform;
			Follow_Object();
		}
		if(isPuppet) {
			Follow_Object_Puppet();	
		}
		
	}
	
	public void Activate(bool pValue) {
		isActive = pValue;
		gameObject.SetActiveRecursively(isActive);
	}
	
	public void Puple_Scale(float pValue) {
		left.Puple_Scale(pValue);
		right.Puple_Scale(pValue);
	}
	
	
	private void Follow_Touch() {
		//base behaviour
		
		if(Input.GetMouseButton(0) || Input.touchCount>0) {
			Vector3		touch;
			touch = new Vector3();
			
			if(Input.touchCount>0) {
				touch.x = Input.touches[0].position.x;
				touch.y = Input.touches[0].position.y;
			}
			else {
				touch = Input.mousePosition;
			}
			touch = Camera.mainCamera.ScreenToWorldPoint(touch);
			left.LookAt(touch);
			right.LookAt(touch);
			
			// Any held touch or mouse press cancels idling and restarts its wait.
			Idle_Clear();			
		}
		
		if((Input.touchCount>0 && Input.touches[0].phase == TouchPhase.Ended) || Input.GetMouseButtonUp(0)) {
			left.Reset();
			right.Reset();
			Idle_Clear();			
		}		
		
	}
	
	private void Follow_Object() {
		if(followGrocery == null) {
			// following makes the reset happen once, not every frame with no grocery.
			if(following) {
			left.Reset();
			right.Reset();	
			following = false;
			}
			
			if(Managers.GroceryDrag.IsDraggingGrocery()) {
				followGrocery = Managers.GroceryDrag.draggedGrocery;
				following = true;
			}	
		} else {
		
			Idle_Clear();
			//cease following object if its different
			if(Managers.GroceryDrag.IsDraggingGrocery() && Managers.GroceryDrag.draggedGrocery!=followGrocery) {
				followGrocery = Managers.GroceryDrag.draggedGrocery;
			}
			
			// After release the eyes keep watching while the grocery is falling, then reset and
			// let it go.
			if(Managers.GroceryDrag.IsDraggingGrocery() || followGrocery.falling) {
				
				//get the vector to that obejcts position	
				_position  = followGrocery.GetColliderBounds().center;
				// Example: a grocery center 3 right and 4 up from the eyes gives the direction
				// (0.6, 0.8, 0).
				_unit = _position - _transform.position;
				_unit.Normalize();
				
				left.LookInDirection(_unit);				
				right.LookInDirection(_unit);				
			}
			else {
				left.Reset();
				right.Reset();	
				followGrocery = null;
				following = false;
			}
		}
	}
	
	//Puppet
	private void Follow_Object_Puppet() {

		if(puppetFollow != null) {
			
			//get the vector to that obejcts position	
			_position  = puppetFollow.GetColliderBounds().center;
			_unit = _position - _transform.position;
			_unit.Normalize();
			left.LookInDirection(_unit);				
			right.LookInDirection(_unit);						
			
			following = true;
		}
		else if(following) {
			left.Reset();
			right.Reset();	
			following = false;
		}

	}
	
	
	
	public void Grow_Set(float pValue) {
		// pValue is mapped through GROW_SCALE before scaling both pupils.
		Puple_Scale(GROW_SCALE.Lerp(pValue));
	}
	
	private void Idle_Set() {
		idleTime = 0f;
		idleTimeTotal = IDLE_TIME.Random();

		idleActive = true;
	}
			
	private void Idle_Clear() {
		idleActive = false;
		idleTime = 0f;
	}
	
	private void Idle_Update() {
		if(idleActive) {
			idleTime+=Time.deltaTime;
			// After a random 2–5 second spell, glance at a random point in the XY plane, reset,
			// then start a new spell.
			if(idleTime> idleTimeTotal) {
				//pick a random point and follow it
				Vector3 rand = Random.onUnitSphere;
				rand.z = 0f;
				rand.Normalize();
				// Random.Range with ints excludes the max, so the distance is 3 to 9 units.
				rand*=(float)Random.Range(3, 10);		
				rand+=transform.position;
				left.LookAt (rand);
				right.LookAt (rand);
				left.Reset();
				right.Reset();
				//new values
				Idle_Set();
			}
		}
		else if (state != STATE_DILATE) {
			idleTime+=Time.deltaTime;
			if(idleTime > IDLE_WAITTIME) {
				Idle_Set();
			}
		} 
	}	
}
