using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;

public class TGLoadingScene : MonoBehaviour
{
	public UIBitmapFont percentage;
	public Image		imageBar;
	public Image		featuredGame;
	/// <summary>
	/// Static values set by the caller before this scene loads. nextSceneName is cleared once used.
	/// </summary>
	public static bool	showFeaturedGame = false;
	public UIBitmapFont versionText;
	public static string nextSceneName = string.Empty;

	private bool		loadingStarted = false;
	private int			overallQuality = 0;
	public string		buttonURL = string.Empty;

	#region Unity's Methods

	private void Awake()
	{
  		TGTools.Ads.HideBanner();
		
		try
		{
			CheckAutoQuality();

			// With no target scene named, the featured game is never shown.
			if ((nextSceneName == null) || (nextSceneName.Trim().Length == 0))
			{
				showFeaturedGame = false;
			}
		}
		catch (System.Exception ex)
		{
			Debug.LogError("TGLoadingScene: " + ex.Message);
			// Any failure in auto quality falls back to level 3, which must exist in the quality
			// settings.
			QualitySettings.SetQualityLevel(3, true);
		}
	}

	public void Start()
	{
		// Start is public and can be called again. The flag keeps a second load from starting.
		if (loadingStarted)
		{
			return;
		}

		loadingStarted = true;

		percentage.text = "0%";
		imageBar.fillAmount = 0;
		versionText.text = "V" + TGBuildConfig.BUILD_VERSION + " (" + TGBuildConfig.BUILD_CODE_VERSION + ") Q" + QualitySettings.GetQualityLevel();

		featuredGame.gameObject.SetActive(showFeaturedGame);
		if (showFeaturedGame)
		{
			// carrega as informações das imagens e urls dos JOGOS
			string moreGamesConfigurations = PlayerPrefs.GetString("TGMOREGAMES_CONFIG");
			if ((moreGamesConfigurations != null) && (moreGamesConfigurations.Length > 0))
			{
				string[] row = moreGamesConfigurations.Split('\n');
				if ((row != null) && (row.Length > 0))
				{
					// Only the first line of the stored config is used, as the featured URL.
					buttonURL = row[0].Trim();
				}

				if ((buttonURL == null) || (buttonURL.Length == 0))
				{
					featuredGame.gameObject.GetComponent<Button>().enabled = false;
				}
			}

			string persistentPath = Application.persistentDataPath;
			string fileImage = persistentPath + "/Featured-LOADING.jpg";
			if (System.IO.File.Exists(fileImage))
			{
				byte[] rawBytes = System.IO.File.ReadAllBytes(fileImage);
				if (rawBytes != null && rawBytes.Length > 0)
				{
					// The initial size comes from the placeholder sprite. LoadImage then resizes
					// the texture to the file's dimensions.
					Texture2D texture = new Texture2D(featuredGame.sprite.texture.width, featuredGame.sprite.texture.height, TextureFormat.RGB24, true);
					texture.LoadImage(rawBytes);
					featuredGame.sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
				}
			}
		}

		StartCoroutine(StartLoad(nextSceneName));
	}


	#endregion


	private IEnumerator StartLoad(string _sceneName)
	{
		
		// More than one loaded scene is treated as an error, and nothing loads.
		if (SceneManager.sceneCount > 1)
		{
			Debug.LogError("[TGTOOLS ERROR] Cena (1) não encontrada... só existe uma cena ativa no Build Settings!!");
		}
		else
		{
			TGTools.Ads.HideBanner();
			// Realtime wait, so it still elapses when timeScale is 0.
			yield return new WaitForSecondsRealtime(0.35f);

			Application.backgroundLoadingPriority = ThreadPriority.High;
			float lastPercent = 0;
			float percent = 0;

			AsyncOperation _sceneToLoad;
			if ((_sceneName != null) && (_sceneName.Trim().Length > 0))
			{
				_sceneToLoad = SceneManager.LoadSceneAsync(_sceneName);
				// Cleared so a later loading screen falls back to build index 2 unless set again.
				nextSceneName = string.Empty;
			}
			else
			{
				// carrega a próxima cena do buildOrder
				_sceneToLoad = SceneManager.LoadSceneAsync(2);
			}

			while (!_sceneToLoad.isDone)
			{
				// Progress never goes backwards on screen. Unity stops progress at 0.9 until
				// activation completes.
				percent = (_sceneToLoad.progress < lastPercent) ? lastPercent : _sceneToLoad.progress;
				lastPercent = percent;
				percentage.text = (percent * 100).ToString("N0") + "%";
				imageBar.fillAmount = percent;

				yield return null;
			}

			percentage.text = "100%";
			imageBar.fillAmount = 1;
			yield return _sceneToLoad;
		}
		yield return null;
	}

