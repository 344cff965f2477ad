// The gameplay GUI prefabs that BAG_GUISettings names: the HUD (screen anchors the goals hang their counters on,
// pause button, star meters), the goals' counters, timer bar and strikes, the medal and mode icons, the intro,
// pause and results panels (each with the medals of the shift), and the text effect and fragility timer.
using UnityEngine;

namespace BagIt.Content
{
	public static partial class Prefabs
	{
		// Panels stand in front of the GUI manager's panel overlay (z -14); they wait off screen, at x -30.
		const float PanelZ = -16f;

		static partial void FillGuiSettings(BAG_GUISettings gui)
		{
			gui.hudPrefab = Kit.Prefab("HUD", Hud);
			gui.introPanelPrefab = Kit.Prefab("Intro_Panel", IntroPanel);
			gui.pausePanelPrefab = Kit.Prefab("Pause_Panel", PausePanel);
			gui.resultsPanelPrefab = Kit.Prefab("Results_Panel", ResultsPanel);

			gui.scorePrefab = Kit.Prefab("Score_Counter", go => Counter(go, "Score_Icon"));
			gui.itemsSavedPrefab = Kit.Prefab("Items_Saved_Counter", go => Counter(go, "Saved_Icon"));
			gui.itemsDestroyedPrefab = Kit.Prefab("Items_Destroyed_Counter", go => Counter(go, "Destroyed_Icon"));
			gui.timerPrefab = Kit.Prefab("Time_Counter", go => Counter(go, "Clock_Icon"));
			gui.timerBarPrefab = Kit.Prefab("Timer_Bar", TimerBar);
			gui.strikeContainerPrefab = Kit.Prefab("Strike_Container", go => { });
			gui.strikePrefab = Kit.Prefab("Strike", go => States(SpriteSize(go.AddComponent<PackedSprite>(), 0.6f, 0.6f), "Empty", "Struck"));
			gui.bagButtonPrefab = Kit.Prefab("Bag_Button", go => BagButton(go, false));
			gui.bagButtonParPrefab = Kit.Prefab("Bag_Button_Par", go => BagButton(go, true));
			gui.highlightPrefab = Kit.Prefab("Highlight", Highlight);

			gui.bagFullnessMedalPrefab = Icon("Medal_Bag_Fullness");
			gui.dontBreakMedalPrefab = Icon("Medal_Dont_Break");
			gui.groupingMedalPrefab = Icon("Medal_Grouping");
			gui.bagCountMedalPrefab = Icon("Medal_Bag_Count");
			gui.uprightMedalPrefab = Icon("Medal_Upright");
			gui.notUprightMedalPrefab = Icon("Medal_Not_Upright");
			gui.smashStreakMedalPrefab = Icon("Medal_Smash_Streak");
			gui.timeLimitMedalPrefab = Icon("Medal_Time_Limit");
			gui.standardTypePrefab = Icon("Mode_Standard");
			gui.rampageTypePrefab = Icon("Mode_Rampage");
			gui.puzzleTypePrefab = Icon("Mode_Puzzle");
			gui.endlessTypePrefab = Icon("Mode_Endless");
		}

		// An icon with two states (not earned, earned).
		static GameObject Icon(string name)
		{
			return Kit.Prefab(name, go => States(SpriteSize(go.AddComponent<PackedSprite>(), 1.5f, 1.5f), "Off", "On"));
		}

		static T States<T>(T sprite, params string[] names) where T : SpriteBase
		{
			sprite.animations = System.Array.ConvertAll(names, n => new SpriteAnim { name = n });
			return sprite;
		}

		// A label whose text is the language's string for a key the game sets at run time.
		static SpriteText ValueLabel(Transform parent, string name, float size, float x, float y)
		{
			SpriteText label = Kit.Label(parent, name, "", size, x, y);
			label.gameObject.AddComponent<LanguageLocaliseSpriteTextValue>();
			return label;
		}

		// An object kept at a place on the screen (pixels from an edge), depth in front of the camera.
		static GameObject Placed(Transform parent, string name, EZScreenPlacement.HORIZONTAL_ALIGN h, EZScreenPlacement.VERTICAL_ALIGN v, float x, float y, float depth)
		{
			EZScreenPlacement placement = Kit.Add<EZScreenPlacement>(parent, name);
			placement.horizontal = h;
			placement.vertical = v;
			placement.screenPos = new Vector3(x, y, depth);
			return placement.gameObject;
		}

