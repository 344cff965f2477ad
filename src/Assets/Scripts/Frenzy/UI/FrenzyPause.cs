/*
 * Runs the pause overlay: Show darkens the screen, moves the panel into view, lowers music and
 * routes the Android back buttons to Quit and Resume, while Hide undoes the overlay, position and
 * volume. Start wires the three buttons and fills the best-score label, from the Facebook profile
 * when logged in and otherwise from the current shift's saved high score.
 */
using UnityEngine;

public class FrenzyPause : MonoBehaviour {
	
	public UIButton tutorialButton;
	public UIButton resumeButton;
	public UIButton quitButton;
	public SpriteText titleLabel;
	public SpriteText titleLabelShadow;
	public SpriteText scoreLabel;
	public SpriteText scoreLabelShadow;

	void Start () {
		tutorialButton.SetInputDelegate(TutorialButtonDelegate);
		resumeButton.SetInputDelegate(ResumeButtonDelegate);
		quitButton.SetInputDelegate(QuitButtonDelegate);

		if (FacebookControl.IsLoggedIn()) {
			FacebookControl.GetMe(false, delegate(Friend me) {
				// The Facebook callback can arrive after this object is destroyed or hidden, so it
				// only updates the labels while the object still exists and is active.
				if(this != null && gameObject != null && gameObject.active) {
					SetScore (me.score);
				}
				
			});
		}
		else if (Managers.Game.currentShift != null) {
			ShiftData shiftData = Managers.Game.currentShift.shiftData;
			if (shiftData != null) { 
				SetScore(shiftData.highScore);
			}
		}
	}
			
	public void Show() {
		Managers.Gui.SetPanelOverlay(new Color(0, 0, 0, 0.8f));
		// The panel is shown and hidden by moving it, with x = -30 placing it out of view.
		transform.position = new Vector3(0, 0, -16);
		PositionUIForScreenWidth();
		Managers.Audio.SetMusicVolume(0.2f);
		
		// BUTTONS
		DeviceManager.Android_Buttons_Set(Quit, null, Resume);
	}
	
	public void Hide() {
		Managers.Gui.SetPanelOverlay(Color.clear);
		transform.position = new Vector3(-30, 0, -16);
		Managers.Audio.SetMusicVolume(1);
	}
	
	public void Resume() {
		// Hands the Android buttons back to the current shift before unpausing.
		Managers.Game.currentShift.AndroidButtons_Set();
		Managers.Game.UnpauseGame();
		Hide ();
	}
	
	public void Quit() {
		// Input is turned off before the level reset so taps during the reset are ignored.
		Managers.Game.inputActive = false;
		Managers.Game.UnpauseGame();
		Managers.Game.ResetLevel();
	}
	
	void PositionUIForScreenWidth() {	
		Vector3 screenRight = GameObject.Find("Bottom_Right_Slot1").transform.position;
		
		Vector3 newPos = tutorialButton.transform.localPosition;
		
		newPos.x = screenRight.x + 0.5f; 
		tutorialButton.transform.localPosition = newPos;
	}
	
	void SetScore (int score) {
		string scoreText = "- - -";
		// Scores of 1 or less show as dashes, matching the leaderboard rows.
		if (score > 1) {
			scoreText = string.Format("{0:N0}", score);
		}
		scoreLabel.Text = scoreText;
		scoreLabelShadow.Text = scoreText;
	}
	
	#region Button Delegates
	void TutorialButtonDelegate (ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			Managers.Gui.PlayForwardButtonPress();
			FrenzyMode.inst.QueueTutorialCards();
			AnalyticsManager.Frenzy_Tutorial_Button(AnalyticsManager.AnalyticsLevelScreen.Pause);
		}
	}

	void ResumeButtonDelegate (ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			Managers.Gui.PlayForwardButtonPress();
			Resume();
		}
	}
	
	void QuitButtonDelegate (ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			Managers.Gui.PlayBackwardButtonPress();
			Quit();
		}
	}
	#endregion
}
