/*
 * Holds one analytics event's name and optional string parameters until Flush sends it through
 * AnalyticsManager.LogFlurryEvent and then empties it.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnalyticsLogEvent
{
	public string name;
	public Dictionary<string, string> parameters;

	/// <summary>
	/// Copies the pairs into a new dictionary, so later changes to pParameters do not reach the
	/// event; a null pParameters throws in the loop.
	/// </summary>
	public AnalyticsLogEvent(string pName, Dictionary<string, string> pParameters)
	{
		name = pName;

		parameters = new Dictionary<string, string>();

		foreach(KeyValuePair<string, string> kvp in pParameters)
		{
			parameters.Add(kvp.Key, kvp.Value);
		}
	}
	
	public AnalyticsLogEvent(string pName)
	{
		name = pName;
		parameters = null;
	}

	public void Flush()
	{
		if(parameters != null)
		{
			AnalyticsManager.LogFlurryEvent(name, parameters);
		}
		else
		{
			AnalyticsManager.LogFlurryEvent(name);
		}

		// After Flush the name and parameters are null, so the event must not be reused.
		Dispose();
	}

	/// <summary>
	/// Counts characters, not bytes: name "Play" with {"lvl": "3"} gives 4 + 3 + 1 = 8.
	/// </summary>
	public int CalculateSize()
	{
		int size = 0;
		
		size += name.Length;

		if(parameters != null)
		{
			foreach(KeyValuePair<string, string> kvp in parameters)
			{
				size += kvp.Key.Length + kvp.Value.Length;
			}
		}

		return size;
	}

	public void Dispose()
	{
		name = null;
		
		if(parameters != null)
		{
			parameters.Clear();
		}
		parameters = null;
	}

	public override string ToString()
	{
		string summary = "Name: " + name+"\n";
		summary += "Parameters: " + (parameters != null ? parameters.Count : 0);
		return summary;
	}
}
