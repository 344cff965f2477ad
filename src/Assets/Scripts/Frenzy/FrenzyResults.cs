/*
 * Runs the end-of-round results screen for frenzy mode. Show moves the shared leaderboard under
 * this panel and slides it in, stores the score, high-score flag and coins, then starts DoResults.
 * DoResults runs TallyScore and then TallyCoins before it re-enables the leaderboard buttons. Both
 * tallies count up faster each frame, using wall-clock deltas kept in the shared currentTime and
 * lastTime fields, and they stop early once Update sees a touch lifted. Update also shrinks the
 * score labels to fit the width measured in Show. Next and Back pass control to callbacks supplied
 * by Show, and each fires at most once.
 */
using UnityEngine;
using System.Collections;

public class FrenzyResults : MonoBehaviour {
	/// <summary>
	/// Starting points per second for the score tally; TallyScore resets tallySpeed to this value
	/// before it starts accelerating.
	/// </summary>
	private const float INITIAL_TALLY_SPEED = 2000f;
	/// <summary>
	/// Starting coins per second for TallyCoins, which then speeds up by coinsEarned / 9 per second
	/// squared.
	/// </summary>
	private const float COIN_TALLY_SPEED = 200f;
	private const float COIN_TALLY_TIME_LIMIT = 3f;
	
	public SpriteText tallyLabel;
	public SpriteText tallyLabelShadow;
	public SpriteText coinsLabel;
	public Sprite highScoreStamp;
	public UIButton feedbackButton;
	public UIButton nextButton;
	public UIButton backButton;
	public Transform leaderboardTransform;
	public GameObject leaderboardPrefab;
	public AudioClip coinTallySfx;

	/// <summary>
	/// Set by Update when a touch ends and cleared only at the start of TallyScore, so a skip
	/// during the score tally also cuts the coin tally short.
	/// </summary>
	private bool skipped = false;
	private int lastTouchCount = 0;
	private float tallySpeed;
	private float tallyAcceleration;
	private GameObject currencyGO;

	private FrenzyLeaderboard frenzyLeaderboard;
	private bool newHighScore;
	private float finalScore;
	private int coinsEarned;
	private System.DateTime currentTime;
	private System.DateTime lastTime;
	private float elapsedTime;
	private float coinTally;
	/// <summary>
	/// Horizontal room for the score label, from the bottom-left slot to the label's right edge;
	/// Show sets it and Update reads it.
	/// </summary>
	float maxScoreWidth;
	
	void Awake() {
		nextButton.SetInputDelegate(NextButtonDelegate);
		backButton.SetInputDelegate(BackButtonDelegate);
		feedbackButton.SetInputDelegate(FeedbackButtonDelegate);

		tallySpeed = INITIAL_TALLY_SPEED;
	}
	
	void Update() {
		// A drop in touch count from a nonzero value means at least one finger lifted, which
		// counts as a request to skip.
		if (lastTouchCount > 0 && Input.touchCount < lastTouchCount) {
			skipped = true;
		}
		lastTouchCount = Input.touchCount;
		float width = tallyLabel.renderer.bounds.size.x;
		// Only ever shrinks the label. For example, maxScoreWidth 4 and width 5 give factor 0.8 *
		// 0.9 = 0.72, so character size 1.5 becomes 1.08, capped at 1.7. The shadow gets the same
		// size so the two stay aligned.
		if(width > maxScoreWidth){
			float factor = maxScoreWidth/width;
			//tiny bit extra just to make it safe
			factor *= 0.9f;
			float size = Mathf.Clamp(tallyLabel.characterSize*factor, 0F, 1.7f);
			tallyLabel.SetCharacterSize(size);
			tallyLabelShadow.SetCharacterSize(size);
		}
	}

