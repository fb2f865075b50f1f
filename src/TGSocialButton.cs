/*
 * Shows the player's avatar, name and cached leaderboard score. It fills them once in Start, fills
 * them again each time the social component raises its update event, and stops listening when
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class TGSocialButton : MonoBehaviour {
	
	public Text userName;
	public Text userScore;
	public RawImage userAvatar;
	
	void Awake () {
		gameObject.SetActive(true);
	}
	
	// Use this for initialization
	void Start () {
		userAvatar.texture = TGTools.Social.GetUserAvatar ();
		userName.text = TGTools.Social.GetUserName();
		userScore.text = string.Empty;
		
		TGTools.Social.onUpdatedSocialInformation += TGSocial_OnUpdatedSocialInformation;
	}
	
	void TGSocial_OnUpdatedSocialInformation (Texture2D uavatar, string uname){
		if (uavatar != null) userAvatar.texture = uavatar;
		if (uname != null && uname.Trim().Length > 0) userName.text = uname;
		// GetUserHighScore rebuilds the struct from PlayerPrefs on each call. It reports rank
		// int.MaxValue when the player is not signed in or no rank has been cached yet, so the
		// score line stays empty until a leaderboard load stores a rank.
		if (TGTools.Social.GetUserHighScore().score_formatted != null) {
			if (TGTools.Social.GetUserHighScore().rank != int.MaxValue) {
				userScore.text = "Score: " + TGTools.Social.GetUserHighScore ().score_formatted;
				if (TGTools.Social.GetUserHighScore ().rank != int.MaxValue)userScore.text += " #" + TGTools.Social.GetUserHighScore ().rank;
			}
		}
	}

	void OnDestroy () {
		if (TGTools.Social != null)
			TGTools.Social.onUpdatedSocialInformation -= TGSocial_OnUpdatedSocialInformation;
	}
	
	public void ShowLeaderboard (){
		// show leaderboard
		TGTools.Social.ShowLeaderboard ();
	}
}