		#region HUD
		static void Hud(GameObject go)
		{
			BAG_HUD hud = go.AddComponent<BAG_HUD>();
			hud.topLeft = Placed(go.transform, "Top_Left", EZScreenPlacement.HORIZONTAL_ALIGN.SCREEN_LEFT, EZScreenPlacement.VERTICAL_ALIGN.SCREEN_TOP, 16f, -16f, 42f);
			hud.midRight = Placed(go.transform, "Mid_Right", EZScreenPlacement.HORIZONTAL_ALIGN.SCREEN_RIGHT, EZScreenPlacement.VERTICAL_ALIGN.SCREEN_CENTER, -16f, 0f, 42f);
			GameObject topRight = Placed(go.transform, "Top_Right", EZScreenPlacement.HORIZONTAL_ALIGN.SCREEN_RIGHT, EZScreenPlacement.VERTICAL_ALIGN.SCREEN_TOP, -56f, -56f, 42f);
			hud.pauseButton = Kit.Control<UIButton>(topRight.transform, "Pause_Button", 1.2f, 1.2f);
			hud.starMeters = new UIProgressBar[3];
			for (int i = 0; i < 3; i++)
				hud.starMeters[i] = Kit.Sprite<UIProgressBar>(hud.topLeft.transform, "Star_Meter_" + (i + 1), 1f, 0.3f, 0.8f + i * 1.1f, -0.2f);
		}

		// A goal's counter at the top left: an icon and its value (every label in it shows the value).
		static void Counter(GameObject go, string icon)
		{
			Kit.Sprite<PackedSprite>(go.transform, icon, 0.6f, 0.6f, 0.3f, 0f);
			Kit.Label(go.transform, "ScoreLabel", "0", 0.6f, 0.8f, 0f).SetAnchor(SpriteText.Anchor_Pos.Middle_Left);
		}

		// The time limit's bar at the right: clock, frame, the bar that empties, and the glow of a time bonus.
		static void TimerBar(GameObject go)
		{
			Kit.Sprite<SimpleSprite>(go.transform, "TimerBar_Frame", 0.6f, 4f, 0f, 2f);
			UIProgressBar bar = Kit.Sprite<UIProgressBar>(go.transform, "TimerBar_Fill", 0.4f, 3.8f, 0f, 2f, -0.1f);
			bar.animations = new[] { new SpriteAnim { name = "Filled", frames = 2 } };
			Kit.Sprite<PackedSprite>(go.transform, "TimerBar_Clock", 1f, 1f, 0f, 0f, -0.2f);
			Kit.Sprite<PackedSprite>(go.transform, "BonusGreen", 0.6f, 4f, 0f, 2f, -0.15f);
			Kit.Sprite<PackedSprite>(go.transform, "BonusGlow", 1.5f, 1.5f, 0f, 0f, -0.25f);
		}

		// The bag button of the multi-bag shifts, right of the bag under the timer bar: the number of the bag being
		// filled (and, in the par version, the most bags the shift allows).
		static void BagButton(GameObject go, bool par)
		{
			go.transform.position = new Vector3(4.2f, -4.6f, 0f);
			SpriteSize(go.AddComponent<UIButton>(), 1.2f, 1.2f);
			go.AddComponent<BoxCollider>().size = new Vector3(1.2f, 1.2f, 0.2f);
			BAG_BagButton button = go.AddComponent<BAG_BagButton>();
			button.bagCountLabel = Kit.Label(go.transform, "Bag_Count", "1", 0.6f, 0f, 0.15f);
			if (par)
			{
				Kit.LocalisedLabel(go.transform, "Par_Title", "GamePlay.BagButton.Par", 0.3f, -0.2f, -0.35f);
				button.bagParLabel = Kit.Label(go.transform, "Bag_Par", "", 0.3f, 0.3f, -0.35f);
			}
		}

