using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On each grocery: adds up the weight of the groceries resting on it in the bag. Over the stress threshold the
/// grocery looks nervous and a fragility timer counts down to its breaking; over the break threshold it breaks at once.
/// It also plays the broken effects, and destroys the grocery at the end of the frame once it is marked to be destroyed.
/// </summary>
public class BAG_Fragility : MonoBehaviour
{
	public float stressThreshold = Mathf.Infinity; // weight from above that starts the fragility timer
	public float breakThreshold = Mathf.Infinity; // weight from above that breaks the grocery at once

	public Vector3 fragilityTimerOffset; // where the timer sits over the grocery, upright and sideways
	public Vector3 fragilityTimerSidewaysOffset;

	public AudioClip brokenSound;
	public GameObject brokenVFXPrefab;
	public GameObject brokenGroceryPrefab;

	[HideInInspector] public BAG_Grocery grocery;
	[HideInInspector] public bool fragilityEnabled;
	[HideInInspector] public bool shouldBeDestroyed;
	[HideInInspector] public float weightFromAbove;
	[HideInInspector] public bool wasNervous;

	private Dictionary<BAG_Fragility, float> applyingWeight = new Dictionary<BAG_Fragility, float>();
	private BAG_FragilityTimer fragilityTimer;
	private bool forceNervous;

	void Awake()
	{
		grocery = GetComponent<BAG_Grocery>();
	}

	void Update()
	{
		BAG_BaseMode shift = Managers.Game.currentShift;
		bool stressed = false;

		// Reset every frame, so a grocery that fails any check below reports zero weight and gets
		// its timer cancelled.
		weightFromAbove = 0.0f;
		applyingWeight.Clear();

		if (shift != null && fragilityEnabled && !shouldBeDestroyed && grocery.state == GroceryState.RELEASED &&
			(shift.gameplayState == GameplayState.PLACEMENT || shift.gameplayState == GameplayState.BAGCHECK) &&
			shift.bag != null && shift.bag.bagData.groceries.Contains(grocery.groceryData))
		{
			// each grocery resting on this one shares its load among the groceries it rests on
			List<BAG_Grocery> above = shift.grid.GetGroceriesInDirection(grocery, Direction.ABOVE, 1);
			for (int i = 0; i < above.Count; ++i)
			{
				if (above[i].state != GroceryState.RELEASED || above[i].falling || above[i].fragility == null)
				{
					continue;
				}

				List<BAG_Grocery> below = shift.grid.GetGroceriesBelow(above[i]);
				if (below.Contains(grocery))
				{
					// Each grocery above passes on its own weight plus its load, split evenly
					// among what it rests on. With weight 2, a load of 4 and 3 groceries below,
					// each gets (2 + 4) / 3 = 2.
					float weight = (above[i].fragility.GetWeight() + above[i].fragility.weightFromAbove) / below.Count;
					applyingWeight[above[i].fragility] = weight;
					weightFromAbove += weight;
				}
			}

			if (grocery.groceryDebug != null)
			{
				grocery.groceryDebug.UpdateWeightLabel(applyingWeight, weightFromAbove);
			}

			if (weightFromAbove >= breakThreshold)
			{
				grocery.Break();
				return;
			}

			// Stays false whenever a check above fails. This also means shift is non-null wherever
			// stressed is true.
			stressed = weightFromAbove >= stressThreshold;
		}

		if (stressed && fragilityTimer == null)
		{
			GameObject timerGO = Instantiate(Settings.Gameplay.fragilityTimerPrefab, transform.position, Quaternion.identity) as GameObject;
			fragilityTimer = timerGO.GetComponent<BAG_FragilityTimer>();
			// The bag-check length applies only to timers made during bag check. OnBagCheckStarted
			// clamps timers that are already running.
			fragilityTimer.StartTimer(shift.gameplayState == GameplayState.BAGCHECK ? Settings.Gameplay.stressTimerValueBagging : Settings.Gameplay.stressTimerValue, this);
		}
		else if (!stressed && fragilityTimer != null)
		{
			fragilityTimer.CancelTimer();
			fragilityTimer = null;
		}

		UpdateNervousExpression(stressed || forceNervous);
		// Lasts one frame, so ForceNervousExpression must be called every frame to keep the look.
		forceNervous = false;
	}

	void LateUpdate()
	{
		if (shouldBeDestroyed)
		{
			// Deferred to LateUpdate so other scripts can still use this grocery for the rest of
			// the frame.
			Destroy(gameObject);
		}
	}

	// The weight this grocery puts on those below: its base weight, up to its max weight as it moves at max velocity.
	private float GetWeight()
	{
		GroceryData data = grocery.groceryData;
		if (grocery.rigidbody == null)
		{
			return data.baseWeight;
		}
		// Lerp clamps its factor to 0..1, so moving faster than maxVelocity still gives maxWeight.
		// With base 1, max 3 and half of maxVelocity, the weight is 2.
		return Mathf.Lerp(data.baseWeight, data.maxWeight, grocery.rigidbody.velocity.magnitude / data.maxVelocity);
	}

	private void UpdateNervousExpression(bool nervous)
	{
		// Acts only on a change, so the worried sound plays once per nervous spell.
		if (nervous == wasNervous || grocery.groceryAnim == null)
		{
			return;
		}

		if (nervous)
		{
			// An explicit stop keeps the nervous face up until StopFaceAnim, with no timed stop.
			grocery.groceryAnim.PlayFaceAnim(ReactionType.Nervous, GroceryType.NONE, true);
			Managers.Audio.PlaySound((AudioClip)ResourceManager.gameplayBundle.RetrieveAsset("sfx_grocery_worried"));
		}
		else
		{
			grocery.groceryAnim.StopFaceAnim(ReactionType.Nervous);
		}
		wasNervous = nervous;
	}

	// Makes the grocery look nervous for this frame (a dangerously fizzy soda nearby).
	public void ForceNervousExpression()
	{
		forceNervous = true;
	}

	public void PlayBrokenGroceryVFX()
	{
		if (brokenVFXPrefab != null)
		{
			Instantiate(brokenVFXPrefab, grocery.GetColliderBounds().center, Quaternion.identity);
		}
	}

	// Leaves the broken remains where the grocery was; in the bag they go with the bag.
	public void SpawnBrokenGrocery()
	{
		if (brokenGroceryPrefab != null)
		{
			GameObject broken = Instantiate(brokenGroceryPrefab, transform.position, transform.rotation) as GameObject;
			// Only bagged remains go with the bag; the rest stay where they fell.
			if (grocery.isBagged && Managers.Game.currentShift != null && Managers.Game.currentShift.bag != null)
			{
				broken.transform.parent = Managers.Game.currentShift.bag.transform;
				Managers.Game.currentShift.bag.AddDecal(broken);
			}
		}
	}
}