	/// <summary>
	/// Opens the featured game.
	/// </summary>
	public void OpenFeatured()
	{
		if (buttonURL != null)
		{
			Application.OpenURL(buttonURL);
		}
	}

#region private methods


	#region Check Auto Quality
	public void CheckAutoQuality()
	{
		// caso seja auto quality ajusta os parametros
		if (QualitySettings.GetQualityLevel() == 6)
		{
			// 6 é automatico
			SelectAutomaticQuality();
		}
	}

	/// <summary>
	/// Selects Automatic Quality.
	/// </summary>
	private void SelectAutomaticQuality()
	{
		// get memory info
		// SystemInfo.graphicsMemorySize importante
		// SystemInfo.systemMemorySize
		int vram = SystemInfo.systemMemorySize - SystemInfo.graphicsMemorySize;
		// Uses system memory minus graphics memory as the "vram" figure, despite the name.
		int cpus = Mathf.Clamp(SystemInfo.processorCount, 1, 4);

		Debug.Log("SystemInfo.systemMemorySize: " + SystemInfo.systemMemorySize);
		Debug.Log("SystemInfo.graphicsMemorySize: " + SystemInfo.graphicsMemorySize);
		Debug.Log("vram: " + vram);
		Debug.Log("cpus: " + cpus);

		// é aconcelhavel ao menos 1Gb SystemInfo.systemMemorySize
		// caso tenha mais memória, então o ajuste da qualidade do jogo será mais tolerável.
		if (vram >= 1024)
		{
			// Worked example: 4 CPUs, 2 GB gives 6. At 1080x1920 (about 2.07M pixels, at least
			// 1440² which is 2.07M) nothing is subtracted, then the final -1 gives level 5.
			overallQuality = cpus + 2;
		}
		else
		{
			if (vram >= 512)
			{
				overallQuality = cpus + 1;
			}
			else
			{
				overallQuality = cpus;
			}
		}

		// the higher the resolution, the greater the performance required
		float p = Screen.width * Screen.height;
		// Uses area, so portrait and landscape give the same result.
		if (p >= 1440 * 1440)			// FULLHD+ -- girar a tela e passar a largura pela altura que os valores não mudam.
		{
			// nothing is subtracted at this size
		}
		else
		{
			if (p >= 960 * 960)			// FULLHD - 1920p x 1080p = 2.1M -- QuadHD-Plus -- girar a tela e passar a largura pela altura que os valores não mudam.
			{
				overallQuality--;
			}
			else
			{
				if (p >= 640 * 960)		// triple extra large -- girar a tela e passar a largura pela altura que os valores não mudam.
				{
					overallQuality -= 2;
				}
				else
				{
					if (p >= 320 * 960)	// extra large -- girar a tela e passar a largura pela altura que os valores não mudam.
					{
						overallQuality -= 3;
					}
					else
					{

						overallQuality -= 4;	// menor resolução aumenta a qualidade possivel
					}
				}
			}
		}


		// com menos memória o aceitável é uma qualidade menor
		overallQuality = Mathf.Clamp(overallQuality - 1, 0, 5);

		// save current's value
		float shadowDistance = QualitySettings.shadowDistance;
		int masterTextureLimit = QualitySettings.masterTextureLimit;
		bool anisotropicFiltering = QualitySettings.anisotropicFiltering == AnisotropicFiltering.ForceEnable;

		QualitySettings.SetQualityLevel(overallQuality, true);

		// reload current's value
		if (QualitySettings.shadowDistance != shadowDistance)
		{
			QualitySettings.shadowDistance = shadowDistance;
		}

		if (QualitySettings.masterTextureLimit != masterTextureLimit)
		{
			QualitySettings.masterTextureLimit = masterTextureLimit;
		}

		if (QualitySettings.anisotropicFiltering == AnisotropicFiltering.ForceEnable != anisotropicFiltering)
		{
			if (anisotropicFiltering)
			{
				QualitySettings.anisotropicFiltering = AnisotropicFiltering.ForceEnable;
			}
			else
			{
				if (overallQuality < 3)
				{
					QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
				}
				else
				{
					QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable;
				}
			}
		}

		// disable AA for mobile platforms
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
		    Application.platform == RuntimePlatform.Android ||
		    Application.platform == RuntimePlatform.WSAPlayerX64 ||
		    Application.platform == RuntimePlatform.WSAPlayerX86 ||
		    Application.platform == RuntimePlatform.WSAPlayerARM)
		{
			// Antialiasing is forced off on the listed platforms after the level, applied with
			// expensive changes on, has set its own.
			QualitySettings.antiAliasing = 0;
		}
	}
	#endregion

#endregion

}