		// The pulse behind the bag button once the bag may be sent: two rings that grow and fade.
		static void Highlight(GameObject go)
		{
			BAG_Highlight highlight = go.AddComponent<BAG_Highlight>();
			highlight.circle1 = Kit.Sprite<PackedSprite>(go.transform, "Circle_1", 1.2f, 1.2f);
			highlight.circle2 = Kit.Sprite<PackedSprite>(go.transform, "Circle_2", 1.2f, 1.2f);
		}
		#endregion

		#region Panels
		// A panel waiting off screen; bringing it in slides it onto the screen.
		static UIPanel SlidingPanel(GameObject go)
		{
			go.transform.position = new Vector3(-30f, 0f, PanelZ);
			UIPanel panel = go.AddComponent<UIPanel>();
			AnimParams slide = panel.GetTransition(UIPanelManager.SHOW_MODE.BringInForward).AddElement(EZAnimation.ANIM_TYPE.Translate);
			slide.vec = new Vector3(0f, 0f, PanelZ);
			slide.duration = 0.3f;
			return panel;
		}

		// A button in its own panel (the panels are moved and scaled to line the buttons up).
		static UIButton PanelButton(Transform parent, string name, string key, float x, float y, out UIPanel panel)
		{
			panel = Kit.Panel(parent, name + "_Panel", 0, x, y);
			return Kit.Control<UIButton>(panel.transform, name, 2.4f, 1.2f, 0f, 0f, -0.5f, key);
		}

		// The header of a panel: shift name with its shadow, and where the mode icon goes.
		// (The header's origin is at the left edge of the screen: the intro lines it up there.)
		static Transform Header(Transform parent, out SpriteText name, out SpriteText shadow, out Transform iconPosition)
		{
			Transform header = Kit.Go("Header", parent, -6f, 5.5f).transform;
			shadow = ValueLabel(header, "Shift_Name_Shadow", 0.8f, 6.05f, -0.05f);
			name = ValueLabel(header, "Shift_Name", 0.8f, 6f, 0f);
			name.transform.localPosition += Vector3.back * 0.1f;
			iconPosition = Kit.Go("Mode_Icon_Position", header, 2.2f, 0f, -0.2f).transform;
			return header;
		}

		static PackedSprite[] Stars(Transform parent, string name, float y)
		{
			PackedSprite[] stars = new PackedSprite[3];
			for (int i = 0; i < 3; i++)
				stars[i] = States(Kit.Sprite<PackedSprite>(parent, name + (i + 1), 1f, 1f, -1.2f + i * 1.2f, y), "Empty", "Earned");
			return stars;
		}

		// The two medals of the shift: silver, and gold (locked until silver is earned), each with its goal's line.
		static BAG_MedalsUI Medals(Transform parent, float y)
		{
			BAG_MedalsUI medals = Kit.Add<BAG_MedalsUI>(parent, "Medals", 0f, y);
			medals.silverMedalOutline = Kit.Sprite<PackedSprite>(medals.transform, "Silver_Outline", 1.5f, 1.5f, -3.5f, 0.9f);
			medals.silverMedal = Kit.Sprite<PackedSprite>(medals.transform, "Silver_Medal", 1.5f, 1.5f, -3.5f, 0.9f, -0.1f);
			medals.silverMedalIconPosition = Kit.Go("Silver_Icon_Position", medals.silverMedal.transform, 0f, 0f, -0.1f).transform;
			medals.silverMedalGlowPanel = Kit.Panel(medals.transform, "Silver_Glow", 0, -3.5f, 0.9f, 0.1f);
			medals.goldMedalOutline = Kit.Sprite<PackedSprite>(medals.transform, "Gold_Outline", 1.5f, 1.5f, -3.5f, -0.9f);
			medals.goldMedal = Kit.Sprite<PackedSprite>(medals.transform, "Gold_Medal", 1.5f, 1.5f, -3.5f, -0.9f, -0.1f);
			medals.goldMedalIconPosition = Kit.Go("Gold_Icon_Position", medals.goldMedal.transform, 0f, 0f, -0.1f).transform;
			medals.goldMedalGlowPanel = Kit.Panel(medals.transform, "Gold_Glow", 0, -3.5f, -0.9f, 0.1f);
			medals.goldenLockPanel = Kit.Panel(medals.transform, "Gold_Lock", 0, -3.5f, -0.9f, -0.3f);
			Kit.Sprite<PackedSprite>(medals.goldenLockPanel.transform, "Lock", 1f, 1f);
			medals.goldUnlockLabel = Kit.LocalisedLabel(medals.transform, "Gold_Unlock_Label", "GamePlay.Medals.GoldLocked", 0.45f, -1.5f, -0.9f);
			medals.goldUnlockLabel.SetAnchor(SpriteText.Anchor_Pos.Middle_Left);
			return medals;
		}

