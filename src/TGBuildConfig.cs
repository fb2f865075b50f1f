/// <summary>
/// Holds build-wide settings as enums and public static fields: the target platform, Android
/// texture format and processor, the free, paid or premium build type, per-platform application
/// names, version strings and store identifiers. Nothing here computes anything; other code reads
/// these fields. TGInApps reads BUILD_TYPE when its purchase table is first built, so the build
/// type has to be set before that table is touched.
/// </summary>
public enum TGPlatformTarget {
	Apple_iOS,
	Apple_MacOSX,
	Android_GooglePlay,
	Windows_Store,
	HTML5_WebGL,
	Android_Amazon,
	Android_BlackBerry
}

public enum TGAndroidTexture {
	Android_ETC1,
	Android_ETC2,
	Android_DXT,
	Android_ATC,
	Android_PVRTC,
	Android_ASTC
}

public enum TGAndroidProcessor {
	ARMv6,
	ARMv7,
	NEON
}

/// <summary>
/// Build tier; TGInApps compares against each of these three members to preset which purchases a
/// build starts with.
/// </summary>
public enum TGBuildType {
	Free,
	Paid,
	Premium
}

public class TGBuildConfig
{
	/// <summary>
	/// Google Play and iOS have one application name per build type, while the other stores have a
	/// single name each.
	/// </summary>
	public static string APPLICATION_NAME_AMAZON = "Truck Simulator Europe 2 HD";
	public static string APPLICATION_NAME_BLACKBERRY = "Truck Simulator 2017 Premium Edition";
	public static string APPLICATION_NAME_GPLAY_FREE = "Truck Simulator Europe 2 Free";
	public static string APPLICATION_NAME_GPLAY_PAID = "Truck Simulator Europe 2 HD";
	public static string APPLICATION_NAME_GPLAY_PREMIUM = "Truck Simulator 2017 Premium Edition";
	public static string APPLICATION_NAME_IOS_FREE = "Truck Simulator Europe 2";
	public static string APPLICATION_NAME_IOS_PAID = "Truck Simulator Europe 2 HD";
	public static string APPLICATION_NAME_IOS_PREMIUM = "Truck Simulator 2017 Premium Edition";
	public static string APPLICATION_NAME_MACOSX = "Truck Simulator Europe 2 Premium";
	public static string APPLICATION_NAME_WEBGL = "Truck Simulator 2017";
	public static string APPLICATION_NAME_WINDOWS = "Truck Simulator 2017 Premium Edition";
	public static string COMPANY_NAME = "Northwind Studio";
	public static string BUILD_VERSION = "1.0.5";
	public static string BUILD_CODE_VERSION = "10514";
	public static string BUNDLE_ID = "trucksimulator2017";
	public static string FULL_BUNDLE_ID = "com.northwindstudio.googleplay.trucksimulator2017.free";
	
	public static string IOS_TEAM_ID = "YOUR_IOS_TEAM_ID";
	public static string IOS_FREE_SKU = "YOUR_IOS_FREE_SKU";
	public static string IOS_FREE_APPID = "YOUR_IOS_FREE_APPID";
	public static string IOS_PAID_SKU = "YOUR_IOS_PAID_SKU";
	public static string IOS_PAID_APPID = "YOUR_IOS_PAID_APPID";
	public static string IOS_PREMIUM_SKU = "YOUR_IOS_PREMIUM_SKU";
	public static string IOS_PREMIUM_APPID = "YOUR_IOS_PREMIUM_APPID";
	public static string MAC_PREMIUM_SKU = "YOUR_MAC_PREMIUM_SKU";
	public static string MAC_PREMIUM_APPID = "YOUR_MAC_PREMIUM_APPID";
	
	public static string GPLAY_FREE_PUBLIC_KEY = "YOUR_GPLAY_FREE_PUBLIC_KEY";
	public static string GPLAY_PAID_PUBLIC_KEY = "YOUR_GPLAY_PAID_PUBLIC_KEY";
	public static string GPLAY_PREMIUM_PUBLIC_KEY = "C";
	public static string GPLAY_LEADERBOARD = "YOUR_GPLAY_LEADERBOARD_ID";
	public static string GPLAY_LEADERBOARD_APP_ID = "YOUR_GPLAY_LEADERBOARD_APP_ID";
	public static string GPLAY_KEYSTORE_PASSWORD = "YOUR_KEYSTORE_PASSWORD";
	
	public static string WINDOWS_KEYSTORE_PASSWORD = "YOUR_KEYSTORE_PASSWORD";
	
	/// <summary>
	/// Has no initializer, so until it is assigned it holds the enum default, Free. TGInApps reads
	/// it during its static initialization, so assigning it later does not change that table's
	/// preset purchases.
	/// </summary>
	public static TGBuildType BUILD_TYPE;

	public static bool SPLIT_ANDROID_BINARY = false;
	public static TGAndroidTexture ANDROID_TEXTURE = TGAndroidTexture.Android_PVRTC;
	public static TGAndroidProcessor ANDROID_PROCESSOR = TGAndroidProcessor.ARMv7;
	
	/// <summary>
	/// Also has no initializer, so it defaults to the first member, Apple_iOS.
	/// </summary>
	public static TGPlatformTarget BUILD_PLATFORM;
}
