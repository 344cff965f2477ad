/*
 * Runs the Frenzy intro screen. Awake wires the three buttons. Show activates the screen, borrows
 * FrenzyMode's shared leaderboard, aligns the buttons to named screen anchors, stores the next and
 * back callbacks, creates the currency UI and maps the Android buttons. Next hides the screen and
 * fires the next callback, while Back fires only the back callback and leaves the screen up. Each
 * callback fires at most once per Show, because it is cleared after use.
 */
using System.Collections;
using UnityEngine;

public class FrenzyIntro : MonoBehaviour
{
    public SpriteText titleLabel;
	public SpriteText titleLabelShadow;
    public SpriteText typeLabel;

    public UIButton tutorialButton;
	public UIButton nextButton;
	public UIButton backButton;

	public Transform leaderboardTransform;
	public Transform headerTransform;

	GameObject currencyGO;

	public GameObject leaderboardPrefab;

	private GenericCallback __next;
	private GenericCallback __back;

	FrenzyLeaderboard frenzyLeaderboard;

	void Awake()
	{
		nextButton.SetInputDelegate(NextButtonDelegate);
		backButton.SetInputDelegate(BackButtonDelegate);
		tutorialButton.SetInputDelegate(TutorialButtonDelegate);
	}

	public void Show(GenericCallback pNextCallback, GenericCallback pBackCallback)
	{
		gameObject.SetActiveRecursively(true);

		frenzyLeaderboard = FrenzyMode.inst.leaderboard;
		frenzyLeaderboard.transform.parent = leaderboardTransform;
		frenzyLeaderboard.transform.localPosition = Vector3.zero;

		// Resetting the position here undoes the 30-unit shift that Hide applies, so repeated show
		// and hide cycles don't drift.
		transform.position = new Vector3(0, 0, -8);
		
		PositionUIForScreenWidth();
		
		__next = pNextCallback;
		__back = pBackCallback;
		
		AddCurrencyUI();

		Managers.Game.inputActive = true;
		// The third handler opens the coin upsell only after at least one successful playthrough
		// of the current shift.
		DeviceManager.Android_Buttons_Set(delegate() { Back(); },
											null,
											delegate() { if (Managers.Game.currentShift.shiftData.successfulPlaythroughs > 0) FrenzyMode.inst.frenzyUpsell.Show("Upsell.AddCoins"); });
	}
	
	public IEnumerator Hide()
	{
		transform.Translate(Vector3.left * 30, Space.Self);
		
		if (frenzyLeaderboard != null)
		{
			// Unparenting before deactivation keeps the shared leaderboard from being switched off
			// together with this hierarchy.
			frenzyLeaderboard.transform.parent = null;
			frenzyLeaderboard = null;
		}

		gameObject.SetActiveRecursively(false);

		// There is no yield before this point, so StartCoroutine runs the whole hide at once and
		// Next's callback already sees the screen hidden.
		yield break;
	}

    public void Next()
	{
		StartCoroutine(Hide());
		
		if (__next != null)
		{
			__next();
			// Cleared so that a second tap before the next Show does nothing.
			__next = null;
		}
	}
	
	public void Back()
	{
		if (__back != null)
		{
			__back();
			__back = null;
		}
	}
	
	void PositionUIForScreenWidth()
	{
		// GameObject.Find only sees active objects, and a missing anchor makes the .transform
		// access throw. With an anchor at x = -7, the back button lands at x = -7.2.
		Vector3 bottomLeft = GameObject.Find("Bottom_Left_Slot1").transform.position;
		Vector3 bottomRight = GameObject.Find("Bottom_Right_Slot1").transform.position;
		
		Vector3 pos = backButton.transform.localPosition;
		pos.x = bottomLeft.x - 0.2f;
		backButton.transform.localPosition = pos;
		
		pos = nextButton.transform.localPosition;
		pos.x = bottomRight.x + 0.2f;
		nextButton.transform.localPosition = pos;
		
		pos = tutorialButton.transform.localPosition;
		pos.x = bottomRight.x + 0.5f;
		tutorialButton.transform.localPosition = pos;
		
		pos = headerTransform.localPosition;
		pos.x = -6f;
		headerTransform.localPosition = pos;
	}
	
	void AddCurrencyUI()
	{
		// Created only on the first Show and kept as a child, so later Shows reuse it.
		if ( currencyGO == null )
		{
			Vector3 position = Camera.main.ViewportToWorldPoint( new Vector3( 0.5f, 0, 0) );
			position.z = -2f;
			position.y += 1.6f;
			
			currencyGO = Instantiate(FrenzyMode.inst.resources.currencyUIPrefab, position, Quaternion.identity) as GameObject;
			currencyGO.transform.parent = transform;
			currencyGO.transform.localPosition = position;
		}
	}

	void TutorialButtonDelegate(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
            Managers.Gui.PlayForwardButtonPress();
            // Queues the tutorial without hiding this screen or invoking either callback.
            FrenzyMode.inst.QueueTutorialCards();

			AnalyticsManager.Frenzy_Tutorial_Button(AnalyticsManager.AnalyticsLevelScreen.Intro);
		}
	}

    void NextButtonDelegate(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            Managers.Gui.PlayForwardButtonPress();

            Next();
        }
    }

    void BackButtonDelegate(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            Managers.Gui.PlayBackwardButtonPress();

            Back();
        }
    }
}