	public void Show(float pScore, ShiftData pStartShiftData, int pCoinsEarned, GenericCallback pNextCallback, GenericCallback pBackCallback) {
		gameObject.SetActiveRecursively(true);

		// Setup the leaderboard
		frenzyLeaderboard = FrenzyMode.inst.leaderboard;
		// The leaderboard belongs to FrenzyMode and Hide detaches it again, so every Show must be
		// paired with a Hide.
		frenzyLeaderboard.transform.parent = leaderboardTransform;
		frenzyLeaderboard.transform.localPosition = Vector3.zero;

		transform.position = new Vector3(0, 0, -8);

		PositionUIForScreenWidth();

		// Slides the leaderboard container up from 40 units below to its resting position over
		// 0.6, easing with circOut.
		Vector3 start = leaderboardTransform.localPosition + (Vector3.down * 40f);
		Vector3 end = leaderboardTransform.localPosition;
		leaderboardTransform.position = start;
		AnimatePosition.Do(leaderboardTransform.gameObject, EZAnimation.ANIM_MODE.FromTo, start, end,
				EZAnimation.circOut, 1, 0.6f, null, null);

		// Kept until Next or Back uses and clears them.
		__next = pNextCallback;
		__back = pBackCallback;

		bool newHighScore = false;
		// Strictly greater, so matching the old high score earns no stamp and no bonus.
		if (pScore > pStartShiftData.highScore) {
			newHighScore = true;
		}
		// Kept at zero scale until TallyScore animates it in for a new high score.
		highScoreStamp.transform.localScale = Vector3.zero;
		this.newHighScore = newHighScore;
		this.finalScore = pScore;
		this.coinsEarned = pCoinsEarned;

		maxScoreWidth = Mathf.Infinity;
		Bounds bounds = Util.GetRendererBounds(tallyLabel.gameObject);
		// Needs a scene object named Bottom_Left_Slot1; PositionUIForScreenWidth uses the same
		// anchor to place the back button.
		Vector3 min = GameObject.Find("Bottom_Left_Slot1").transform.position;
		float minX = min.x;
		float maxX = bounds.max.x;
		maxScoreWidth = Mathf.Abs(maxX - minX);


		StartCoroutine(DoResults());

		AddCurrencyUI();
		Managers.Game.inputActive = true;
		// The device back button calls Back, and the third slot opens the upsell with the
		// add-coins title.
		DeviceManager.Android_Buttons_Set(
			() => {
				Back();
			},
			null,
			() => {
				FrenzyMode.inst.frenzyUpsell.Show("Upsell.AddCoins");
			}
		);
	}
	
	public void Hide() {
		transform.Translate(Vector3.left * 30f, Space.World);
		if (frenzyLeaderboard != null) {
			frenzyLeaderboard.transform.parent = null;
			frenzyLeaderboard = null;
		}
		gameObject.SetActiveRecursively(false);
	}
	
	private GenericCallback __next;
	/// <summary>
	/// Clears the callback after calling it, so repeated taps or key presses move on only once.
	/// </summary>
	public void Next() {
		if (__next != null) {
			__next();
			__next = null;
		}
	}
	
	private GenericCallback __back;
	public void Back() {
		if (__back != null) {
			__back();
			__back = null;
		}
	}
	
	/// <summary>
	/// Resets both counters and labels to zero, then runs the score tally to the end before the
	/// coin tally. Leaderboard buttons stay disabled until both finish.
	/// </summary>
	IEnumerator DoResults() {
		// Seeds lastTime so the first frame's delta is near zero; TallyCoins carries on from the
		// lastTime that TallyScore left behind.
		currentTime = System.DateTime.Now;
		lastTime = currentTime;
		elapsedTime = 0f;
		tallyLabel.Text = "0";
		tallyLabelShadow.Text = "0";
		coinTally = 0f;
		SetCoinCount(0f);
		LanguageManager.FontTemplate_Set("Results.Coins", ref coinsLabel, coinsLabel.transform.localPosition);

		// Disable leaderboard interactions until the scene is finished
		frenzyLeaderboard.EnableButtons(false);

		// Show the score and rankings
		yield return StartCoroutine(TallyScore());

		// Show the new coins earned
		yield return StartCoroutine(TallyCoins());

		frenzyLeaderboard.EnableButtons(true);
	}

