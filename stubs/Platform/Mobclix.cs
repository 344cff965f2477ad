// Stand-in for the Mobclix ad plug-in: MobclixBinding, MobclixManager and MobclixBannerType, with only the
// members the game calls. No ad ever loads: banners are created, shown and hidden but never receive an ad
// (adViewDidReceiveAdEvent never fires), and no full-screen ad is ever ready (isFullScreenAdReady is false), so
// displayFullScreenAd shows nothing.
using System;
using UnityEngine;

public enum MobclixBannerType
{
	BannerNormal,
	LargeBannerPortrait
}

public class MobclixManager : MonoBehaviour
{
	public static event Action adViewDidReceiveAdEvent;
}

public static class MobclixBinding
{
	public static void start(string applicationId)
	{
	}

	public static void setRefreshTime(float seconds)
	{
	}

	public static void createBanner(MobclixBannerType type, float x, float y)
	{
	}

	public static void showBanner()
	{
	}

	public static void hideBanner(bool destroy)
	{
	}

	public static void rotateToOrientation(DeviceOrientation orientation)
	{
	}

	public static void requestFullScreenAd()
	{
	}

	public static bool isFullScreenAdReady()
	{
		return false;
	}

	public static void displayFullScreenAd()
	{
	}
}
