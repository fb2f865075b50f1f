/*
 * Runs a test scene for the shared services. Public methods are button handlers that reach ads,
 * billing, notifications, recording, rating and scene reload through TGTools. Start builds the
 * in-app list and subscribes to the rewarded-ad and menu-selection events, and OnDestroy removes
 * those subscriptions.
 */
using UnityEngine;
using UnityEngine.UI;

public class TGToolsTest : MonoBehaviour {

	public Text rewardText;

	// inapp purchases
	public GameObject InAppPurchaseScrollContent;
	public RectTransform canvasMainRectTransform;
	public Canvas gameCanvas;

	public GameObject cube;

	public GameObject menuItemButtonPrefab;
	public UIBitmapFont selectedFont;

	// Use this for initialization
	void Start () {
		if (rewardText != null)
			rewardText.text = string.Empty;
		
		// add in apps
		AddInApps ();

		TGTools.Ads.onRewardedCompleted += RewardedCompleted;
		TGMenuItemButton.onMenuItemSelected += MenuItemSelected;

	}

	void OnDestroy (){
		// The rewarded handler is removed only when both Ads and Billing resolve, while the static
		// menu event is removed unconditionally.
		if (TGTools.Ads != null && TGTools.Billing != null) {
			TGTools.Ads.onRewardedCompleted -= RewardedCompleted;
		}
		TGMenuItemButton.onMenuItemSelected -= MenuItemSelected;
	}

	// Test gameplay recording
	public void TestRecordGameplay(){
		TGTools.RecordGameplay.ShowRecGamePlay (TGRecGamePlay.TGRecGamePlayPosition.TOP_LEFT);
	}

	public void TestReloadScene (){
		TGTools.LoadScene("TGToolsTestScene");
	}


	public void TestLocalNotification (){
		//by seconds
		TGTools.LocalNotification.SendNotification (27, 5, "Test Notification!");
	}

	public void TestMoreGames (){
		TGMoreGames.ShowMoreGames ();
	}

	public void TestHideAds (){
		TGTools.Ads.HideBanner ();
	}

	public void TestShowBanner (){
		TGTools.Ads.ShowBanner ();
	}

	public void TestShowInterstitial (){
		TGTools.Ads.ShowInterstitial ();
	}

	public void TestShowRewarded (){
		if (rewardText != null)
			rewardText.text = string.Empty;
	
		TGTools.Ads.ShowRewarded ();
	}

	public void TestShowDashboard (){
		TGTools.Ads.ShowDashboard ();
	}

	public void MenuItemSelected (string bundle){
		if (selectedFont != null) {
			selectedFont.text = "InApp Selected: " + bundle;
		}
	}

	public void RewardedCompleted (){
		if (rewardText != null)
			rewardText.text = "Completed";
	}

	/// <summary>
	/// Creates one button per entry in TGInApps.INAPPS under the scroll content, each linked to the
	/// single TGMenuBuyButton found in the scene. A button is marked selected only when it is the
	/// content's only child right after parenting, so if the content already had children none is
	/// marked.
	/// </summary>
	public void AddInApps (){
		TGMenuBuyButton buybutton = FindObjectOfType<TGMenuBuyButton> ();

		// test inapps
		foreach (TGInAppPurchase iap in TGInApps.INAPPS) {
			GameObject go = Instantiate (menuItemButtonPrefab);	
			go.name = iap.bundle;
			go.GetComponent<TGMenuItemButton> ().menuBuyButton = buybutton;	
			go.transform.SetParent (InAppPurchaseScrollContent.transform, false);

			if (InAppPurchaseScrollContent.transform.childCount == 1)
				go.GetComponent<TGMenuItemButton> ().selected = true;

		}
	}

	public void RestorePurchases (){
		TGTools.Billing.RestorePurchases ();
	}
	
	public void Update (){
		// Turns at 50 degrees per second of scaled time, so the cube stops while PauseGame holds
		// timeScale at 0.
		cube.transform.RotateAround(cube.transform.position, Vector3.up, Time.deltaTime * 50);
	}

	public void RateApp (){
		TGRateApp.StartRateApp ();
	}
	public void EmailFeedback (){
		TGRateApp.SendEmail ();
	}
	void OnApplicationFocus(bool hasFocus) {
	}
	
	void OnApplicationPause(bool pauseStatus) {
	}

}
