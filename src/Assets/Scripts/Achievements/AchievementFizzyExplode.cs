/*
 * Adds a <GROCERIES> placeholder to the base string processing and fills it with
 * groceriesToExplode.
 */
using UnityEngine;

[System.Serializable]
public class AchievementFizzyExplode : Achievement
{
	
	public int groceriesToExplode = 9;
	
	public AchievementFizzyExplode()
		: base()
	{
		
	}
	
	public override string String_Process (string pStringIn)
	{
		string result = base.String_Process (pStringIn);
		result = String_Replace(result, "<GROCERIES>", groceriesToExplode.ToString());
		
		return result;
	}
}