		// The intro: shift name and mode, stars and best score so far, the medals, and play or back to the shifts.
		static void IntroPanel(GameObject go)
		{
			SlidingPanel(go);
			BAG_Intro intro = go.AddComponent<BAG_Intro>();
			intro.headerTransform = Header(go.transform, out intro.shiftNameLabel, out intro.shiftNameLabelShadow, out intro.iconPosition);
			intro.modeNameLabel = ValueLabel(go.transform, "Mode_Name", 0.6f, 0f, 4.4f);
			intro.starSprites = Stars(go.transform, "Intro_Star_", 3f);
			intro.scoreLabel = Kit.Label(go.transform, "Best_Score", "", 0.6f, 0f, 2f);
			intro.medalsComponent = Medals(go.transform, -0.5f);
			intro.levelSelectButton = PanelButton(go.transform, "Intro_Levels_Button", "Button.LevelSelect", -3f, -5.5f, out intro.levelSelectButtonPanel);
			intro.playButton = PanelButton(go.transform, "Intro_Play_Button", "Button.Play", 3f, -5.5f, out intro.playButtonPanel);
		}

		// The pause panel: what the intro shows, with resume, restart and back to the shifts.
		static void PausePanel(GameObject go)
		{
			go.transform.position = new Vector3(-30f, 0f, PanelZ);
			BAG_Paused paused = go.AddComponent<BAG_Paused>();
			paused.headerTransform = Header(go.transform, out paused.shiftNameLabel, out paused.shiftNameLabelShadow, out paused.iconPosition);
			Kit.LocalisedLabel(go.transform, "Paused_Title", "Pause.Title", 0.8f, 0f, 4.4f);
			paused.starSprites = Stars(go.transform, "Pause_Star_", 3f);
			paused.scoreLabel = Kit.Label(go.transform, "Pause_Best_Score", "", 0.6f, 0f, 2f);
			paused.medalsComponent = Medals(go.transform, -0.5f);
			paused.levelSelectButton = PanelButton(go.transform, "Pause_Levels_Button", "Button.LevelSelect", -3f, -5.5f, out paused.levelSelectButtonPanel);
			paused.restartButton = PanelButton(go.transform, "Restart_Button", "Button.Restart", 0f, -5.5f, out paused.restartButtonPanel);
			paused.playButton = PanelButton(go.transform, "Resume_Button", "Button.Resume", 3f, -5.5f, out paused.playButtonPanel);
		}

