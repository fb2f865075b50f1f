using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using System;
using GooglePlayGames.BasicApi;

public class TGSocial : MonoBehaviour {
	
	Texture2D userAvatar;
	// default avatar image
	public Texture2D appleDefaultAvatar;
	public Texture2D googleDefaultAvatar;
	
	// this means if the user or the IA should spend money
	public bool spendProbability;

	public bool userIsLoggedIn;

	public struct TGSocialUserScore {
		public string score_formatted;
		public long score_number;
		public string leaderboardID;
		public int rank;
		public string date;
	}

	public event Action<Texture2D, string> onUpdatedSocialInformation;
	
	// Use this for initialization
	void Start () {
		if (PlayerPrefs.GetInt ("TGSOCIAL_SPEND_PROBABILITY") == 1) spendProbability = true;

		#if UNITY_ANDROID || UNITY_IOS
		if (TGBuildConfig.BUILD_PLATFORM == TGPlatformTarget.Android_GooglePlay) {
			PlayGamesPlatform.Activate ();
		}
		if (TGBuildConfig.BUILD_PLATFORM == TGPlatformTarget.Android_GooglePlay ||
			TGBuildConfig.BUILD_PLATFORM == TGPlatformTarget.Apple_iOS) {
			Invoke ("Login", 1.5f);
		}
		#endif
	}

	void Login () {
		if (TGBuildConfig.BUILD_PLATFORM != TGPlatformTarget.Android_GooglePlay &&
			TGBuildConfig.BUILD_PLATFORM != TGPlatformTarget.Apple_iOS) {
			return;
		}

		if (!Social.localUser.authenticated) {
			Social.localUser.Authenticate ((bool success) => {
				if (success) {
					// get the last score
					long scoreValue = 0;
					string strScoreValue = PlayerPrefs.GetString ("LAST_SCORE_SENT");
					long.TryParse(strScoreValue, out scoreValue);
					if (scoreValue > 0) {
						ReportScore (scoreValue);
					}
					InvokeRepeating ("TryGetUserAvatar", 2, 15);
					InvokeRepeating ("TryGetUserName", 2, 15);
				}
			});	
		}
	}

	void UpdateUserStats () {
		if (TGBuildConfig.BUILD_PLATFORM != TGPlatformTarget.Android_GooglePlay &&
			TGBuildConfig.BUILD_PLATFORM != TGPlatformTarget.Apple_iOS) {
			return;
		}

		if (Social.localUser.authenticated) {
			((PlayGamesLocalUser)Social.localUser).GetStats((CommonStatusCodes result, PlayerStats stats) => {
				if (result <= CommonStatusCodes.Success){
					spendProbability = stats.SpendProbability > 0.5f;
				}
			});
		}
	}
	
	Texture2D TryGetUserAvatar (){
		if (TGBuildConfig.BUILD_PLATFORM != TGPlatformTarget.Android_GooglePlay &&
			TGBuildConfig.BUILD_PLATFORM != TGPlatformTarget.Apple_iOS) {
			return googleDefaultAvatar;
		}

		bool avatarFound = false;
		if (Social.localUser.authenticated && Social.localUser.image != null && Social.localUser.image.width > 0){
			Color firstPixel = Social.localUser.image.GetPixel (0, 0);
			for (int x = 0; x < Social.localUser.image.width; x++) {
				for (int y = 0; y < Social.localUser.image.height; y++) {
					if (Social.localUser.image.GetPixel (x, y) != firstPixel){
						avatarFound = true; 
						break;
					}
				}
				
				if (avatarFound){
					userAvatar = Social.localUser.image;
					CancelInvoke ("TryGetUserAvatar");
					break;
				}
			}
		} else {
			userAvatar = googleDefaultAvatar;
		}
		if (avatarFound && userAvatar != null) {
			UpdateUserStats ();
			userIsLoggedIn = true;
			NotifyUsernameAndAvatar (userAvatar, userName);
		}
		return userAvatar;
	}
	
	public Texture2D GetUserAvatar (){
		if (userAvatar != null) return userAvatar;
		
		return TryGetUserAvatar();
	}
	
	string userName = string.Empty;
	
	string TryGetUserName (){
		if (TGBuildConfig.BUILD_PLATFORM != TGPlatformTarget.Android_GooglePlay &&
			TGBuildConfig.BUILD_PLATFORM != TGPlatformTarget.Apple_iOS) {
			return "User";
		}

		bool foundUserName = false;
		if (Social.localUser.authenticated && Social.localUser.userName != null && Social.localUser.userName.Length > 0){
			string tmpUserName = Social.localUser.userName.Trim();
			if (tmpUserName != null && tmpUserName.Length > 0){
				userName = tmpUserName;
				foundUserName = true;
				CancelInvoke ("TryGetUserName");
			}
		} else {
			userName = "Google Play Games";
		}
		
		if (foundUserName) {
			UpdateUserStats ();
			userIsLoggedIn = true;
			NotifyUsernameAndAvatar (userAvatar, userName);
		}
		return userName;
	}
	
	public string GetUserName (){
		if (userName != null && userName.Length > 0) return userName;
		
		return TryGetUserName();
	}
	
