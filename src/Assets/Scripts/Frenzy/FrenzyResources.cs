/*
 * Groups the Frenzy mode's assets in one serializable plain class, so Unity stores it as a nested
 * block inside whichever component holds a field of this type; FrenzyIntro reads currencyUIPrefab
 * from it through FrenzyMode.inst.resources. It holds no logic, so an unassigned reference only
 * fails when the code that reads it runs.
 */
using System;
using UnityEngine;

[Serializable]
public class FrenzyResources
{
	//Fields---------------------------------------------------------
	public AudioClip[] musicClips;

	/// <summary>
	/// Header attributes only group fields in the inspector; they change neither serialization nor
	/// runtime values.
	/// </summary>
	[Header("Prefabs")]
	public GameObject environmentPrefab;
	public GameObject currencyUIPrefab;
	public GameObject introPrefab;
	public GameObject powerupScreenPrefab;
	public GameObject pauseScreenPrefab;
	public GameObject resultsScreenPrefab;
	public GameObject leaderboardPrefab;
	public GameObject upsellScreenPrefab;
	public GameObject multiplierHUDPrefab;
	public GameObject tutorialCoinsEarnedPrefab;
	public GameObject tutorialWelcomePrefab;
	public GameObject tutorialMatch3Prefab;
	public GameObject tutorialMatch345Prefab;
	public GameObject tutorialMultiplierPrefab;
	public GameObject tutorialCoinsPrefab;
	public GameObject facebookIconPrefab;
	public GameObject gameCenterIconPrefab;
	public GameObject coinsIconPrefab;

	[Header("Powerups")]
	public Powerup[] powerups;
	public GameObject emptyPowerupPrefab;
	public GameObject powerupFramePrefab;

	[Header("Pickups")]
	public GameObject smallCoinPrefab;
	public GameObject bigCoinPrefab;
	public GameObject timePickupPrefab;

	[Header("Badges")]
	public GameObject goldGroceryVFX;
	public GameObject match3Particles;
	public GameObject match4Particles;

	[Header("Sound FX")]
	public AudioClip match3Sfx;
	public AudioClip match4Sfx;
	public AudioClip match5Sfx;
	public AudioClip multiplierIncreaseSfx;
	public float[] multiplierIncreasePitch;
	public AudioClip multiplierImpactSfx;
	public AudioClip goldGroceryIdleSfx;
	public AudioClip ambientWavesSfx;
	public AudioClip ambientBreezeSfx;
	public AudioClip ambientBirdsSfx;

	// Grocery Specific Resources
	public GroceryType[] groceryIndex;
	public Material[] goldGroceryMaterials;

	public AudioClip[] match3GrocerySfx;
}
