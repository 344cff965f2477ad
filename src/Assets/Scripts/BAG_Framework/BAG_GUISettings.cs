/*
 * Holds prefab references for the UI: menu panels, HUD pieces, medals, shift-type badges,
 * leaderboard-reset feedback and similar icons. The class has no logic of its own. Its public
 * GameObject fields are serialized, so they are set in the Inspector, and other code reads them
 * from this component to instantiate the prefabs.
 */
using UnityEngine;

// Can edit these any time in the BAG_GlobalSettings
public class BAG_GUISettings : MonoBehaviour
{
    public GameObject introPanelPrefab;
    public GameObject resultsPanelPrefab;
    public GameObject pausePanelPrefab;
    public GameObject loadingPanelPrefab;
    public GameObject processingIcon;

    // Add HUD prefabs here
    public GameObject hudPrefab;
    public GameObject anchorPrefab;
    public GameObject scorePrefab;
    public GameObject itemsDestroyedPrefab;
    public GameObject itemsSavedPrefab;
    public GameObject timerPrefab;
    public GameObject timerBarPrefab;
    public GameObject strikeContainerPrefab;
    public GameObject strikePrefab;
    public GameObject bagButtonPrefab;
    public GameObject bagButtonParPrefab;
    public GameObject highlightPrefab;
    public GameObject starBonusPrefab;
    public GameObject starPadlockPrefab;
	public GameObject bagFullnessMedalPrefab;
	public GameObject dontBreakMedalPrefab;
	public GameObject groupingMedalPrefab;
	public GameObject bagCountMedalPrefab;
    public GameObject uprightMedalPrefab;
    public GameObject notUprightMedalPrefab;
    public GameObject smashStreakMedalPrefab;
    public GameObject timeLimitMedalPrefab;
    /// <summary>
    /// There is one badge prefab per shift type: standard, rampage, puzzle and endless. A new type
    /// needs its own field here and a prefab assigned in the Inspector.
    /// </summary>
    public GameObject standardTypePrefab;
    public GameObject rampageTypePrefab;
    public GameObject puzzleTypePrefab;
    public GameObject endlessTypePrefab;
    public GameObject leaderboardResetSuccessPrefab;
    public GameObject leaderboardResetFailurePrefab;
    public GameObject gameCenterIconPrefab;
    public GameObject tryFrenzyPrefab;
    
}
