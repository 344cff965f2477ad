using UnityEngine;

// What iOS device and system version the game runs on (the ad layout and Game Center challenges depend on them).
public static class DeviceHelper
{
	public enum IOSDevice
	{
		iPhone3GS,
		iPhone4,
		iPhone4S,
		iPhone5,
		iPodTouch,
		iPad,
		iPad2,
		iPad3,
		Unknown
	}

	public struct IOSSdkVersion
	{
		public int major;
		public int minor;
	}

	// Null when this is not an iOS device.
	public static IOSDevice? IOSDevice_Get()
	{
		if (Application.platform != RuntimePlatform.IPhonePlayer)
		{
			return null;
		}

		string model = SystemInfo.deviceModel;
		// The trailing comma stops one prefix from matching longer model numbers; "iPhone2," does
		// not match "iPhone20,".
		if (model.StartsWith("iPhone2,")) return IOSDevice.iPhone3GS;
		if (model.StartsWith("iPhone3,")) return IOSDevice.iPhone4;
		if (model.StartsWith("iPhone4,")) return IOSDevice.iPhone4S;
		if (model.StartsWith("iPhone5,")) return IOSDevice.iPhone5;
		if (model.StartsWith("iPod")) return IOSDevice.iPodTouch;
		if (model.StartsWith("iPad1,")) return IOSDevice.iPad;
		if (model.StartsWith("iPad2,")) return IOSDevice.iPad2;
		if (model.StartsWith("iPad3,")) return IOSDevice.iPad3;
		// Any model not listed above, including later devices, falls through to Unknown.
		return IOSDevice.Unknown;
	}

	// The system version from SystemInfo.operatingSystem ("iPhone OS 6.1"); 0.0 when this is not an iOS device.
	public static IOSSdkVersion GetIOSSdkVersion()
	{
		IOSSdkVersion version = new IOSSdkVersion();
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			string[] words = SystemInfo.operatingSystem.Split(' ');
			// Only the last space-separated word is parsed, so "6.1.3" gives major 6 and minor 1
			// and drops the patch number.
			string[] numbers = words[words.Length - 1].Split('.');
			// A part that is not a number leaves the field at 0, because TryParse writes 0 when it
			// fails.
			int.TryParse(numbers[0], out version.major);
			if (numbers.Length > 1)
			{
				int.TryParse(numbers[1], out version.minor);
			}
		}
		return version;
	}
}
