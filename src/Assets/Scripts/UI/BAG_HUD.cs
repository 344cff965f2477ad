using UnityEngine;

// The gameplay HUD (Settings.Gui.hudPrefab, one per shift, reached through instance): the screen anchors the goals
// hang their counters on, the pause button, the star meter, and the time limit and bag button of the shift.
public class BAG_HUD : MonoBehaviour
{
	public static BAG_HUD instance = null;

	public GameObject topLeft;
	public GameObject midRight;
	public UIButton pauseButton;
	public UIProgressBar[] starMeters = new UIProgressBar[0]; // one per star, filled as the score nears it

	[HideInInspector] public BAG_GoalTimeLimit timer;
	[HideInInspector] public BAG_BagButton bagButton;
	[HideInInspector] public GenericCallback __pauseButtonPressed;

	private float[] starPercents = new float[3];
	private bool starsDisabled = false;

	void Awake()
	{
		// The latest HUD to wake becomes instance.
		instance = this;
		timer = FindObjectOfType(typeof(BAG_GoalTimeLimit)) as BAG_GoalTimeLimit;
		pauseButton.SetInputDelegate(PauseButtonDelegate);
	}

	void OnDestroy()
	{
		// This clears instance only while it still points here, so an older HUD being destroyed
		// can't clear a newer one.
		if (instance == this)
		{
			instance = null;
		}
	}

	void Update()
	{
		// Once the stars are disabled, the meters are no longer updated.
		if (!starsDisabled && Managers.Game.currentShift != null && Managers.Game.currentShift.starGoal != null)
		{
			// starPercents holds three entries, so starMeters must not have more than three.
			Managers.Game.currentShift.starGoal.GetStarPercents(ref starPercents);
			for (int i = 0; i < starMeters.Length; ++i)
			{
				starMeters[i].Value = starPercents[i];
			}
		}
	}

	// Hiding keeps the HUD in the scene: the goals hang their counters on it before it is shown.
	public void Show()
	{
		SetHidden(false);
		// Stars are disabled again after unhiding, so a HUD with stars off stays that way when
		// shown.
		if (starsDisabled)
		{
			DisableStars();
		}
	}

	public void Hide()
	{
		SetHidden(true);
	}

	private void SetHidden(bool hide)
	{
		// Passing true reaches inactive children as well.
		foreach (SpriteRoot sprite in GetComponentsInChildren<SpriteRoot>(true))
		{
			sprite.Hide(hide);
		}
		foreach (SpriteText text in GetComponentsInChildren<SpriteText>(true))
		{
			text.Hide(hide);
		}
	}

	public void PositionAnchors()
	{
		EZScreenPlacement[] placements = GetComponentsInChildren<EZScreenPlacement>();
		for (int i = 0; i < placements.Length; ++i)
		{
			placements[i].SetCamera();
		}
	}

	public void EnablePauseButton()
	{
		pauseButton.controlIsEnabled = true;
	}

	public void DisablePauseButton()
	{
		pauseButton.controlIsEnabled = false;
	}

	public void DisableStars()
	{
		starsDisabled = true;
		for (int i = 0; i < starMeters.Length; ++i)
		{
			starMeters[i].gameObject.SetActiveRecursively(false);
		}
	}

	private void PauseButtonDelegate(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && __pauseButtonPressed != null)
		{
			__pauseButtonPressed();
		}
	}
}
