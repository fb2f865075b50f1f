// Stand-in for the Heyzap ads SDK (an ad service; not rebuilt). A fetched ad can be shown once;
// shown ads report to their listener on later frames of real (unscaled) time. Settings
// (environment variables): HEYZAP_FILL=0 turns fill off (no network ads, banners report "error");
// HEYZAP_VIDEO=incomplete makes rewarded videos end unwatched.
using System;
using UnityEngine;

namespace Heyzap
{
	internal static class HZAds
	{
		internal static bool bannerShowing, interstitialFetched, incentivizedFetched;

		internal static bool fill { get { return Environment.GetEnvironmentVariable("HEYZAP_FILL") != "0"; } }

		internal static void Reset() { bannerShowing = interstitialFetched = incentivizedFetched = false; }

		/// <summary>Sends the ad's states to its listener over the next frames, as a video plays.</summary>
		internal static void Play(string what, Action<string> report, params string[] finalStates)
		{
			Console.WriteLine("Heyzap: " + what);
			Engine.Schedule(0, () => report("show"));
			Engine.Schedule(0, () => report("audio_starting"));
			Engine.Schedule(2, () => report("audio_finished"));
			foreach (string state in finalStates)
				Engine.Schedule(2, () => report(state));
		}
	}

	public static class HeyzapAds
	{
		/// <summary>
		/// Both arguments are ignored; the real SDK starts with the publisher ID and options.
		/// </summary>
		public static void Start(string publisherID, int options) { Console.WriteLine("Heyzap: started"); }

		/// <summary>
		/// Empty in this stub; the real call turns on the SDK's debug logging.
		/// </summary>
		public static void ShowDebugLogs() { }

		public static void ShowThirdPartyDebugLogs() { }

		public static void ShowMediationTestSuite() { Console.WriteLine("Heyzap: mediation test suite opened"); }
	}

	public class HZBannerShowOptions
	{
		public string Position = "bottom";
	}

	public static class HZBannerAd
	{
		public delegate void AdDisplayListener(string state, string tag);

		static AdDisplayListener listener;

		/// <summary>A filled banner is 1080 x 150 screen pixels.</summary>
		public static void ShowWithOptions(HZBannerShowOptions showOptions)
		{
			bool filled = HZAds.fill;
			HZAds.bannerShowing = filled;
			Console.WriteLine(filled ? "Heyzap: banner shown at the " + (showOptions == null ? "bottom" : showOptions.Position) : "Heyzap: no banner fill");
			Engine.Schedule(0, () => { if (listener != null) listener(filled ? "loaded" : "error", "default"); });
		}

		public static void Hide()
		{
			if (HZAds.bannerShowing)
				Console.WriteLine("Heyzap: banner hidden");
			HZAds.bannerShowing = false;
		}

		public static bool GetCurrentBannerDimensions(out Rect banner)
		{
			banner = HZAds.bannerShowing ? new Rect(0, 0, Screen.width, 150) : new Rect(0, 0, 0, 0);
			return HZAds.bannerShowing;
		}

		public static void SetDisplayListener(AdDisplayListener displayListener) { listener = displayListener; }
	}

	public static class HZVideoAd
	{
		public delegate void AdDisplayListener(string state, string tag);

		/// <summary>
		/// The listener is dropped, so video ads report nothing here; the real SDK keeps it for
		/// video ad events.
		/// </summary>
		public static void SetDisplayListener(AdDisplayListener displayListener) { }
	}

	public static class HZInterstitialAd
	{
		public delegate void AdDisplayListener(string state, string tag);

		static AdDisplayListener listener;

		public static void Fetch() { HZAds.interstitialFetched = HZAds.fill; }

		public static bool IsAvailable() { return HZAds.interstitialFetched; }

		public static void Show()
		{
			if (!HZAds.interstitialFetched)
				return;
			HZAds.interstitialFetched = false;
			HZAds.Play("interstitial shown", state => { if (listener != null) listener(state, "default"); });
		}

		public static void SetDisplayListener(AdDisplayListener displayListener) { listener = displayListener; }
	}

	public static class HZIncentivizedAd
	{
		public delegate void AdDisplayListener(string state, string tag);

		static AdDisplayListener listener;

		public static void Fetch() { HZAds.incentivizedFetched = HZAds.fill; }

		public static bool IsAvailable() { return HZAds.incentivizedFetched; }

		public static void Show()
		{
			if (!HZAds.incentivizedFetched)
				return;
			HZAds.incentivizedFetched = false;
			bool complete = Environment.GetEnvironmentVariable("HEYZAP_VIDEO") != "incomplete";
			HZAds.Play("rewarded video playing", state => { if (listener != null) listener(state, "default"); },
				complete ? "incentivized_result_complete" : "incentivized_result_incomplete");
		}

		public static void SetDisplayListener(AdDisplayListener displayListener) { listener = displayListener; }
	}
}
