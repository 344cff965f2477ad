using System.Collections;
using UnityEngine;

// The Frenzy backdrop (FrenzyResources.environmentPrefab): the scenery of each stage of a shift, the ship that
// sails in while the Clear Bag powerup sends Seedy off, and the sea monster's tentacle that sweeps across the
// bag after a match of five; its arm (TentacleArm) knocks away the groceries it hits.
public class FrenzyEnvironment : MonoBehaviour
{
    public enum EnvironmentState
    {
        Intro,
        Powerups,
        Gameplay,
        Results
    }

    // Scenery shown only in one stage, in the order of EnvironmentState
    public GameObject[] stateObjects;

    public Transform ship;
    public Vector3 shipShownOffset = new Vector3(0f, 6f, 0f);
    public float shipMoveTime = 1f;

    // The tentacle sweeps from start to end (local positions) and is hidden the rest of the time
    public Transform tentacle;
    public Vector3 tentacleSwipeStart = new Vector3(-12f, 0f, 0f);
    public Vector3 tentacleSwipeEnd = new Vector3(12f, 0f, 0f);
    public float tentacleSwipeTime = 0.8f;

    private Vector3 shipHiddenPosition;

    #region Unity_Functions

    private void Awake()
    {
        // The ship's placed position is its hidden spot, and both ShowShip and HideShip move
        // relative to it.
        shipHiddenPosition = ship.localPosition;
        tentacle.gameObject.SetActiveRecursively(false);
    }

    #endregion

    public void SetState(EnvironmentState newState)
    {
        // Index i must match the EnvironmentState value. Exactly one entry is active, and a state
        // beyond the array shows no scenery.
        for (int i = 0; i < stateObjects.Length; i++)
        {
            stateObjects[i].SetActiveRecursively(i == (int)newState);
        }
    }

    public void ShowShip()
    {
        // Stopping by name first keeps two MoveShip runs from fighting. The string form of
        // StartCoroutine is what lets StopCoroutine find it.
        StopCoroutine("MoveShip");
        StartCoroutine("MoveShip", shipHiddenPosition + shipShownOffset);
    }

    public void HideShip()
    {
        StopCoroutine("MoveShip");
        StartCoroutine("MoveShip", shipHiddenPosition);
    }

    public void TentacleSwipe()
    {
        // Restarting mid-swipe starts again from tentacleSwipeStart.
        StopCoroutine("DoTentacleSwipe");
        StartCoroutine("DoTentacleSwipe");
    }

    private IEnumerator MoveShip(Vector3 target)
    {
        Vector3 start = ship.localPosition;
        // The ship moves over shipMoveTime seconds and snaps to the target at the end. A time of 0
        // skips the loop and jumps straight there.
        for (float t = 0f; t < shipMoveTime; t += Time.deltaTime)
        {
            ship.localPosition = Vector3.Lerp(start, target, t / shipMoveTime);
            yield return null;
        }
        ship.localPosition = target;
    }

    private IEnumerator DoTentacleSwipe()
    {
        tentacle.gameObject.SetActiveRecursively(true);
        for (float t = 0f; t < tentacleSwipeTime; t += Time.deltaTime)
        {
            tentacle.localPosition = Vector3.Lerp(tentacleSwipeStart, tentacleSwipeEnd, t / tentacleSwipeTime);
            yield return null;
        }
        tentacle.localPosition = tentacleSwipeEnd;
        tentacle.gameObject.SetActiveRecursively(false);
    }
}
