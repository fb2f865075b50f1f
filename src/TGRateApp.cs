/*
 * Opens a mailto link for feedback, or the store's review page for the current platform, built
 * from TGBuildConfig values. On platforms not handled by StartRateApp, nothing is opened.
 */
using UnityEngine;

public class TGRateApp : MonoBehaviour {

	void Start () {

	}

	public static void SendEmail()
	{
		string email = "review@studio.example";
		// The subject joins the product name, the platform with underscores turned into spaces,
		// the version and the build code, then escapes it; "Android_GooglePlay" becomes "Android
		// GooglePlay" before escaping.
		string subject = MyEscapeURL("[REVIEW] " + Application.productName + " - " + TGBuildConfig.BUILD_PLATFORM.ToString().Replace('_',' ') + " - " + TGBuildConfig.BUILD_VERSION + "(" + TGBuildConfig.BUILD_CODE_VERSION + ")");			
		Application.OpenURL("mailto:" + email + "?subject=" + subject);
	}

	public static string MyEscapeURL (string url)
	{
		return WWW.EscapeURL(url).Replace("+","%20");
	}

	public static void StartRateApp()
	{
				
		switch (TGBuildConfig.BUILD_PLATFORM)
		{
		case TGPlatformTarget.Apple_iOS:
			
			string appID = string.Empty;
			
			// A build type not listed here leaves appID empty, so the review link ends with "id=".
			switch (TGBuildConfig.BUILD_TYPE)
			{
			case TGBuildType.Free:
				appID = TGBuildConfig.IOS_FREE_APPID;
				break;
			case TGBuildType.Paid:	             
				appID = TGBuildConfig.IOS_PAID_APPID;
				break;
			case TGBuildType.Premium:		             
				appID = TGBuildConfig.IOS_PREMIUM_APPID;
				break;
			}
			
			Debug.Log ("StartRateApp - iOS iTunes Store");					
			Application.OpenURL("itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?pageNumber=0&sortOrdering=1&type=Purple+Software&mt=8&id&id=" + appID);
			
			break;

		case TGPlatformTarget.Apple_MacOSX:

			Debug.Log ("StartRateApp - MacOSX");
			Application.OpenURL("macappstore://userpub.itunes.apple.com/WebObjects/MZUserPublishing.woa/wa/addUserReview?&id=" + TGBuildConfig.MAC_PREMIUM_APPID);

			break;

		case TGPlatformTarget.Android_GooglePlay:
			
			Debug.Log ("StartRateApp - GooglePlay");		
			Application.OpenURL("market://details?id=" + TGBuildConfig.FULL_BUNDLE_ID);

			break;
		}

	}
}
