// Stand-in for the Unity engine's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms) and
// for the Android bridge (AndroidJavaClass/AndroidJavaObject, a device stand-in that prints each
// call and answers object-typed calls with further stand-in objects).
using System;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		static ISocialPlatform active;

		/// <summary>Until a platform is activated, a local one whose user is not signed in.</summary>
		public static ISocialPlatform Active
		{
			get { return active ?? (active = new Local()); }
			set { active = value; }
		}

		public static ILocalUser localUser { get { return Active.localUser; } }

		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }

		public static void LoadScores(string leaderboardID, Action<IScore[]> callback) { Active.LoadScores(leaderboardID, callback); }
	}

	public class AndroidJavaObject : IDisposable
	{
		protected readonly string className;

		public AndroidJavaObject(string className, params object[] args) : this(className, "new", args) { }

		internal AndroidJavaObject(string className, string call, object[] args)
		{
			this.className = className;
			if (call != null)
				Print(call, args);
		}

		protected void Print(string method, object[] args)
		{
			Console.WriteLine("AndroidJava: " + className + "." + method + "(" + string.Join(", ", (args ?? new object[] { null }).Select(a => a == null ? "null" : a.ToString())) + ")");
		}

		protected static T Result<T>(string className, string method)
		{
			if (typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject(className + "." + method, null, null);
			// Any other return type gives default(T), such as 0 or null, where Unity would return
			// the Java method's actual result.
			return default(T);
		}

		public void Call(string methodName, params object[] args) { Print(methodName, args); }

		public T Call<T>(string methodName, params object[] args)
		{
			Print(methodName, args);
			return Result<T>(className, methodName);
		}

		public T GetStatic<T>(string fieldName)
		{
			Print(fieldName, new object[0]);
			return Result<T>(className, fieldName);
		}

		public void CallStatic(string methodName, params object[] args) { Print(methodName, args); }

		public T CallStatic<T>(string methodName, params object[] args)
		{
			Print(methodName, args);
			return Result<T>(className, methodName);
		}

		/// <summary>
		/// Does nothing here, whereas Unity's Dispose releases the underlying Java reference.
		/// </summary>
		public void Dispose() { }

		public override string ToString() { return className; }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, "class", new object[0]) { }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		string userName { get; }
		string id { get; }
		Texture2D image { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IScore
	{
		string userID { get; }
		long value { get; }
		string formattedValue { get; }
		string leaderboardID { get; }
		DateTime date { get; }
		int rank { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void LoadScores(string leaderboardID, Action<IScore[]> callback);
	}

	/// <summary>The platform when none is activated: nobody signs in and nothing is kept.</summary>
	public class Local : ISocialPlatform, ILocalUser
	{
		public ILocalUser localUser { get { return this; } }
		public bool authenticated { get { return false; } }
		public string userName { get { return string.Empty; } }
		public string id { get { return "0"; } }
		public Texture2D image { get { return null; } }

		public void Authenticate(Action<bool> callback) { callback(false); }

		public void ReportScore(long score, string board, Action<bool> callback) { callback(false); }

		public void LoadScores(string leaderboardID, Action<IScore[]> callback) { callback(new IScore[0]); }
	}
}
