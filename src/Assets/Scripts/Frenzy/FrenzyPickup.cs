/*
 * Drives a tappable pickup that floats upward and spins, can sway sideways, and then pays out
 * coins or bonus seconds. Start registers Tapped with the required UIButton3D. A tap collects with
 * collectJsonKey, and drifting above maxYPos collects with autoCollectJsonKey. Collect looks up
 * the amount for that key in CurrencyManager and either earns coins or adds time to the current
 * shift's scoring rules, showing floating text in both cases. Tutorial pickups skip the payout and
 * only show the localized tutorialText.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton3D))]
public class FrenzyPickup : MonoBehaviour
{
	public enum FrenzyPickupType { COIN, TIME }

	//Constants------------------------------------------------------
	const float maxYPos = 12f;
	//Fields---------------------------------------------------------
	public string collectJsonKey = string.Empty;
	public string autoCollectJsonKey = string.Empty;
	public FrenzyPickupType pickupType;
	public bool sineWave;

	public AudioClip spawnSfx;
	public AudioClip collectSfx;

	public bool isForTutorial;
	public string tutorialText;

	public float speed = 1f;
	public float rotationSpeed = 1f;
	public float sineWavePeriod = 1f;
	public float sineWaveScale = 1f;
	UIButton3D coinButton;
	float lifeTime;
	/// <summary>
	/// Fixed span that maps lifeTime onto the sine phase; nothing here destroys the pickup when it
	/// runs out.
	/// </summary>
	float lifespan = 30f;
	//Methods--------------------------------------------------------
	void Start()
	{
		coinButton = GetComponent<UIButton3D>();
		if (coinButton == null)
		{
			Debug.LogError("Coin doesn't have a button; won't be clickable!");
			// Returning here also skips the spawn sound.
			return;
		}
		coinButton.SetInputDelegate(Tapped);

		if (spawnSfx != null)
		{
			Managers.Audio.PlaySound(spawnSfx);
		}
	}

	void Update()
	{
		if (sineWave)
		{
			// Lerp clamps its t, so the phase runs from 0 to sineWavePeriod*PI over 30 s and then
			// stays fixed; with a period of 1, at 15 s the phase is PI/2 and the sway speed equals
			// sineWaveScale.
			float sine = Mathf.Sin(Mathf.Lerp(0f, sineWavePeriod * Mathf.PI, lifeTime / lifespan));
			sine *= sineWaveScale;
			// Cross(up, forward) is (1,0,0), so the sway runs along the pickup's local x axis.
			transform.Translate(Vector3.Cross(Vector3.up, Vector3.forward) * sine * Time.deltaTime);
		}

		if (speed > 0)
		{
			transform.Translate(Vector3.up * speed * Time.deltaTime);
		}

		transform.RotateAround(Vector3.up, rotationSpeed * Time.deltaTime);

		if (transform.position.y > maxYPos)
		{
			Collect(autoCollectJsonKey);
		}
		lifeTime += Time.deltaTime;
	}

	void Collect(string pCollectKey)
	{
		// Destroy takes effect at the end of the frame, so transform.position below is still valid
		// for placing the text.
		Destroy(gameObject);
		
		if (collectSfx != null)
		{
			Managers.Audio.PlaySound(collectSfx);
		}

		if (pickupType == FrenzyPickupType.COIN)
		{
			int amount = CurrencyManager.GetAmount(pCollectKey);
			int amountAdded = CurrencyManager.Earn(amount, true);

			// The test uses the looked-up amount, while the text shows what Earn reports as
			// actually added.
			if (amount > 0)
				Managers.Game.currentShift.scoringRules.ShowTextVFX(
					Camera.main.WorldToViewportPoint(transform.position),
					"+" + amountAdded.ToString("N0"), TextEffect.RotateScaleIn, Color.yellow, 0.6f);
		}
		else if (pickupType == FrenzyPickupType.TIME)
		{
			string sec = LanguageManager.String_TryGetValue("GamePlay.Scoring.Sec");
			int amount = CurrencyManager.GetAmount(pCollectKey);
			if (amount > 0)
			{
				Managers.Game.currentShift.scoringRules.ShowTextVFX(
					Camera.main.WorldToViewportPoint(transform.position),
					"+" + amount.ToString("N0") + sec + "!", TextEffect.PopInTranslate, Color.cyan, 1f, 0.8f);

				Managers.Game.currentShift.scoringRules.ApplyTimeBonus(amount, false); // I didn't want to force this bonus
			}
		}
	}

	void TutorialCollect()
	{
		Destroy(gameObject);

		if (collectSfx != null)
		{
			Managers.Audio.PlaySound(collectSfx);
		}

		BAG_TextEffect textEffect = Managers.Game.currentShift.scoringRules.ShowTextVFX(
					Camera.main.WorldToViewportPoint(transform.position),
					LanguageManager.String_TryGetValue(tutorialText), TextEffect.RotateScaleIn, Color.yellow, 0.6f);
		Util.SetLayerRecursively(textEffect.gameObject, "Overlay");

		textEffect.transform.position = transform.position;
	}

	private void Tapped(ref POINTER_INFO ptr)
	{
		// Touch completed
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			if (!isForTutorial)
				Collect(collectJsonKey);
			else
				TutorialCollect();
		}
	}
}