		// The results: title, the star tally (or the fail message), the high score stamp, the medals, and the buttons.
		static void ResultsPanel(GameObject go)
		{
			SlidingPanel(go);
			BAG_Results results = go.AddComponent<BAG_Results>();
			Header(go.transform, out results.shiftNameLabel, out results.shiftNameLabelShadow, out results.iconPosition);
			results.levelCompleteLabel = ValueLabel(go.transform, "Results_Title", 0.7f, 0f, 4.4f);
			results.tallyPosition = Kit.Go("Tally_Position", go.transform, 0f, 1.2f, -0.2f).transform;
			results.highScoreSprite = Kit.Sprite<global::Sprite>(go.transform, "High_Score_Stamp", 2f, 1f, 3f, 1.2f, -0.3f);

			results.starParent = Kit.Go("Stars", go.transform, 0f, 3f);
			results.starSprites = Stars(results.starParent.transform, "Results_Star_", 0f);
			results.starFillSprites = new PackedSprite[3];
			results.starValueLabels = new SpriteText[3];
			for (int i = 0; i < 3; i++)
			{
				Vector3 at = results.starSprites[i].transform.localPosition;
				results.starFillSprites[i] = Kit.Sprite<PackedSprite>(results.starParent.transform, "Results_Star_Fill_" + (i + 1), 1f, 1f, at.x, at.y, -0.1f);
				results.starValueLabels[i] = Kit.Label(results.starParent.transform, "Star_Value_" + (i + 1), "", 0.35f, at.x, at.y - 0.8f);
			}
			results.failureLabel = Kit.Label(go.transform, "Failure_Message", "", 0.6f, 0f, 1.2f);
			results.medalsComponent = Medals(go.transform, -1.5f);

			results.sparkleSprites = new PackedSprite[6];
			for (int i = 0; i < 6; i++)
				results.sparkleSprites[i] = Kit.Sprite<PackedSprite>(go.transform, "Sparkle_" + (i + 1), 0.5f, 0.5f, -2.5f + i, 4.9f, 0.5f);

			results.levelSelectButton = PanelButton(go.transform, "Results_Levels_Button", "Button.LevelSelect", -3f, -5.5f, out results.levelSelectButtonPanel);
			results.replayButton = PanelButton(go.transform, "Replay_Button", "Button.Replay", 0f, -5.5f, out results.replayButtonPanel);
			results.nextButton = PanelButton(go.transform, "Next_Button", "Button.Next", 3f, -5.5f, out results.nextButtonPanel);
			results.leaderboardButton = PanelButton(go.transform, "Leaderboard_Button", "Button.Leaderboards", 3f, -4.2f, out results.leaderboardButtonPanel);
			results.feedbackButton = Kit.Control<UIButton>(go.transform, "Results_Feedback_Button", 1.2f, 1.2f, 4f, 6.5f, -0.5f, "Button.Feedback");

			results.scoreLabelPrefab = Kit.Prefab("Results_Score_Tally", t => Tally(t, "Results.Score"));
			results.savedLabelPrefab = Kit.Prefab("Results_Saved_Tally", t => Tally(t, "Results.Saved"));
			results.destroyedLabelPrefab = Kit.Prefab("Results_Destroyed_Tally", t => Tally(t, "Results.Destroyed"));
			results.timeLabelPrefab = Kit.Prefab("Results_Time_Tally", t => Tally(t, "Results.Time"));
			results.clockIconPrefab = Kit.Prefab("Results_Clock", c =>
			{
				Kit.Sprite<PackedSprite>(c.transform, "Clock", 1.5f, 1.5f);
				Kit.Label(c.transform, "Time_Limit", "", 0.5f, 0f, -1.1f);
			});
			results.bagCountPrefab = Kit.Prefab("Results_Bag_Count", b =>
			{
				SpriteSize(b.AddComponent<UIButton>(), 1.5f, 1.5f);
				Kit.Label(b.transform, "Bag_Count", "", 0.6f);
			});
		}

		// The tally of the results: a title and the counted value (with its shadow).
		static void Tally(GameObject go, string key)
		{
			Kit.LocalisedLabel(go.transform, "Tally_Title", key, 0.4f, 0f, 0.6f);
			Kit.Label(go.transform, "ScoreLabel_Shadow", "", 0.8f, 0.05f, -0.05f);
			Kit.Label(go.transform, "ScoreLabel", "", 0.8f, 0f, 0f, -0.2f);
		}
		#endregion

		#region Effects
		// A text that pops up where something scored (GUIManager.CreateTextVFX).
		static void TextEffect(GameObject go)
		{
			SpriteText text = go.AddComponent<SpriteText>();
			text.characterSize = 0.6f;
			text.font = Kit.Text("Fonts/Default");
			text.renderer.sharedMaterial = Kit.Material("font");
			go.AddComponent<BAG_TextEffect>();
		}

		// The ring and countdown over a grocery under too much weight.
		static void FragilityTimer(GameObject go)
		{
			BAG_FragilityTimer timer = go.AddComponent<BAG_FragilityTimer>();
			timer.ringPanel = Kit.Panel(go.transform, "Ring_Panel");
			Kit.Sprite<PackedSprite>(timer.ringPanel.transform, "Ring", 1f, 1f);
			timer.timerLabel = Kit.Label(go.transform, "Countdown", "", 0.6f);
		}
		#endregion
	}
}
