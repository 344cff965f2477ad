/*
 * Counts failures. On success it adds one if the failures reached failuresRequired (for example 3
 * failures then a success), and it resets either way.
 */
using UnityEngine;

[System.Serializable]
public class AchievementPersistence : Achievement
{
	private int failures = 0;
	public int failuresRequired = 3;

	public AchievementPersistence()
		: base()
	{
	}

	public void RecordFailure()
	{
		failures++;
	}

	public void RecordSuccess()
	{
		if (failures >= failuresRequired)
		{
			Increment(1);
		}
		Reset();
	}

	public override void Reset()
	{
		base.Reset();
		failures = 0;
	}

	public override string String_Process(string pStringIn)
	{
		string result = base.String_Process(pStringIn);
		result = String_Replace(result, "<FAILURES>", failuresRequired.ToString());
		
		return result;
	}
}
