/*
 * Holds a star goal and a set of goal objects.
 */
using UnityEngine;

public class BAG_GoalList : MonoBehaviour {
	public BAG_StarGoal starGoal;
	public GameObject[] goals;
}
