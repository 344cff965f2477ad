/*
 * Moves an object around its resting spot on the parent's BAG_GroceryDynamicEyes, within a travel
 * radius that shrinks as it is scaled up. Awake records the resting local position and original
 * scale. LookAt, LookInDirection and Offset place it at once and cancel any reset in progress.
 * Reset starts an eased return to rest, which Update advances only while isActive is set.
 */
using UnityEngine;

public class BAG_GroceryDynamicEye : MonoBehaviour {
	private const float RADIUS = 0.115f;
	
	private BAG_GroceryDynamicEyes manager;

	//public variables.
	public	bool 			isActive = true;
	public	Vector3			position = Vector3.zero;
	private Vector3			offset = Vector3.zero;
		
	//public values
	public  float 	radius;
	public 	int 	mode;
	
	//Reset Values
	private bool	resetting;
	private float 	resetTime;
	private float	resetTimeTotal = 1f;
	private float	resetWaitRatio = 0.5f;
	private Vector3	resetFrom = Vector3.zero;
	private Vector3	resetTo = Vector3.zero;
	
	//Scale Values
	public Vector3 scaleOrigen = new Vector3();
	public Vector3 scale = new Vector3();
	public float   scaleValue = 1f;
	
	//local defaults (to save num allocations)
	private Vector2		_unit = new Vector2();
	private Vector3     _offset = new Vector3();
	
	private float radiusMax = 0.43f;
	private float radiusMulti = 1.0f;
	
	void Awake() {
		manager = transform.parent.GetComponent<BAG_GroceryDynamicEyes>();
		offset = transform.localPosition;
		scaleOrigen = transform.localScale;
	}
	
	
	void Start () {
				
	}
	
	void Update () {
		//start animatiing code
		if(isActive) {
			Reset_Update();
		}
	}
	
	public void LookAt(Vector3 vPos) {
		resetting = false;
		//the rotatetd Offset
		_offset = manager.transform.rotation * offset;
		
		//the unit
		_unit.x = vPos.x - (manager.transform.position.x+_offset.x);
		_unit.y = vPos.y - (manager.transform.position.y+_offset.y);
		// Only x and y count toward the planar distance to the target, which is then divided by
		// radiusMulti.
		radius = _unit.magnitude/radiusMulti;				
		
		//clamp radius within 
		radius = Mathf.Clamp(radius, 0, Mathf.Max(radiusMax - scaleValue*RADIUS,0));
			
		_unit.Normalize();
		
		position = manager.transform.position+_offset;
		
		position.x += (_unit.x)* radius;
		position.y += (_unit.y)* radius;
		
		transform.position = position;
	}
	
	public void LookInDirection(Vector3 vUnit) {
		resetting = false;
		
		//the rotated Offset
		_offset = (manager.transform.rotation * offset);
		_offset.x *= manager.transform.lossyScale.x;
		_offset.y *= manager.transform.lossyScale.y;
		_offset.z *= manager.transform.lossyScale.z;
		
		//the unit
		radius = 20;
		
		//clamp radius within 
		radius = Mathf.Clamp(radius, 0, Mathf.Max(radiusMax - scaleValue*RADIUS,0));
		
		position = (manager.transform.position + _offset);
		
		position.x += (vUnit.x)* radius;
		position.y += (vUnit.y)* radius;
		
		transform.position = position;
	}
	
	//public function to enable/disable the eyes.. the rest are private
	public void Activate(bool pValue) {
		isActive = pValue;
	}
	
	public void Offset(float pX, float pY) {
		resetting = false;
		
		// Unlike in LookAt, the rest offset is added here without the parent's rotation.
		position = manager.transform.position+offset;
		
		position.x += pX;
		position.y += pY;
		
		transform.position = position;
	}
	
	public void Reset() {
		resetFrom = transform.localPosition;
		resetTo = offset;
		resetTime = 0f;
		resetting = true;
	}
	
	private void Reset_Update() {
		if(resetting) {
			resetTime+=Time.deltaTime;
			if(resetTime > resetTimeTotal) {
				Reset_Lerp(1f);
				resetting = false;
			}
			else {
				Reset_Lerp(resetTime/resetTimeTotal);
			}
		}
	}
	
	private void Reset_Lerp(float pRatio) {
		//we have a wait ratio
		float ratio = (Mathf.Clamp(pRatio, resetWaitRatio, 1f)-resetWaitRatio)/(1f-resetWaitRatio);
		ratio = Mathf.Sin((Mathf.PI/2f)*ratio);
		//lerp it
		transform.localPosition = Vector3.Lerp(resetFrom, resetTo, ratio);
	}
	
	public void Puple_Scale(float pValue) {
		// scaleValue also feeds the radius clamp in LookAt and LookInDirection.
		scaleValue = pValue;
		scale.x = scaleOrigen.x*pValue;
		scale.y = scaleOrigen.y*pValue;
		scale.z = scaleOrigen.z*pValue;
		transform.localScale = scale;	

	}
	
	
}
