/*
 * Enumerations for build configuration: ad network, Blitz inclusion, language set, social gaming,
 * target platform, build type and product variant.
 */
using UnityEngine;


public enum HVBuildAdvertising
{
    None = 0,
    MobClix = 1,
    Chartboost = 2
}

public enum HVBuildBlitz
{
    Exclude = 0,
    Include = 1
}

public enum HVBuildLanguage
{
    English,
    Chinese,
    EFIGS,
    Korean,
    Japanese,
    All,
    SansChinese
}

public enum HVBuildSocialGaming
{
    None = 0,
    PlatformSpecific,
};

public enum HVBuildTarget
{
    iPhone = 0,
    iOSUniversal,
    Android,
    PC,
    Nook,
    Amazon,
    SamsungAndroid,
    SkyNet,
    Mobiroo,
    Fuhu,
    TMobile,
    OSXIntel,
    LocalizationPC,
    LocalizationOSX,
    ChinaMobile,
    Incross,
    iOS,
    Apple,
    Android_LA,
    LGTablet,
    Calmevan,
    Melrito,
    iOSv1Providence,
    /// <summary>
    /// iOSiPhoneOnly shares value 0 with iPhone, so the two compare equal and one switch cannot
    /// hold cases for both.
    /// </summary>
    iOSiPhoneOnly = iPhone
};

public enum HVBuildType
{
    /// <summary>
    /// With None at -1, a default-initialized field reads as Debug.
    /// </summary>
    None = -1,
    Debug = 0,
    Release,
    Publish
}

public enum HVBuildVariant
{
    None = 0,
    GameUnlock,
    PackUnlock,
    Lite,
    Localization,
};
