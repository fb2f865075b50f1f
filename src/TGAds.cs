/*
 * Drives Heyzap ads for free builds: a top banner, interstitials and rewarded videos, plus the
 * game's own fallback banner and a remove-ads offer. Start starts the SDK, registers the ad
 * listeners and fetches ads. The flags backFillBanner, networkBanner and bannersIsHidden are
 * shared state: listeners and Show/Hide calls set them, then UpdateBannerCanvas maps them to the
 * overlay objects. A finished rewarded video either fires onRewardedCompleted or, when it came
 * from the remove-ads offer, stores a timestamp that CheckAdsTimeout uses to keep banners and
 * interstitials off for bannerTimeOutSeconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using Heyzap;

public class TGAds : MonoBehaviour
{
	public event Action onRewardedCompleted;
	public event Action onBannerShow;
	
	public Button watchVideo;
	public RectTransform bannerBackground;
	public Button bannerImageButton;
	public Image bannerImage;

	public GameObject backFillThetis;
	public GameObject closeAdsButton;
	public GameObject bannerCanvas;
	public Canvas interstitialCanvas;
	public Canvas removeAdsCanvas;

	public Text removeAdsPriceText;

	private bool removeAdsRewarded = false;
	
	public int bannerTimeOutSeconds = 1800;
	private bool backFillBanner = false;
	private bool networkBanner = false;
	
	private float bannerCanvasScale = 1f;
	private HZBannerShowOptions showOptions;
	bool bannersIsHidden = false;
	private float bannerTimeOut = 3f;
	private float countTimeout = 0f;
	private Rect newRectBanner;
	private float dt = 0f;
	
	private float oldBannerHeight = -1;
	private Coroutine bannerSizeCheck;

	void Start()
	{
		if(Debug.isDebugBuild)
		{
			HeyzapAds.ShowDebugLogs();
			HeyzapAds.ShowThirdPartyDebugLogs();
		}
		// Writes "0" on every launch, so a remove-ads window earned in an earlier session does not
		// carry over.
		PlayerPrefs.SetString( "REMOVE_ADS_TIMEOUT", "0" );

		HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", 1);

		SetMediationListener();
		FetchHZIncentivizedAd();
		FetchHZInterstitialAd();
		
		if(TGBuildConfig.BUILD_TYPE == TGBuildType.Free && PlayerPrefs.GetInt ("PURCHASED_REMOVE_ADS") == 0)
		{
			showOptions = new HZBannerShowOptions();
			showOptions.Position = "top";
			backFillBanner = true;
			// Starts in fallback mode so the game's own banner shows until the network reports a
			// loaded banner.
			UpdateBannerCanvas();
			LoadAdFromSavedJPG();
			
			TGTools.Billing.onPurchasedInApp += InAppPurchased;
			TGTools.Billing.onReceivedInApps += UpdateInAppText;
		}
	}
	
	
	
	public void LoadAdFromSavedJPG()
	{
		string path = Application.persistentDataPath;
		string fullPath = path + "/Featured-BANNER.jpg";
		
		if (File.Exists(fullPath))
		{
			byte[] texBytes = File.ReadAllBytes(fullPath);
			if (texBytes != null && texBytes.Length > 0)
			{
				
				// The texture starts at the current sprite's size; LoadImage then resizes it to
				// the decoded JPG.
				Texture2D tex = new Texture2D(bannerImage.sprite.texture.width, bannerImage.sprite.texture.height, TextureFormat.RGB24, true);
				tex.LoadImage(texBytes);
				
				bannerImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 1f));
				bannerImage.color = Color.white;
			}
		}
	}

	/// <summary>
	/// Child 0 of the canvas is treated as the content area that must move out from under the
	/// banner. World-space canvases are skipped because the banner overlays the screen.
	/// </summary>
	public void CheckBannerDisplayed(Canvas canvas)
	{

		if(canvas.renderMode == RenderMode.WorldSpace)
		{
			return;
		}
		
		RectTransform _rect = canvas.transform.GetChild(0).GetComponent<RectTransform>();
		
		if(_rect == null)
		{
			Debug.LogError("[CANVAS SETUP ERROR] : o filho ("+canvas.transform.GetChild(0).name+") do canvas ("+canvas.name+") não possui um RectTransform!");
			return;
		}

		GetBannerSizeAndUpdateRectTransform(canvas, ref _rect);
	}

	/// <summary>
	/// Converts the banner's pixel height to canvas units (pixels / scaleFactor) and sets the
	/// content's top offset to minus that value. For a 100 px network banner at scale 2 the offset
	/// is -50. A banner height reported by the SDK switches the mode to network. Otherwise fallback
	/// mode uses a fixed 64 px. With neither mode active the offset is reset to 0.
	/// </summary>
	bool GetBannerSizeAndUpdateRectTransform(Canvas _canvas, ref RectTransform _rect)
	{
		Rect _rectBanner;
		bool _getBannerDimension = HZBannerAd.GetCurrentBannerDimensions(out _rectBanner);
		
		float offsetMaxY = 0f;
		
		if(!backFillBanner && !networkBanner)
		{
			_rect.offsetMax = new Vector2(0, 0);
		}
		else
		{
			if(_getBannerDimension && _rectBanner.height > 0)
			{
				offsetMaxY = _rectBanner.height;
				backFillBanner = false;
				networkBanner = true;
			}
			else if(backFillBanner)
			{
				offsetMaxY = 64;

				// bannerCanvasScale is only updated here; CheckBannerSize divides by it and falls
				// back to 1 until this runs.
				bannerCanvasScale = _canvas.scaleFactor;
				bannerBackground.offsetMax = new Vector2(0,  offsetMaxY / bannerCanvasScale);
				networkBanner = false;
				
			}
			
			_rect.offsetMax = new Vector2(0, -(offsetMaxY / _canvas.scaleFactor));
		}

		UpdateBannerCanvas();
		
		return _getBannerDimension;
	}


	private void FetchHZInterstitialAd()
	{
		if(TGBuildConfig.BUILD_TYPE == TGBuildType.Free)
			HZInterstitialAd.Fetch();
	}

	private void FetchHZIncentivizedAd()
	{
		if(TGBuildConfig.BUILD_TYPE == TGBuildType.Free)
			HZIncentivizedAd.Fetch();
	}

	public void ShowDashboard()
	{
		if(Debug.isDebugBuild)
			HeyzapAds.ShowMediationTestSuite();
	}

	public void ShowBanner()
	{
		if(TGBuildConfig.BUILD_TYPE == TGBuildType.Free &&
		   PlayerPrefs.GetInt( "PURCHASED_REMOVE_ADS" ) == 0 && CheckAdsTimeout() && !TGTools.RecordGameplay.IsRecording())
		{
			if(!networkBanner)
				backFillBanner = true;
			
			bannersIsHidden = false;
			HZBannerAd.ShowWithOptions(showOptions);
			UpdateBannerCanvas();

			if(onBannerShow != null)
				onBannerShow();
		}
	}

	public void AdsPauseGame(bool pause)
	{
		TGTools.PauseGame(pause);
	}


	/// <summary>
	/// Returns true only when a network interstitial was shown. If none is available, the game's
	/// own interstitialCanvas is shown instead, but the remove-ads offer still appears one second
	/// later in both cases.
	/// </summary>
	public bool ShowInterstitial()
	{

		// When this flag is set, interstitials are skipped entirely.
		if(TGTools.Social.spendProbability)
			return false;

		if(TGBuildConfig.BUILD_TYPE == TGBuildType.Free &&
		   PlayerPrefs.GetInt( "PURCHASED_REMOVE_ADS" ) == 0 && CheckAdsTimeout() && !TGTools.RecordGameplay.IsRecording())
		{
			bool _available = HZInterstitialAd.IsAvailable();
			
			if(_available)
			{
				HZInterstitialAd.Show();				
			}
			else
			{
				HideBanner();
				interstitialCanvas.gameObject.SetActive(true);
			}
			
			Invoke("InterstitialDisplayed", 1f);
			// Cancelling first keeps at most one refetch pending, so calls made close together
			// don't queue several fetches.
			CancelInvoke("FetchHZInterstitialAd");
			Invoke("FetchHZInterstitialAd", 40f);
			
			return _available;
		}
		return false;
	}

	public bool InterstitialAvailable()
	{
		return HZInterstitialAd.IsAvailable();
		
	}
	
	public bool RewardedAvailable()
	{
		return HZIncentivizedAd.IsAvailable();
		
	}

	public bool ShowRewarded()
	{
		// Clears the remove-ads marker so a plain rewarded view fires onRewardedCompleted.
		// Start30minRewarded sets the flag again after this call.
		removeAdsRewarded = false;
		
		bool _available = HZIncentivizedAd.IsAvailable();
		
		if(_available)
		{
			HZIncentivizedAd.Show();
		}
		
		CancelInvoke("FetchHZIncentivizedAd");
		Invoke("FetchHZIncentivizedAd", 40f);
		
		return _available;
	}

	public void HideBanner()
	{
		backFillBanner = false;
		networkBanner = false;
		HZBannerAd.Hide();
		UpdateBannerCanvas();
		// Set after UpdateBannerCanvas. If the banner was visible, that call leaves the overlay
		// objects as they were. The next UpdateBannerCanvas call turns them all off.
		bannersIsHidden = true;

		if(onBannerShow != null)
			onBannerShow();
	}

	
	private void SetMediationListener()
	{

		HZBannerAd.AdDisplayListener BannerListener = (string adState, string adTag) => {
			
			// A network banner replaces the fallback. Its height may arrive late, so any earlier
			// size poll is restarted.
			if( adState == "loaded" )
			{
				backFillBanner = false;
				networkBanner = true;
				UpdateBannerCanvas();

				if(bannerSizeCheck != null)
					StopCoroutine(bannerSizeCheck);
				bannerSizeCheck = StartCoroutine(CheckBannerSize());
			}

			if ( adState == "error" )
			{
				// On error the game falls back to its own banner. Listeners are told so they can
				// re-layout.
				backFillBanner = true;
				networkBanner = false;
				UpdateBannerCanvas();

				if(onBannerShow != null)
					onBannerShow();

			}

		};
		HZBannerAd.SetDisplayListener( BannerListener );


		HZVideoAd.AdDisplayListener VideoListener = (string adState, string adTag) => {
			
			if (adState.Equals("audio_starting") )
			{
				TGTools.MuteAudio(true);
			}
			if (adState.Equals("audio_finished") )
			{
				TGTools.MuteAudio(false);
			}
			
		};
		
		HZVideoAd.SetDisplayListener( VideoListener );
		
		
		HZInterstitialAd.AdDisplayListener InterstitialListener = (string adState, string adTag) => {
			
			if (adState.Equals("audio_starting") )
			{
				TGTools.MuteAudio(true);
			}
			if (adState.Equals("audio_finished") )
			{
				TGTools.MuteAudio(false);
			}
			
		};
		
		HZInterstitialAd.SetDisplayListener( InterstitialListener );

		//Rewarded
		HZIncentivizedAd.AdDisplayListener IncentListener = (string adState, string adTag) => {
			
			if (adState.Equals("show") )
			{
				TGTools.PauseGame(true);
			}
			if (adState.Equals("incentivized_result_complete") )
			{
				// removeAdsRewarded marks a view that came from the remove-ads offer. That view
				// starts the ad-free window instead of granting the normal reward.
				if(!removeAdsRewarded)
				{
					if(onRewardedCompleted != null)
						onRewardedCompleted();
				}
				else
				{
					TimeOutRewardedComplete();
				}
				// Both result states unpause, so the pause set on "show" is always undone when a
				// result arrives.
				TGTools.PauseGame(false);
			}
			if (adState.Equals("incentivized_result_incomplete") )
			{
				removeAdsRewarded = false;
				TGTools.PauseGame(false);
			}

			
		};
		HZIncentivizedAd.SetDisplayListener( IncentListener );
		
	}


	public void OpenBackFillBanner()
	{
		string moreGamesConfigText = PlayerPrefs.GetString("TGMOREGAMES_CONFIG");
		
		// The URL opened is the first line of the stored config. If that line is empty, the banner
		// button is disabled.
		if(moreGamesConfigText != null && moreGamesConfigText.Length > 0)
		{
			
			string[] lines = moreGamesConfigText.Split('\n');
			
			string backFillBannerURL = string.Empty;
			if(lines != null && lines.Length > 0)
			{
				backFillBannerURL = lines[0].Trim();
			}
			
			if(backFillBannerURL == null || backFillBannerURL.Length == 0)
			{
				bannerImageButton.enabled = false;
			}
			else
				Application.OpenURL(backFillBannerURL);
		}
		
	}

	/// <summary>
	/// Polls the SDK until it reports a height other than zero and other than the last applied
	/// height, or until about bannerTimeOut (3 s) of real time has passed. Each wait lasts five
	/// frames' worth of unscaled time. At 60 fps that is about 0.083 s, so roughly 36 polls happen
	/// before timing out. The last reading is applied either way.
	/// </summary>
	private IEnumerator CheckBannerSize()
	{
		countTimeout = 0;

		HZBannerAd.GetCurrentBannerDimensions(out newRectBanner);

		while(newRectBanner.height == 0 || newRectBanner.height == oldBannerHeight)
		{
		
			dt = Time.unscaledDeltaTime * 5;
			HZBannerAd.GetCurrentBannerDimensions(out newRectBanner);
		

			countTimeout += dt;

			yield return new WaitForSecondsRealtime(dt);

			if(countTimeout > bannerTimeOut)
				break;

		}

		oldBannerHeight = newRectBanner.height;

		bannerBackground.offsetMax = new Vector2(0,  oldBannerHeight / bannerCanvasScale);

		if(onBannerShow != null)
			onBannerShow();

		UpdateBannerCanvas();

		yield return null; 
	}

	public void InterstitialDisplayed()
	{
		HideBanner();
		watchVideo.interactable = RewardedAvailable();
		removeAdsCanvas.gameObject.SetActive(true);
		TGTools.PauseGame(true);
	}

	/// <summary>
	/// Hidden turns everything off. Network mode shows only the close button. Fallback mode alone
	/// shows both the fallback art and the close button. The canvas stays active while either of
	/// them is active.
	/// </summary>
	void UpdateBannerCanvas()
	{
		if(bannersIsHidden)
		{
			backFillThetis.SetActive(false);
			closeAdsButton.SetActive(false);
			bannerCanvas.gameObject.SetActive(false);
		}
		else
		{
			
			backFillThetis.SetActive(!networkBanner && backFillBanner);
			closeAdsButton.SetActive(networkBanner || backFillBanner);
			
			bannerCanvas.gameObject.SetActive(backFillThetis.activeSelf || closeAdsButton.activeSelf);
		}
	}

	void UpdateInAppText()
	{
		foreach(TGInAppPurchase inapp in TGInApps.INAPPS)
		{
			// If several entries match, the last one's price wins.
			if(inapp.bundle == "premiumclub")
				removeAdsPriceText.text = inapp.priceText;
		}
	}

	public void InAppPurchased(string bundle)
	{
		if(bundle == "premiumclub")
		{
			HideBanner();
			removeAdsCanvas.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// The flag must be set after ShowRewarded, which resets it to false. The listener reads it
	/// when the video completes.
	/// </summary>
	public void Start30minRewarded()
	{
		removeAdsCanvas.gameObject.SetActive(false);
		ShowRewarded();
		removeAdsRewarded = true; 
	}

	/// <summary>
	/// Returns true once more than bannerTimeOutSeconds have passed since the stored time. A stored
	/// "0" maps to the earliest file time, so ads are allowed. Example: 1000 s after a rewarded
	/// view, 1000 ≤ 1800 gives false.
	/// </summary>
	bool CheckAdsTimeout()
	{
		
		DateTime timeOut = DateTime.FromFileTimeUtc( long.Parse( PlayerPrefs.GetString( "REMOVE_ADS_TIMEOUT", "0" ) ) );
		
		var delta = DateTime.UtcNow - timeOut;
		
		double timeElapsedSeconds = delta.TotalSeconds;
		
		if( timeElapsedSeconds > bannerTimeOutSeconds)
		{
			return true;
		}
		else
		{
			return false;
		}
		
		
	}

	void TimeOutRewardedComplete()
	{		
		PlayerPrefs.SetString( "REMOVE_ADS_TIMEOUT", DateTime.Now.ToFileTimeUtc().ToString() );
		PlayerPrefs.Save();
		
		// Scheduled one second past the window so CheckAdsTimeout already passes when the banner
		// is shown again.
		Invoke("ShowBanner", bannerTimeOutSeconds+1);
		
		removeAdsCanvas.gameObject.SetActive(false);
		removeAdsRewarded = false;
		HideBanner();
	}

}