	public void Logout () {
		#if UNITY_ANDROID || UNITY_IOS
		((PlayGamesPlatform)Social.Active).SignOut ();
		#endif
	}
	
	public void ShowLeaderboard (){
		if (TGBuildConfig.BUILD_PLATFORM != TGPlatformTarget.Android_GooglePlay &&
			TGBuildConfig.BUILD_PLATFORM != TGPlatformTarget.Apple_iOS) {
			return;
		}

		#if UNITY_ANDROID || UNITY_IOS
		PlayGamesPlatform.Instance.ShowLeaderboardUI (GetLeaderBoardID ());
		#endif
	}
	
	public void ReportScore (long score){
		if (TGBuildConfig.BUILD_PLATFORM != TGPlatformTarget.Android_GooglePlay &&
			TGBuildConfig.BUILD_PLATFORM != TGPlatformTarget.Apple_iOS) {
			return;
		}

		if (Social.localUser.authenticated) {
			Social.ReportScore (score, GetLeaderBoardID (), (bool success) => {
			});
		}

		// save the last score set... in the case the user is not logger in has not a score leaderboard yet
		string lastStrScoreValue = PlayerPrefs.GetString ("LAST_SCORE_SENT");
		if (lastStrScoreValue != score.ToString()) {
			PlayerPrefs.SetString ("LAST_SCORE_SENT", score.ToString ());
		}
	}

	string GetLeaderBoardID () {
		string leaderboardID = string.Empty;
		if (TGBuildConfig.BUILD_PLATFORM != TGPlatformTarget.Android_GooglePlay &&
			TGBuildConfig.BUILD_PLATFORM != TGPlatformTarget.Apple_iOS) {
			return leaderboardID;
		}

		if (TGBuildConfig.BUILD_PLATFORM == TGPlatformTarget.Android_GooglePlay) {
			leaderboardID = TGBuildConfig.GPLAY_LEADERBOARD;
		} else if (TGBuildConfig.BUILD_PLATFORM == TGPlatformTarget.Apple_iOS) {
			leaderboardID = TGBuildConfig.FULL_BUNDLE_ID;
		}
		return leaderboardID;
	}

	public TGSocialUserScore GetUserHighScore (){
		TGSocialUserScore tmpScore = new TGSocialUserScore ();
		tmpScore.score_formatted = "0";
		tmpScore.score_number = 0;
		tmpScore.leaderboardID = GetLeaderBoardID();
		tmpScore.date = DateTime.Now.ToString("yyyy-MM-dd\\THH:mm:ss\\Z");
		tmpScore.rank = int.MaxValue;

		if (TGBuildConfig.BUILD_PLATFORM != TGPlatformTarget.Android_GooglePlay &&
			TGBuildConfig.BUILD_PLATFORM != TGPlatformTarget.Apple_iOS) {
			return tmpScore;
		}

		if (Social.localUser.authenticated && PlayerPrefs.GetInt ("TGSOCIAL_SCORE_RANK")>0){
			tmpScore.score_formatted = PlayerPrefs.GetString ("TGSOCIAL_SCORE_FORMATTEDVALUE");
			long.TryParse(PlayerPrefs.GetString ("TGSOCIAL_SCORE_VALUE"), out tmpScore.score_number);
			tmpScore.leaderboardID = PlayerPrefs.GetString ("TGSOCIAL_SCORE_LEADERBOARD");
			tmpScore.date = PlayerPrefs.GetString ("TGSOCIAL_SCORE_DATE");
			tmpScore.rank = PlayerPrefs.GetInt ("TGSOCIAL_SCORE_RANK");
		}
		return tmpScore;
	}
	void NotifyUsernameAndAvatar (Texture2D _userAvatar, string _userName){
		if (TGBuildConfig.BUILD_PLATFORM != TGPlatformTarget.Android_GooglePlay &&
			TGBuildConfig.BUILD_PLATFORM != TGPlatformTarget.Apple_iOS) {
			return;
		}

		// notify about the new UI State
		if (onUpdatedSocialInformation != null) {
			if (_userAvatar == null) _userAvatar  =googleDefaultAvatar;

			onUpdatedSocialInformation (_userAvatar, _userName);
		}

		// get user information from this game
    	if (Social.localUser.authenticated) {
        	Social.LoadScores (GetLeaderBoardID (), (IScore[] scores) => {
             	if (scores.Length > 0) {
                 	foreach (IScore score in scores){
                     	if (score.userID == Social.localUser.id){
							PlayerPrefs.SetString ("TGSOCIAL_SCORE_FORMATTEDVALUE", score.formattedValue);
							PlayerPrefs.SetString ("TGSOCIAL_SCORE_VALUE", score.value.ToString ());
							PlayerPrefs.SetString ("TGSOCIAL_SCORE_LEADERBOARD", score.leaderboardID);
							PlayerPrefs.SetString ("TGSOCIAL_SCORE_DATE", score.date.ToString ("yyyy-MM-dd\\THH:mm:ss\\Z"));
							PlayerPrefs.SetInt ("TGSOCIAL_SCORE_RANK", score.rank);
                         	break;
                     	}
                 	}
             	}
         	});
		}
	}
}
