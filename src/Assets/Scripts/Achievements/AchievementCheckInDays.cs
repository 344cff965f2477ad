/*
 * Tracks a streak of daily check-ins. Each Increment call compares the current time with the last
 * stored check-in: a check-in on the next weekday within two days extends the streak, a repeat on
 * the same date changes nothing, and any other gap starts a new streak. The check-in times are
 * saved as tick strings next to the base data, and loading them also restores count.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class AchievementCheckInDays : Achievement
{
	private const string DATA_DATESTACK = "DateStack";

	private const string DATA_SUBDELIMETER = ">";

	/// <summary>
	/// Ordered from oldest to newest; only the last entry is compared against the current time.
	/// </summary>
	private List<DateTime> checkins = new List<DateTime>();

	public AchievementCheckInDays()
		: base()
	{
		socialGamingIgnoreCount = true;
	}

	public override Achievement.IncrementResult Increment(int pValue)
	{
		Achievement.IncrementResult result = Achievement.IncrementResult.AlreadyAchieved;
		if(!IsAchieved())
		{
			DateTime now = DateTime.Now;
			if(checkins.Count == 0)
			{
				checkins.Add(now);
				result = base.Increment(1);
			}
			else
			{
				int checkinDayOfWeek = (int)checkins[checkins.Count - 1].DayOfWeek;
				int nextDayOfWeek = (checkinDayOfWeek + 1) % 7;
				TimeSpan diff = now.Subtract(checkins[checkins.Count - 1]);
				// Both tests must pass. Example: the last check-in is a Saturday (6), so the next
				// weekday is (6+1)%7 = 0, Sunday. A Sunday 8 days later fails diff.Days < 2 and,
				// since the dates differ, falls through to the reset branch.
				if(nextDayOfWeek == (int)now.DayOfWeek && diff.Days < 2)
				{
					checkins.Add(now);
					// The step is the gap between the stored check-ins and count, for example 3
					// check-ins with count 2 gives Increment(1).
					result = base.Increment(checkins.Count - count);
				}
				else if(now.Date == checkins[checkins.Count - 1].Date)
				{
					// A second check-in on the same calendar date is neither stored nor counted.
					result = Achievement.IncrementResult.NotAchieved;
				}
				else
				{
					// Reset empties the list before this check-in is added as the first day of a
					// new streak.
					Reset();
					checkins.Add(now);
					result = base.Increment(1);
				}
			}
		}
		
		return result;
	}

	public override void Reset()
	{
		base.Reset();
		checkins = new List<DateTime>();
	}

	//Setting/loading
	public override void Data_Get(ref DataFile oDataFile)
	{
		base.Data_Get(ref oDataFile);
		string keyDateStack = key + DataFile.VALUE_DELIMITER + DATA_DATESTACK;
		long val = 0L;
		if(oDataFile.HasKey(keyDateStack))
		{
			string dataStr = oDataFile.GetString(keyDateStack);
			// RemoveEmptyEntries and TryParse together skip blank or unparsable entries instead of
			// failing.
			string[] arrReps = dataStr.Split(new string[] { DATA_SUBDELIMETER }, StringSplitOptions.RemoveEmptyEntries);
			checkins = new List<DateTime>();
			for(int iStack = 0; iStack < arrReps.Length; iStack++)
			{
				if(long.TryParse(arrReps[iStack], out val))
				{
					checkins.Add(new DateTime(val));
				}
			}
			// count is overwritten with the number of parsed dates, replacing whatever the base
			// load set. This only happens when the key exists.
			count = checkins.Count;
		}
	}

	public override void Data_Set(ref DataFile oDataFile)
	{
		base.Data_Set(ref oDataFile);
		string dataStr = string.Empty;
		for(int iStack = 0; iStack < checkins.Count; iStack++)
		{
			dataStr += DATA_SUBDELIMETER + checkins[iStack].Ticks;
		}
		// Drops the leading delimiter, so tick values 100 and 200 are stored as "100>200". An
		// empty list stores an empty string.
		dataStr = dataStr.Length > 0 ? dataStr.Substring(1) : dataStr;
		oDataFile.SetString(key + DataFile.VALUE_DELIMITER + DATA_DATESTACK, dataStr);
	}
}
