/*
 * Reacts when the arm's collider hits something. It finds the grocery that owns the hit collider,
 * reports gold groceries to FrenzyMode and spawns the optional hit effect. It then knocks the
 * grocery loose with physics.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class TentacleArm : MonoBehaviour
{
    public GameObject hitVFX;

    #region Unity_Functions

    private void OnCollisionEnter(Collision collisionInfo)
    {
        BAG_Grocery grocery = null;
        // Walks up from the hit transform through its parents until a BAG_Grocery is found, so
        // hitting a child collider still resolves to the grocery; past the root the result stays
        // null.
        for (Transform current = collisionInfo.transform; grocery == null && current != null; current = current.parent)
        {
            grocery = current.GetComponent<BAG_Grocery>();
        }
        if(grocery != null)
        {
            if (grocery.frenzyState == GroceryFrenzyState.GOLD)
            {
                FrenzyMode.PickupGoldGroceryMatched(grocery);
            }
            if (hitVFX != null)
            {
                Instantiate(hitVFX, grocery.GetColliderBounds().center, Quaternion.identity);
            }

            Util.SetLayerRecursively(grocery.gameObject, "Perspective");
            grocery.rigidbody.constraints = RigidbodyConstraints.None;
            grocery.rigidbody.useGravity = true;
            // The velocity change is the random vector times 2, giving x in -8..8, y in 6..24 and
            // z fixed at -10, so the grocery is flung upward and toward negative z.
            grocery.rigidbody.AddForce(new Vector3(
                UnityEngine.Random.Range(-4f, 4f),
                UnityEngine.Random.Range(3f, 12f),
                -5) * 2.0f, ForceMode.VelocityChange);
            grocery.rigidbody.AddTorque(10, 10, 10, ForceMode.VelocityChange);
        }
    }

    #endregion
}
