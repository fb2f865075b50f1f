/*
 * Keeps one persistent object holding the ad, billing, notification, recording and social
 * components, and exposes them through static properties that go through Instance. Instance finds
 * an existing object or instantiates the TGTools prefab from Resources. Awake destroys any later
 * copy, keeps the first across scene loads, sets the frame rate and hooks scene loads so the
 * banner shows. It also pauses time and audio and tracks a frame time that ignores timeScale.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TGTools : MonoBehaviour
{
	public bool resetPlayerPrefsOnDebugMode;

	static float oldTimeScale = 1;
	#region PUBLICTYPE
	public TGAds _Ads;
	public TGBilling _Billing;
	public TGLocalNotification _LocalNotification;
	public TGRecGamePlay _RecordGameplay;
	public TGSocial _Social;
	#endregion

	#region PUBLICVAR
	public static TGAds Ads {get{return Instance._Ads;}}

	public static TGBilling Billing {get{return Instance._Billing;}}

	public static TGLocalNotification LocalNotification {
		get {
			return Instance._LocalNotification;
		}
	}

	public static TGRecGamePlay RecordGameplay {
		get {
			return Instance._RecordGameplay;
		}
	}

	public static TGSocial Social {get{return Instance._Social;}}
	#endregion

	static TGTools _Instance;
	/// <summary>
	/// Resolves lazily on first use, so a service property read before this object's Awake still
	/// returns the object found or created here. The loaded prefab must carry a TGTools component.
	/// </summary>
	public static TGTools Instance {
		get {
			if (_Instance == null) {
				TGTools tg = FindObjectOfType<TGTools>();
				if (tg == null)
				{
					GameObject tgGO = Instantiate(Resources.Load<GameObject>("TGTools"));
					_Instance = tgGO.GetComponent<TGTools>();
				}
				else
				{
					_Instance = tg;
				}
				_Instance.name = "TGTools";
			}
			return _Instance;
		}
	}

	void OnNewSceneLoaded (Scene sceneLoaded, LoadSceneMode sceneLoadedMode) {

		// clean memory
		System.GC.Collect ();

		// do not show banner on loading screen
		if (sceneLoaded.name == "LoadingScene"){
			return;
		}

		Ads.ShowBanner ();
	}

	public static void LoadScene (string newScene){
		TGLoadingScene.nextSceneName = newScene;
		TGLoadingScene.showFeaturedGame = true;
		SceneManager.LoadScene ("LoadingScene");
	}

	// check for platform to set targetFramerate
	public static bool isMobilePlatform (){
		switch (TGBuildConfig.BUILD_PLATFORM){
			case TGPlatformTarget.Android_GooglePlay:
			case TGPlatformTarget.Android_Amazon:
			case TGPlatformTarget.Android_BlackBerry:
			case TGPlatformTarget.Apple_iOS:
			case TGPlatformTarget.Windows_Store:{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A saved scale of zero is never stored, so pausing twice keeps the first saved value, and
	/// resuming falls back to 1 if the saved value is zero. Example: at timeScale 0.5, pausing
	/// saves 0.5 and sets 0, and resuming restores 0.5.
	/// </summary>
	public static void PauseGame (bool pause){
		MuteAudio (pause);
		if (pause) {
			if (!Mathf.Approximately(Time.timeScale, 0)){
				oldTimeScale = Time.timeScale;
			}
			Time.timeScale = 0;
		} else {
			if (Mathf.Approximately (oldTimeScale, 0))
				oldTimeScale = 1;
			Time.timeScale = oldTimeScale;
		}
	}
	public static void MuteAudio (bool mute){
		AudioListener.pause = mute;
	}

	void Awake ()
	{
		if (_Instance != null && _Instance != this) {
			Destroy(gameObject);
			return;
		}
		
		_Instance = this;

		if (Debug.isDebugBuild && resetPlayerPrefsOnDebugMode) {
			PlayerPrefs.Save ();
			PlayerPrefs.DeleteAll ();
			PlayerPrefs.Save ();

			// clean cache
			Caching.CleanCache ();
		}

		DontDestroyOnLoad (gameObject);

		Application.targetFrameRate = TGTools.isMobilePlatform () ? 30 : 60;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// monitor new scene loaded
		SceneManager.sceneLoaded += OnNewSceneLoaded;

		lastFrameTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Measured in real time, so realDeltaTime keeps advancing while PauseGame holds timeScale at
	/// 0.
	/// </summary>
	void Update () {
		realDeltaTime = Time.realtimeSinceStartup - lastFrameTime;
		lastFrameTime = Time.realtimeSinceStartup;
	}

	public static float realDeltaTime;
	static float lastFrameTime;
}
