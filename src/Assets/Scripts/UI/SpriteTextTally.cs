/*
 * Animates a number shown in several SpriteTexts. SetTally jumps straight to a clamped value.
 * SetTargetTally sets a clamped target, and ChangeAcceleration picks the starting speed and the
 * acceleration. Update then steps currentCount toward the target each frame and snaps to it on
 * overshoot. The color follows the sign of the target, not of the displayed count.
 */
using UnityEngine;

public class SpriteTextTally : MonoBehaviour {
	public float initialTallySpeed = 1000.0f;
	public float tallyTimeLimit = 1.0f;
	public string numericFormatting = "N0";

	public float minCount = float.NegativeInfinity;
	public float maxCount = float.PositiveInfinity;

	public Color positiveColor = Color.white;
	public Color negativeColor = Color.red;

	public SpriteText[] spriteTexts;
	
	private float currentCount = 0.0f;
	private float targetCount = 0.0f;
	private float tallySpeed = 0.0f;
	private float tallyAcceleration = 0.0f;
	
	void Update() {	
		if (currentCount != targetCount) {
			currentCount = currentCount + tallySpeed * Time.deltaTime;

			// Clamping to the target on overshoot makes currentCount equal targetCount, which ends
			// the animation.
			if (tallySpeed > 0) {
				if (currentCount > targetCount) {
					currentCount = targetCount;
				}
			}
			else if (tallySpeed < 0) {
				if (currentCount < targetCount) {
					currentCount = targetCount;
				}
			}
			
			tallySpeed = tallySpeed + tallyAcceleration * Time.deltaTime;
			
			SetSpriteTexts(currentCount.ToString(numericFormatting));
		}
	}
	
	void SetSpriteTexts(string text) {
		for (int i = 0; i < spriteTexts.Length; i++) {
			spriteTexts[i].Text = text;
		}
	}

	void UpdateSpriteTextsColor(float count) {
		Color c = positiveColor;
		if (count < 0.0f) {
			c = negativeColor;
		}

		for (int i=0; i<spriteTexts.Length; i++) {
			spriteTexts[i].SetColor(c);
		}
	}

	void ChangeAcceleration(float target, float current) {
		float deltaCount = target-current;
		// Acceleration has the sign of the remaining distance, so the count speeds up toward the
		// target. For example, going from 0 to 500 with a 1 second limit starts at 1000 per second
		// and adds 500 per second every second.
		tallyAcceleration = deltaCount/(tallyTimeLimit*tallyTimeLimit);
		
		if (tallyAcceleration > 0) {
			tallySpeed = initialTallySpeed;
		}
		else if (tallyAcceleration < 0) {
			tallySpeed = -initialTallySpeed;
		}
		else {
			tallySpeed = 0;
		}		
	}
	
	public void SetTally(float tallyValue)
    {
		targetCount = Mathf.Clamp(tallyValue, minCount, maxCount);
		// Because currentCount already equals the target here, ChangeAcceleration sees a zero
		// distance and sets both speed and acceleration to zero.
		currentCount = targetCount;
		SetSpriteTexts(targetCount.ToString(numericFormatting));
		UpdateSpriteTextsColor(targetCount);
		ChangeAcceleration(targetCount, currentCount);
	}
	
	public void SetTargetTally(float targetValue)
    {
        targetCount = Mathf.Clamp(targetValue, minCount, maxCount);

        UpdateSpriteTextsColor(targetCount);
        ChangeAcceleration(targetCount, currentCount);

	}
}
