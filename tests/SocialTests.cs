/*
 * The tests drive rating, feedback, notifications, Play Games sign-in and recording through
 * buttons and static calls. They read results mostly from the captured log, where platform calls
 * such as OpenURL and Android Java calls appear, and from PlayerPrefs. Sign-in outcomes are set by
 * PLAYGAMES_* environment settings before engine time runs.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Rate app and feedback, local notifications, social sign-in and leaderboard, record button.</summary>
public class SocialTests
{
	[Fact]
	public void RateAppOpensTheStoreAndFeedbackAMailWithTheBuildInItsSubject()
	{
		Game.Start(1);
		Game.Click("RateApp");
		Game.Click("EmailFeedback");
		// Each expected URL ends with a newline, which pins the whole link and not just a prefix.
		// In the subject, %5B and %5D are brackets, %20 spaces, and %28 and %29 wrap the build
		// number 10514.
		Assert.True(Game.Logged("OpenURL: market://details?id=com.northwindstudio.googleplay.trucksimulator2017.free\n"));
		Assert.True(Game.Logged("OpenURL: mailto:review@studio.example?subject=%5BREVIEW%5D%20Truck%20Simulator%20Europe%202%20Free%20-%20Android%20GooglePlay%20-%201.0.5%2810514%29\n"));
	}

	[Fact]
	public void RateLinksFollowThePlatform()
	{
		Game.Start(0);
		// Three platforms are tried but only two OpenURL lines are expected, so the WebGL target
		// opens nothing.
		TGBuildConfig.BUILD_PLATFORM = TGPlatformTarget.Apple_iOS;
		TGRateApp.StartRateApp();
		TGBuildConfig.BUILD_PLATFORM = TGPlatformTarget.Apple_MacOSX;
		TGRateApp.StartRateApp();
		TGBuildConfig.BUILD_PLATFORM = TGPlatformTarget.HTML5_WebGL;
		TGRateApp.StartRateApp();
		Assert.True(Game.Logged("OpenURL: itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?pageNumber=0&sortOrdering=1&type=Purple+Software&mt=8&id&id=YOUR_IOS_FREE_APPID\n"));
		Assert.True(Game.Logged("OpenURL: macappstore://userpub.itunes.apple.com/WebObjects/MZUserPublishing.woa/wa/addUserReview?&id=YOUR_MAC_PREMIUM_APPID\n"));
		Assert.Equal(2, Game.Log.ToString().Split("OpenURL").Length - 1);
	}

	[Fact]
	public void TestNotificationCallsTheNotificationPlugin()
	{
		Game.Start(1);
		Game.Click("TestLocalNotification");
		// The whole argument list is matched, so any change in what is passed to the plugin fails
		// here.
		Assert.True(Game.Logged("AndroidJava: net.agasper.unitynotification.UnityNotificationManager.SetNotification(27, com.unity3d.player.UnityPlayerNativeActivity, 5000, Truck Simulator Europe 2 Free, Test Notification!, Test Notification!, 1, 1, 1, app_icon, notify_icon_small, 16729156)"));
		Assert.False(Game.Logged("CancelNotification"));
		Assert.Equal(1, PlayerPrefs.GetInt("WEEKLY_NOTIFICATION"));
	}

	[Fact]
	public void WeeklyReminderIsMovedAWeekOut()
	{
		Game.Start(0);
		// A saved value of 3 before time runs is expected to cancel notification 4657 and set it
		// again 604800000 ms out, which is 7 × 24 × 3600 × 1000, one week.
		PlayerPrefs.SetInt("WEEKLY_NOTIFICATION", 3);
		Engine.Run(1);
		Assert.True(Game.Logged("UnityNotificationManager.CancelNotification(4657)"));
		Assert.True(Game.Logged("UnityNotificationManager.SetNotification(4657, com.unity3d.player.UnityPlayerNativeActivity, 604800000, "));
	}

	[Fact]
	public void SignInShowsThePlayerAndTheirRankedScore()
	{
		Game.Start(0);
		// The score is saved as text before sign-in, and 1234 is expected back formatted as
		// "1,234" with rank 1.
		PlayerPrefs.SetString("LAST_SCORE_SENT", "1234");
		Engine.Run(5);
		Assert.True(TGTools.Social.userIsLoggedIn);
		Assert.False(TGTools.Social.spendProbability);
		Assert.Equal("Local Player", Game.Text("SocialButton/UserName"));
		Assert.Same(Social.localUser.image, Game.Node("UserAvatar").GetComponent<RawImage>().texture);
		Assert.Equal("Score: 1,234 #1", Game.Text("SocialButton/UserScore"));
		Assert.Equal(1234, TGTools.Social.GetUserHighScore().score_number);

		Game.Click("SocialButton");
		Assert.True(Game.Logged("PlayGames: leaderboard YOUR_GPLAY_LEADERBOARD_ID\n  #1 player-1 1,234"));
		TGTools.Social.Logout();
		Assert.False(Social.localUser.authenticated);
	}

	[Fact]
	public void FailedSignInKeepsTheDefaultsAndStillSavesTheScore()
	{
		Game.Start(0, "PLAYGAMES_SIGN_IN=fail");
		// A saved spend flag of 1 is expected to survive a failed sign-in, while the name and
		// avatar keep their defaults.
		PlayerPrefs.SetInt("TGSOCIAL_SPEND_PROBABILITY", 1);
		Engine.Run(5);
		Assert.False(TGTools.Social.userIsLoggedIn);
		Assert.True(TGTools.Social.spendProbability);
		Assert.Equal("Google Play Games", Game.Text("SocialButton/UserName"));
		Assert.Same(TGTools.Social.googleDefaultAvatar, Game.Node("UserAvatar").GetComponent<RawImage>().texture);
		// Without sign-in the score is still stored as text, and the high score falls back to rank
		// int.MaxValue with "0" as its text.
		TGTools.Social.ReportScore(99);
		Assert.Equal("99", PlayerPrefs.GetString("LAST_SCORE_SENT"));
		Assert.Equal(int.MaxValue, TGTools.Social.GetUserHighScore().rank);
		Assert.Equal("0", TGTools.Social.GetUserHighScore().score_formatted);
	}

	[Fact]
	public void AnAvatarOfOneColourIsNotThePlayersPicture()
	{
		// The signed-in avatar is painted all white, and within two seconds the default avatar is
		// expected in its place. Once a black pixel at (3,3) breaks the single colour, 15 seconds
		// bring the real picture back.
		Game.Start(3);
		Texture2D image = Social.localUser.image;
		for (int x = 0; x < image.width; x++)
			for (int y = 0; y < image.height; y++)
				image.SetPixel(x, y, Color.white);
		Engine.Run(2);
		Assert.Same(TGTools.Social.googleDefaultAvatar, Game.Node("UserAvatar").GetComponent<RawImage>().texture);

		image.SetPixel(3, 3, Color.black);
		Engine.Run(15);
		Assert.Same(image, Game.Node("UserAvatar").GetComponent<RawImage>().texture);
	}

	[Fact]
	public void RecordButtonHidesOrDisablesItselfSinceRecordingIsUnavailable()
	{
		Game.Start(1);
		// With recording unavailable, the scene's record button is expected hidden and the test
		// button to start nothing.
		Assert.False(Game.Shown("RecordButton"));
		Game.Click("TestRecordGameplay");
		Assert.False(TGTools.RecordGameplay.IsRecording());
		Assert.False(Game.Shown("RecGamePlayCanvas"));
		Assert.True(Game.Shown("BannerCanvas"));
		Game.Click("TestReloadScene");
		Engine.Run(5);
		Assert.True(TGTools.Social.userIsLoggedIn);
		Assert.Equal(0, Engine.errorCount);

		// A second record button is built inactive and set to disable itself when recording is
		// unsupported, then activated. It must stay active but leave both the Button and itself
		// disabled.
		GameObject other = new GameObject("DisabledRecordButton");
		other.SetActive(false);
		Button button = other.AddComponent<Button>();
		TGRecGamePlayButton record = other.AddComponent<TGRecGamePlayButton>();
		record.ifRecodingNotSupported = TGRecGamePlayButton.ButtonStyle.DISABLE_BUTTON;
		other.SetActive(true);
		Assert.True(other.activeSelf);
		Assert.False(button.interactable || record.enabled);
	}
}
