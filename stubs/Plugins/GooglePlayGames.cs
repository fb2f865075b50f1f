// Stand-in for the Google Play Games plug-in (a sign-in service; not rebuilt). One local player
// signs in on a later frame; reported scores are kept per leaderboard and ranked. Settings
// (environment variables): PLAYGAMES_SIGN_IN=fail makes sign-in fail; PLAYGAMES_SPEND_PROBABILITY
// is the player's spend probability (0.1 when unset).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public enum CommonStatusCodes { SuccessCached = -1, Success = 0, SignInRequired = 4, NetworkError = 7, InternalError = 8, Timeout = 15 }

	public class PlayerStats
	{
		public float SpendProbability { get; internal set; }
	}
}

namespace GooglePlayGames
{
	public class PlayGamesLocalUser : ILocalUser
	{
		Texture2D avatar;

		public bool authenticated { get; internal set; }
		public string userName { get { return authenticated ? "Local Player" : string.Empty; } }
		public string id { get { return authenticated ? "player-1" : "0"; } }

		/// <summary>An 8 x 8 avatar shaded from corner to corner.</summary>
		public Texture2D image
		{
			get
			{
				if (!authenticated)
					return null;
				if (avatar == null)
				{
					avatar = new Texture2D(8, 8);
					for (int x = 0; x < 8; x++)
						for (int y = 0; y < 8; y++)
							avatar.SetPixel(x, y, new Color(x / 7f, y / 7f, 0.5f));
				}
				return avatar;
			}
		}

		public void Authenticate(Action<bool> callback)
		{
			Engine.Schedule(0.5f, () =>
			{
				authenticated = Environment.GetEnvironmentVariable("PLAYGAMES_SIGN_IN") != "fail";
				Debug.Log(authenticated ? "PlayGames: signed in as " + userName : "PlayGames: sign-in failed");
				callback(authenticated);
			});
		}

		public void GetStats(Action<CommonStatusCodes, PlayerStats> callback)
		{
			string setting = Environment.GetEnvironmentVariable("PLAYGAMES_SPEND_PROBABILITY");
			float probability = string.IsNullOrEmpty(setting) ? 0.1f : float.Parse(setting, CultureInfo.InvariantCulture);
			// The callback runs before GetStats returns; the real plug-in fetches stats from the
			// server and answers later.
			callback(authenticated ? CommonStatusCodes.Success : CommonStatusCodes.SignInRequired, new PlayerStats { SpendProbability = probability });
		}
	}

	public class PlayGamesPlatform : ISocialPlatform
	{
		class Score : IScore
		{
			public string userID { get; set; }
			public long value { get; set; }
			public string formattedValue { get { return value.ToString("N0", CultureInfo.InvariantCulture); } }
			public string leaderboardID { get; set; }
			public DateTime date { get; set; }
			public int rank { get; set; }
		}

		static PlayGamesPlatform instance;
		readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
		readonly Dictionary<string, List<Score>> boards = new Dictionary<string, List<Score>>();

		public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }

		internal static void Reset() { instance = null; }

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser { get { return user; } }

		public void SignOut()
		{
			user.authenticated = false;
			Debug.Log("PlayGames: signed out");
		}

		/// <summary>Keeps each player's best score on the board.</summary>
		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!user.authenticated)
			{
				callback(false);
				return;
			}
			if (!boards.ContainsKey(board))
				boards[board] = new List<Score>();
			Score entry = boards[board].FirstOrDefault(s => s.userID == user.id);
			if (entry == null)
				boards[board].Add(entry = new Score { userID = user.id, leaderboardID = board });
			if (score >= entry.value)
			{
				entry.value = score;
				entry.date = DateTime.UtcNow;
			}
			Debug.Log("PlayGames: score " + score + " reported to " + board);
			callback(true);
		}

		public void LoadScores(string leaderboardID, Action<IScore[]> callback)
		{
			// Answers at once with only this player's entries, ranked here; the real plug-in loads
			// the board from the server and calls back later.
			List<Score> scores = boards.ContainsKey(leaderboardID) ? boards[leaderboardID].OrderByDescending(s => s.value).ToList() : new List<Score>();
			for (int i = 0; i < scores.Count; i++)
				scores[i].rank = i + 1;
			callback(scores.ToArray());
		}

		public void ShowLeaderboardUI(string leaderboardId)
		{
			// Logs the ranks; the real plug-in opens its own leaderboard screen.
			Debug.Log("PlayGames: leaderboard " + leaderboardId);
			LoadScores(leaderboardId, scores =>
			{
				foreach (IScore s in scores)
					Debug.Log("  #" + s.rank + " " + s.userID + " " + s.formattedValue);
			});
		}
	}
}