	IEnumerator TallyScore() {
		skipped = false;
		float scoreTally = 0f;
		// Tally duration is one second per million points, clamped to 1–5. Acceleration spreads
		// the remaining points over that time: a 3,000,000 score gives 3 s and |3,000,000 − 6,000|
		// / 9 ≈ 332,667 points per second squared.
		float timeToTally = (finalScore / 1000000f);
		timeToTally = Mathf.Clamp(timeToTally, 1f, 5f);
		tallyAcceleration = Mathf.Abs((finalScore - (INITIAL_TALLY_SPEED * timeToTally)) / (timeToTally * timeToTally));
		tallySpeed = INITIAL_TALLY_SPEED;
		float finalPitch = 1;
		// Pitch rises 0.01 for each started block of 50,000 points. For example, 120,000 loops
		// three times and gives 1.03; at 4,000,000 and above the 1.8 clamp applies.
		float tallyPoints = finalScore;
		while(tallyPoints > 0){
			tallyPoints -= 50000;
			finalPitch += 0.01f;
		}
		finalPitch = Mathf.Clamp(finalPitch, 1,1.8f);

		int tallySoundInstance = Managers.Audio.PlaySound(ResourceManager.gameplayBundle.RetrieveAsset("sfx_ui_score_tally") as AudioClip, true, true);
		// Each frame adds speed × real seconds elapsed, clamps so the label never passes
		// finalScore, then raises the speed.
		while (scoreTally < finalScore && !skipped) {
			float pitch = Mathf.Lerp(1, finalPitch, scoreTally/finalScore);
			Managers.Audio.SetSoundPitch(tallySoundInstance, pitch);
			currentTime = System.DateTime.Now;
			elapsedTime = (float)currentTime.Subtract(lastTime).TotalSeconds;
			lastTime = currentTime;
			scoreTally += tallySpeed * elapsedTime;
			scoreTally = Mathf.Clamp(scoreTally, 0f, finalScore);
			tallySpeed += tallyAcceleration * elapsedTime;

			string tallyText = string.Format("{0:N0}", scoreTally);
			tallyLabel.Text = tallyText;
			tallyLabelShadow.Text = tallyText;

			yield return null;
		}

		// Writes the exact final value when the loop was skipped; a zero score keeps the "0" that
		// DoResults set.
		if (finalScore > 0) {
			string tallyText = string.Format("{0:N0}", finalScore);
			tallyLabel.Text = tallyText;
			tallyLabelShadow.Text = tallyText;
		}

		Managers.Audio.StopSound(tallySoundInstance);

		if (finalScore > 50000) {
			Managers.Audio.PlaySound(ResourceManager.gameplayBundle.RetrieveAsset("sfx_ui_star_arrive") as AudioClip);
		}

		if (newHighScore) {
			FadeSprite.Do(highScoreStamp, EZAnimation.ANIM_MODE.FromTo, Color.clear, Color.white,
					EZAnimation.linear, 0.2f, 0, null, null);
			AnimateScale.Do(highScoreStamp.gameObject, EZAnimation.ANIM_MODE.FromTo, Vector3.one * 2, Vector3.one,
					EZAnimation.quinticIn, 0.4f, 0, null,
					(anim) => {
						int coinsEarned = CurrencyManager.GetAmount("High_Score_Coins");
						coinsEarned = CurrencyManager.Earn(coinsEarned, true);
						coinTally += coinsEarned;
						this.coinsEarned += coinsEarned;
						SetCoinCount(coinTally);
			});
			Crash.Do(highScoreStamp.gameObject, Vector3.one * 0.2f, 0.2f, 0.4f, null, null);
			Managers.Audio.PlaySoundDelay(ResourceManager.gameplayBundle.RetrieveAsset("sfx_ui_score_stamp") as AudioClip, 0.4f);
		}
	}

