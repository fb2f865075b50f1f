/*
 * Keeps this canvas adjusted for the ad banner by asking TGTools.Ads to check it on start, on
 * enable and on every banner-shown event while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Canvas))]
[RequireComponent(typeof(CanvasScaler))]
public class TGCanvasResizer : MonoBehaviour
{
	private Canvas myCanvas;

	#region Unity's Methods --------------------------------------

	void Start()
	{
		OnBannerShow();
	}

	void OnEnable()
	{
		TGTools.Ads.onBannerShow += OnBannerShow;

		if (myCanvas == null)
		{
			myCanvas = GetComponent<Canvas>();
		}
		OnBannerShow();
	}

	void OnDisable()
	{
		// Ads may be null during teardown, so the unsubscribe is skipped then.
		if (TGTools.Ads != null)
		{
			TGTools.Ads.onBannerShow -= OnBannerShow;
		}
	}

	#endregion


	/// <summary>
	/// Calls when an Ad Banner is showed.
	/// </summary>
	void OnBannerShow()
	{
		if (myCanvas == null)
		{
			myCanvas = GetComponent<Canvas>();
		}

		if (myCanvas != null)
		{
			TGTools.Ads.CheckBannerDisplayed(myCanvas);
		}
	}

}
