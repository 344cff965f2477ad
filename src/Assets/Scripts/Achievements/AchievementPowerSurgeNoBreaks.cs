/*
 * While recording, waits timerStartDelay, then adds frame time until timeSpanSeconds, adds one and
 * stops. ResetRecording restarts only the main timer.
 */
using UnityEngine;

[System.Serializable]
public class AchievementPowerSurgeNoBreaks : Achievement
{
	public float timeSpanSeconds = 60f;
	public float timerStartDelay = 0f;
	
	float elapsedTime;
	float elapsedDelayTime;
	bool recording;
	
	public AchievementPowerSurgeNoBreaks()
		: base()
	{
		
	}
	
	public override void Update(float timeDelta)
	{
		if(recording)
		{
			// The frame that finishes the delay is not counted. For example, a delay of 1 with 0.6
			// s frames starts counting on the third frame.
			if(elapsedDelayTime < timerStartDelay)
			{
				//Waiting through the delay time
				elapsedDelayTime += timeDelta;
				return;
			}
			elapsedTime += timeDelta;
			if(elapsedTime >= timeSpanSeconds)
			{
				Increment(1);
				StopRecording();
			}
		}
	}
	
	public void StartRecording()
	{
		elapsedDelayTime = 0f;
		elapsedTime = 0f;
		recording = true;
	}
	
	public void StopRecording()
	{
		elapsedDelayTime = 0f;
		elapsedTime = 0f;
		recording = false;
	}
	
	public void ResetRecording()
	{
		elapsedTime = 0f;
	}
	
	public override void Reset()
	{
		base.Reset();
		// A reset also stops any running recording and clears both timers.
		StopRecording();
	}
	
	public override string String_Process (string pStringIn)
	{
		string result = base.String_Process (pStringIn);
		result = String_Replace(result, "<TIME>", timeSpanSeconds.ToString());
		
		return result;
	}
}