	IEnumerator TallyCoins() {
		int tallySoundInstance = Managers.Audio.PlaySound(coinTallySfx, true, true);
		// Uses local speed and acceleration and leaves the score fields alone. For example, 90
		// coins gives 10 coins per second squared on top of 200 coins per second, so the count
		// finishes in under half a second.
		float tallyAcceleration = coinsEarned / 9f;
		float tallySpeed = COIN_TALLY_SPEED;
		while (coinTally < coinsEarned && !skipped) {
			currentTime = System.DateTime.Now;
			elapsedTime = (float)currentTime.Subtract(lastTime).TotalSeconds;
			lastTime = currentTime;
			coinTally += tallySpeed * elapsedTime;
			coinTally = Mathf.Clamp(coinTally, 0f, coinsEarned);
			tallySpeed += tallyAcceleration * elapsedTime;
			
			SetCoinCount(coinTally);
			yield return null;
		}

		// Snaps to the exact total whether the loop finished or was skipped.
		coinTally = coinsEarned;
		Managers.Audio.StopSound(tallySoundInstance);
		SetCoinCount(coinsEarned);
	}

	private void PositionUIForScreenWidth() {
		//arrange controls to adapt to widescreen
		Vector3 left = GameObject.Find("Bottom_Left_Slot1").transform.position;
		Vector3 right = GameObject.Find("Bottom_Right_Slot1").transform.position;
		backButton.transform.localPosition = new Vector3(left.x - 0.2f, backButton.transform.localPosition.y, backButton.transform.localPosition.z);
		nextButton.transform.localPosition = new Vector3(right.x + 0.2f, nextButton.transform.localPosition.y, nextButton.transform.localPosition.z);
		feedbackButton.transform.localPosition = new Vector3(right.x + 0.3f, feedbackButton.transform.localPosition.y, feedbackButton.transform.localPosition.z);
	}

	void AddCurrencyUI() {
		//Add currency UI bundle instance
		if (currencyGO == null) {
			// Bottom centre of the main camera's view, raised by 1.6 and placed at z −2.
			Vector3 point = Camera.main.ViewportToWorldPoint(new Vector3(.5f, 0, 0));
			point.z = -2f;
			point.y += 1.6f;
			currencyGO = Instantiate(FrenzyMode.inst.resources.currencyUIPrefab, point, Quaternion.identity) as GameObject;
			currencyGO.transform.parent = transform;
			currencyGO.transform.localPosition = point;
			
			currencyGO.GetComponent<CurrencyUI>().doVfx = true;
		}
	}

	private void SetCoinCount(float coins) {
		// Truncates the running float, so 12.9 shows as "+ 12 " followed by the localized unit.
		string coinText = "+ " + (int)coins + " " + LanguageManager.String_TryGetValue("Currency.Unit");
		coinsLabel.Text = coinText;
	}

	/// <summary>
	/// Reacts only to taps; when that build flag is set, the advertising hook runs before the
	/// callback.
	/// </summary>
	private void NextButtonDelegate(ref POINTER_INFO ptr) {
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
    		Managers.Gui.PlayForwardButtonPress();
			if (BuildSettings.BuildAdvertising == HVBuildAdvertising.Chartboost) {
				Managers.ChartBoost.OnLeavingGameLevel();
			}
			Next();
		}
	}

	private void BackButtonDelegate(ref POINTER_INFO ptr) {
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
    		Managers.Gui.PlayBackwardButtonPress();
			if (BuildSettings.BuildAdvertising == HVBuildAdvertising.Chartboost) {
				Managers.ChartBoost.OnLeavingGameLevel();
			}
			Back();
		}
	}

	private void FeedbackButtonDelegate(ref POINTER_INFO ptr) {
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {

			AnalyticsManager.ButtonEvent_Set(AnalyticsManager.AnalyticsButtonEvent.FeedbackLevel);
			// Passes the localized name of the current shift to the feedback page.
			WWWManager.FeedbackLevel_Show(LanguageManager.String_TryGetValue(Managers.Game.currentShift.shiftData.name));
		}
	}

}
