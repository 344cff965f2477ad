/*
 * Holds build configuration as static state: constants, plus enum fields that select target,
 * language, build type, advertising, variant and social features. The static methods turn that
 * state into strings: a diagnostic build code, a SKU name and a server environment name.
 */
using UnityEngine;


public class BuildSettings
{	
	public const string ANDROID_PUBLISHING_KEY = "com.garsania.bagit.android";
	public const string PROJECT_ID = "bagit";	// No other functional impact
	
	/// <summary>
	/// BuildTarget and BuildAdvertising have no initializer, so they start at their enum's zero
	/// value.
	/// </summary>
	public static HVBuildTarget BuildTarget;
	public static HVBuildLanguage BuildLanguage = HVBuildLanguage.SansChinese;
	public static HVBuildType BuildType = HVBuildType.Publish;
	public static HVBuildAdvertising BuildAdvertising;
	public static HVBuildVariant BuildVariant = HVBuildVariant.PackUnlock;
	public static HVBuildSocialGaming BuildSocialGaming = HVBuildSocialGaming.PlatformSpecific;
	public static HVBuildBlitz BuildBlitz = HVBuildBlitz.Include;
	
    public static string BuildCode()
    {
		// Each enum is written as its integer, e.g. "V1.2:5T0L1Y0A0V2S1:" followed by the device
		// model and the OS. Settings.Debug must be available when this runs.
		string code = "V" + 
			Settings.Debug.versionNumber + ":" + 
			Settings.Debug.versionInteger +
			"T" + (int)BuildTarget +
			"L" + (int)BuildLanguage +
			"Y" + (int)BuildType +
			"A" + (int)BuildAdvertising +
			"V" + (int)BuildVariant +
			"S" + (int)BuildSocialGaming + ":" +
			SystemInfo.deviceModel + ":" + 
			SystemInfo.operatingSystem;
		
        return code;
    }
	
	public static string GetProjectId()
	{
		return PROJECT_ID;
	}
	
	public static string GetSkuId()
    {
		// Any target other than the two iOS ones returns this empty string.
		string sku = string.Empty;
		if(BuildTarget == HVBuildTarget.iOSiPhoneOnly)
		{
			sku = "iphone";
		}
		else if(BuildTarget == HVBuildTarget.iOSUniversal)
		{
			// Lite is checked before language, so a Lite build gets "ioslite" even when the
			// language is Chinese.
			if(BuildVariant == HVBuildVariant.Lite)
			{
				sku = "ioslite";
			}
			else
			{
				if(BuildLanguage == HVBuildLanguage.Chinese)
				{
					sku = "ioschina";
				}
				else
				{
					sku = "ipad";
				}
			}
		}
		
		return sku;
	}
	
	public static string GetEnv()
    {
		// Every build type other than Publish maps to "dev".
		string env = "dev";
		if(BuildType == HVBuildType.Publish)
		{
			env = "prod";
		}
		return env;
	}
}
