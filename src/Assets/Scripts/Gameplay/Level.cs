/*
 * Declares enums for orientation, reactions, level kinds, progression, score sources, star goals,
 * popups, text effects and rotation, plus PopupData, a plain value struct describing one popup's
 * text, graphic, sound and callbacks.
 */
using UnityEngine;
using System;

/// <summary>
/// Values run 0 to 3 in clockwise order, so a value plus one, modulo 4, is the next direction
/// clockwise.
/// </summary>
public enum Orientation
{
	UP = 0x00,
	RIGHT = 0x01,
	DOWN = 0x02,
	LEFT = 0x03
};

public enum ReactionType
{
	Idle,
	LookLeft,
	LookRight,
	LookUp,
	LookDown,
	FallImpact,
	Nervous,
	Dizzy,
	CrushedOther,
	Other,
	Default
}

public enum LevelType
{
	Standard,
	Rampage,
	Puzzle,
	UltimateBagger,
	EndlessRampage,
	PowerSurge,
	Fizzy,
	Frenzy,
	BalancedBreakfast
}

public enum ProgressionResult : int
{
	Block_Progression_OnSuccess,
	Block_Progression_OnFailure,
	No_Effect
}
public enum ScoreDataSource : int
{
	Facebook,
	GameCenter
}

public enum StarMode
{
	SCORE,
	SAVE,
	DESTROY,
	TIME
}
public enum PopupType : int
{
	Reward,
	IAP,
	Generic,
	Coin,
	Tutorial
}
public enum RewardType : int
{
	None,
	Stars,
	Medals,
	Purchase
}

/// <summary>
/// As a struct it is copied on assignment, but graphic, audioClip and the callbacks are references
/// that the copy shares.
/// </summary>
public struct PopupData
{
	public PopupType popupType;
	public string title;
	public GameObject graphic;
	public Vector3 graphicScale;
	public Vector3 graphicOffset;
	public string message;
	public string leftButtonText;
	public string rightButtonText;
	public AudioClip audioClip;
	public Action<Popup> dequeuedCallback;
	public Action<Popup> openedCallback;
	public Action<Popup> closedCallback;
	public Action<Popup> leftButtonCallback;
	public Action<Popup> rightButtonCallback;
	public RewardType rewardType;
	public string additionalData;
}
public enum TextEffect : int
{
	PopIn,
	PopInPunch,
	PopInTranslate,
	PopInTranslateFade,
	RotateScaleIn
}

public enum RotationMode : int
{
	CLOCKWISE,
	COUNTERCLOCKWISE,
	RANDOM,
	NONE
}
