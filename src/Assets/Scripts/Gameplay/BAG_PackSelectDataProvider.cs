/*
 * Holds inspector-set pack definitions on a scene component: several shift packs and one frenzy
 * pack, each bundling level text, prefabs, unlock messages and stage colors.
 */
using UnityEngine;


public class BAG_PackSelectDataProvider : MonoBehaviour {
	
	public	PackData[]		shiftPacks;
	public	PackData		frenzyPack;
}

/// <summary>
/// Needed so Unity serializes PackData fields and shows them inside the component's inspector
/// arrays.
/// </summary>
[System.Serializable]
public class PackData
{
	public				string			name;
	public				HVBuildType		maxBuildType;
	public				bool			autoAddLevelsToBuildSettings = false;
	
	public				TextAsset		packTextFile;	
	public				GameObject		packArtPrefab;
	public				GameObject		packIconPrefab;
	public				GameObject		packTypePrefab;
	
	public				string			unlockMessage;
	
	public				GameObject[]	rowUnlockIconPrefabs;
	public				string[]		rowUnlockMessages;
	
	public				GameObject[]	rowGroceryPrefabs;
	
	public				GameObject		shiftSelectStagePrefab;
	public				Color			shiftSelectStageColor = new Color(0f,.55f,.79f);
	
	public				Color[]			shiftSelectStageColors;
}
